/*
 * Dialogue page that types out a StrRes.Talk line, one character per Spd seconds. The button first
 * completes the line; a second press closes the page and clears GameMgr.Me.FlagScripting.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageTalk : Page {
	static PageTalk me;
	public static PageTalk Me { get { return me; } }
	public float Spd = 0.03f;
	public Text TalkTxt;
	public Button TalkBtn;
	string line = "";
	float timeTalk;

	protected override void InitMe() {
		base.InitMe();
		me = this;
		TalkBtn.onClick.AddListener(OnClick);
	}

	public void ShowTalk(int id) {
		line = StrRes.Talk[id];
		timeTalk = 0;
		TalkTxt.text = "";
	}

	public override void UpdateMe() {
		if (TalkTxt.text.Length < line.Length) {
			timeTalk += Time.deltaTime;
			// At Spd 0.03, 0.1 s gives 3.33, floored to 3 characters.
			TalkTxt.text = line.Substring(0, Mathf.Min(line.Length, (int)(timeTalk / Spd)));
		}
	}

	public void OnClick() {
		if (TalkTxt.text.Length < line.Length) {
			TalkTxt.text = line;
		} else {
			CloseMe();
			GameMgr.Me.FlagScripting = false;
		}
	}
}
