using UnityEngine;
using UnityEngine.UI;

// The sound switch: "s0SoundState" 0 is off, 1 or no key is on, as PageCover reads it.
public class PageSetup : Page {
	public Text SoundTxt;

	public override PageTypes PageEnum { get { return PageTypes.Setup; } }

	bool SoundOn { get { return !PlayerPrefs.HasKey("s0SoundState") || PlayerPrefs.GetInt("s0SoundState") != 0; } }

	protected override void InitMe() {
		base.InitMe();
		ShowSound();
	}

	public void SwitchSound() {
		PlayerPrefs.SetInt("s0SoundState", SoundOn ? 0 : 1);
		ShowSound();
	}

	void ShowSound() {
		SoundTxt.text = SoundOn ? "声音：开" : "声音：关";
	}
}
