/*
 * Cover page: mutes background music when the stored sound setting is 0, and either button hides
 * all pages, adds the loading page and starts loading.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageCover : Page {
	public Button StartGame;
	public Button TxtBtn;
	public AudioSource Bgm;
	
	Vector2 timeDelayLoading=new Vector2(0f, .5f);
	
	public override PageTypes PageEnum
	{
		get{
			return PageTypes.Cover;
		}
	}

	void Awake () {
		InitMe();
		// With no stored key the music stays on; only an explicit stored 0 disables it.
		if(PlayerPrefs.HasKey("s0SoundState")&&PlayerPrefs.GetInt("s0SoundState")==0){
			Bgm.enabled=false;
		}


		StartGame.onClick.AddListener(Pressed);
		TxtBtn.onClick.AddListener(Pressed);
	}

	void Pressed()
	{
		Debug.Log("Touch cover, ready to start");
		UiMgr.Me.HideAllPage();
		UiMgr.Me.ShowPage(PageTypes.Loading, PageShiftType.Add);
		PageLoading.Me.Loading(0);
	}

	public override void UpdateMe()
	{
		// x accumulates elapsed seconds until it passes y, half a second.
		if(timeDelayLoading.x<timeDelayLoading.y){
			timeDelayLoading.x+=Time.deltaTime;
			if(timeDelayLoading.x>timeDelayLoading.y){
			}

		}
	}
}
