/*
 * Character page: it shows the level and attack, and its button spends EnhanceCost gold to raise
 * CharaLevel, saving at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageChara : Page {
	static PageChara me;
	public static PageChara Me { get { return me; } }
	public Button EnhanceBtn;
	public Text LevelTxt;
	public AbilityShower AtkShower;

	protected override void InitMe() {
		base.InitMe();
		me = this;
		EnhanceBtn.onClick.AddListener(EnhanceChara);
		LevelTxt.text = "Lv." + PlayerInfo.Me.CharaLevel;
		AtkShower.InitMe(PlayerInfo.Me.CharaAtk, 0, 0.5f);
	}

	public void EnhanceChara() {
		PlayerInfo p = PlayerInfo.Me;
		if (p.Money < p.EnhanceCost) {
			UiMgr.Me.ShowInfo("金币不足", GD.RedText, EnhanceBtn.transform.localPosition, 2);
			return;
		}
		// The attack before levelling is kept so the shower gets the gain; since CharaAtk is 10 +
		// 5 * level, each level adds 5.
		int atk = p.CharaAtk;
		p.Money -= p.EnhanceCost;
		p.CharaLevel++;
		p.SavePlayer();
		AtkShower.SetMe(p.CharaAtk, p.CharaAtk - atk, 0.5f);
		LevelTxt.text = "Lv." + p.CharaLevel;
	}
}
