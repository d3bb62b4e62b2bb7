/*
 * Runs a scripted tutorial as a series of steps. Each step is a handler keyed by GuideStep that
 * reads a shared sub-step counter and shows a pointing hand, the mask or dialog text. ShowGuide
 * either enters a step, resetting the counter, or advances it, and OnClick advances the current
 * step. Finished steps are kept in a list saved to PlayerPrefs as comma-separated integers. A
 * separate key marks the whole guide as finished, and when it is set the list is not loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageGuide : Page {

	static PageGuide me;
	static public PageGuide Me
	{
		get{
			return me;
		}
	}

	/// <summary>
	/// A handler returns true when its step has passed control onward. ShowGuide hands that value
	/// back to its caller, while OnClick ignores it.
	/// </summary>
	delegate bool GuideProcess();

	public Image Hand;
	public Image Circle;
	public Image Mask;
	public Text DialogMsg;
	public Image Dialog;

	/// <summary>
	/// Starts at -1, which matches no enum value, so the first ShowGuide call always takes the
	/// new-step branch and resets subStep.
	/// </summary>
	GuideStep nowStep = (GuideStep)(-1);

	List<GuideStep> CompletedMission = new List<GuideStep>();
	public GuideStep NowStep{
		get{
			return nowStep;
		}
	}



	public GameObject DemoSlideHand;
	public GameObject DemoTouch;

	bool flagGuideEnd;

	public bool FlagGuideEnd{
		get{
			return flagGuideEnd;
		}
	}


	override public PageTypes PageEnum
	{
		get{
			return PageTypes.Guide;
		}
	}


	Dictionary<GuideStep, GuideProcess> GuideLogic;


	void Awake()
	{
		InitMe();

		me = this;
		FlagLock = true; 

		GuideLogic = new Dictionary<GuideStep, GuideProcess>();
		GuideLogic.Add(GuideStep.GuideScenario, GuideScenario);
		GuideLogic.Add(GuideStep.GuideMapMove, GuideMapMove);
		GuideLogic.Add(GuideStep.GuideGoLevel, GuideGoLevel);
		GuideLogic.Add(GuideStep.GuideBattleMove, GuideBattleMove);
		GuideLogic.Add(GuideStep.GuideDemoSlide, GuideDemoSlide);
		GuideLogic.Add(GuideStep.GuideDemoDoubleKill, GuideDemoDoubleKill);
		GuideLogic.Add(GuideStep.GuideEnhanceChara, GuideEnhanceChara);
		GuideLogic.Add(GuideStep.GuideSelectWeapon, GuideSelectWeapon);
		GuideLogic.Add(GuideStep.GuideReturnMain, GuideReturnMain);

		GetCompletedMission();

	}

	/// <summary>
	/// Turns on the mask along with the hand and circle. HideHandes leaves the mask on, so it stays
	/// up until a step hides it, as the weapon guide does before starting the fight.
	/// </summary>
	public void ShowHandes(Vector3 pos, float rot)
	{
		Mask.gameObject.SetActive(true);
		Hand.gameObject.SetActive(true);
		Circle.gameObject.SetActive(true);
		Circle.transform.localPosition = pos;
		Hand.transform.localRotation = Quaternion.Euler(0,0, rot);
	}

	public void HideHandes()
	{
		Hand.gameObject.SetActive(false);
		Circle.gameObject.SetActive(false);

	}

	public void GetCompletedMission()
	{
		

		if(PlayerPrefs.HasKey("GuideComplete"))
		{
			flagGuideEnd = true;
		}
		else
		{
	
			if(PlayerPrefs.HasKey("GCompleted"))
			{
				string[] arr = PlayerPrefs.GetString("GCompleted").Split(',');
				for(int i = 0 ; i < arr.Length ; i++)
				{
					// Splitting an empty stored string yields one empty entry, and this check
					// skips it.
					if(arr[i] != string.Empty)
						CompletedMission.Add((GuideStep)int.Parse(arr[i]));
				}
				
			}
			
			
			flagGuideEnd = false;
		}


	}

	/// <summary>
	/// Closes the page and sets the key that GetCompletedMission checks on later loads.
	/// </summary>
	void CompleteGuide()
	{
		CloseMe();

		PlayerPrefs.SetInt("GuideComplete",1);


	}
	void SaveStep()
	{
		if(CompletedMission.Count > 0)
		{
			string arr = string.Empty;
			for(int i = 0 ; i < CompletedMission.Count ; i++)
			{
				// For three steps this builds "0,1,2,", and the Substring below drops the trailing
				// comma to give "0,1,2".
				arr = arr + ((int)CompletedMission[i]) + ",";
			}
			arr = arr.Substring(0,arr.Length - 1);

			PlayerPrefs.SetString("GCompleted", arr);

		}
		else
		{
			PlayerPrefs.SetString("GCompleted", string.Empty);

		}
	}


	
	/// <summary>
	/// Shared by every handler. ShowGuide sets it to 0 when a step is entered, and ShowGuide or
	/// OnClick increments it before the handler runs.
	/// </summary>
	int subStep;
	bool GuideScenario()
	{
		if(subStep == 0){
			ShowHandes( PageMain.Me.GameBtn.GetComponent<RectTransform>().localPosition,0);

		}else{
			HideHandes();
			GameMgr.Me.ToMapPage();
			return true;

		}
		return false;
	}
	
	bool GuideMapMove()
	{
		if(subStep == 0){

			ShowHandes(MapEvent.Me.GetNodeUiPosition(1) - new Vector3(120,0,0), 0);
			GameMgr.Me.GameCam.FlagCanOperate = false;
			
		}else if(subStep == 1){
			HideHandes();
			MapEvent.Me.MoveToGuideLevel(1);
			return true;
		}
		return false;
	}
	
	bool GuideGoLevel()
	{
		if(subStep == 0){
			ShowHandes( PageLevelInfo.Me.startLevelBtn.transform.localPosition, 0);
			
		}else{
			HideHandes();
			UiMgr.Me.ShowPage(PageTypes.Loading, PageShiftType.Add);
			PageLoading.Me.Loading(1);
			return true;
		}
		return false;
	}
	
	bool GuideBattleMove()
	{
		if(subStep == 0){
			StageMgr.Me.PlayMe();
			
		}
		if(subStep < 3){
			// Sub-steps 0 to 2 show the first three battle messages in order, with the centred
			// hand added on the third. From sub-step 4 onward, message 3 is shown.
			ShowTalk(StrRes.GMsgBattle[subStep]);
			if(subStep == 2)
				ShowHandes(Vector3.zero,0);
		}else if(subStep == 3){
			PlayerCharaV2.Me.FlagDemoMove = true;
			StageMgr.Me.PlayMe();
			HideHandes();
			
		}else{
			ShowTalk(StrRes.GMsgBattle[3]);
			
		}
		return false;
		
	}
	
	bool GuideDemoSlide()
	{
		if(subStep == 0){
			StageMgr.Me.PlayMe();
			ShowTalk(StrRes.GMsgBattle[4]);
			DemoSlideHand.SetActive(true);
		}
		
		if(subStep == 1){
			
			PlayerCharaV2.Me.FlagDemoSlide = true;
			DemoSlideHand.SetActive(false);
			HideHandes();
			Mask.gameObject.SetActive(true);
			
			StageMgr.Me.PlayMe();
		}else if(subStep == 2){
			ShowTalk(StrRes.GMsgBattle[5]);
			if(!StageMgr.Me.FlagPlaying){
				StageMgr.Me.PlayMe();
			}
		}
		return false;
		
	}
	
	bool GuideDemoDoubleKill()
	{
		
		if(subStep == 0){
			ShowTalk(StrRes.GMsgBattle[8]);
			
			DemoSlideHand.SetActive(true);
			StageMgr.Me.PlayMe();
		}else if(subStep == 1){
			
			PlayerCharaV2.Me.FlagDemoDoubleKill = true;
			DemoSlideHand.SetActive(false);

			Dialog.gameObject.SetActive(false);
			StageMgr.Me.PlayMe();
			
			// Marks all six steps up to the battle demos as done at once and saves them, so
			// ShowGuide returns true for them afterwards.
			CompletedMission.Add(GuideStep.GuideScenario);
			CompletedMission.Add(GuideStep.GuideMapMove);
			CompletedMission.Add(GuideStep.GuideGoLevel);
			CompletedMission.Add(GuideStep.GuideBattleMove);
			CompletedMission.Add(GuideStep.GuideDemoSlide);
			CompletedMission.Add(GuideStep.GuideDemoDoubleKill);
			
			SaveStep();
			
		}
		return false;
		
	}
	
	bool GuideReturnMain()
	{
		if(subStep == 0){
			
			ShowHandes(new Vector3(-867,-451),0);
			GameMgr.Me.GameCam.FlagCanOperate = false;
			
		}else{
			HideHandes();
			GameMgr.Me.ToMainPage();
		}

		return false;
	}
	
	bool GuideEnhanceChara()
	{
		if(subStep == 0){
			ShowHandes(new Vector3(824,-440),0);
		}else if(subStep == 1){

			UiMgr.Me.ShowPage(PageTypes.Chara, PageShiftType.AddExclusive);
			FloatMe();
			

			ShowHandes(PageChara.Me.EnhanceBtn.GetComponent<RectTransform>().localPosition,0);
			ShowTalk(StrRes.GMsgEnhanceDesc);
		}else if(subStep == 2){
		
			PageChara.Me.EnhanceChara();
			HideHandes();
			
			ShowTalk(StrRes.GMsgEnhance);
			
		}else if(subStep == 3){
			
			
			ShowHandes(new Vector3(737,382),0);
			Dialog.gameObject.SetActive(false);
		}else if(subStep == 4){
			
			// The step is saved before the weapon guide is chained in. Because nowStep then
			// changes, ShowGuide resets subStep to 0 for it.
			CompletedMission.Add(GuideStep.GuideEnhanceChara);
			
			SaveStep();

			UiMgr.Me.HidePage(PageChara.Me);

			ShowGuide(GuideStep.GuideSelectWeapon);
			return true;
		}


		return false;
	}

	bool GuideSelectWeapon()
	{
		// The sub-steps open the equip page, select and equip slot 2, close the page, move to map
		// node 2 and start its level. Sub-step 9 records the step and ends the whole guide.
		switch(subStep){
		case 0:
			ShowHandes(new Vector3(476,-440),0);


			break;
		case 1:

			UiMgr.Me.ShowPage(PageTypes.Equip, PageShiftType.AddExclusive);

			FloatMe();
			
			ShowHandes(new Vector3(0,-237),0);

			break;
		case 2:
			PageEquip.Me.Select(2);
			ShowHandes(PageEquip.Me.EquipBtn.transform.localPosition,0);

			break;
		case 3:
			PageEquip.Me.wShower.EquipItem();
			

			ShowHandes(new Vector3(660,382),0);

			break;
			
		case 4:

			UiMgr.Me.HidePage(PageEquip.Me);

			
			ShowHandes(new Vector3(798,-142),0);

			break;
		case 5:
			GameMgr.Me.ToMapPage();
			ShowHandes(MapEvent.Me.GetNodeUiPosition(2),0);
			break;
		case 6:
			HideHandes();
			MapEvent.Me.MoveToGuideLevel(2);
			break;
		case 7:

			FloatMe();
			ShowHandes(PageLevelInfo.Me.startLevelBtn.transform.localPosition, 0);

			break;
		case 8:
			HideHandes();

			Mask.gameObject.SetActive(false);

			PageLevelInfo.Me.Fight();
			break;

		case 9:
			
			CompletedMission.Add(GuideStep.GuideSelectWeapon);
			
			SaveStep();
			
			CompleteGuide();

			return true;
		}
		return false;
	}

	public bool StepDone(GuideStep step)
	{
		return CompletedMission.Contains(step);
	}


	public void OnClick()
	{

		subStep++;
		// Requires ShowGuide to have set a step first, because the dictionary has no entry for the
		// initial -1.
		GuideLogic[nowStep]();

	}
	
	
	public bool CheckStepPassed(GuideStep StepNum)
	{
		return CompletedMission.Contains(StepNum);
	}
	
	public void ShowTalk(string msg)
	{
		Dialog.gameObject.SetActive(true);
		DialogMsg.text = msg;
		
	}
	
	
	public bool ShowGuide(GuideStep step)
	{
		
		// A completed step reports true without calling its handler.
		if(CompletedMission.Contains(step))
			return true;
		
		if(nowStep != step){
			nowStep = step;
			FloatMe();
			subStep = 0;
		}else{
			subStep++;
		}
		return GuideLogic[nowStep]();
	}




	/// <summary>
	/// Clears the in-memory list and the whole-guide key. The stored GCompleted string is left
	/// unchanged.
	/// </summary>
	public void NeedGuide()
	{
		CompletedMission.Clear();
		PlayerPrefs.DeleteKey("GuideComplete");
		
	}

}

/// <summary>
/// SaveStep writes these integer values to PlayerPrefs, so reordering or inserting members changes
/// the meaning of saved progress.
/// </summary>
public enum GuideStep
{
	GuideScenario,
	GuideMapMove,
	GuideGoLevel,
	GuideBattleMove,
	GuideDemoSlide,
	GuideDemoDoubleKill,
	GuideEnhanceChara,
	GuideSelectWeapon,
	GuideReturnMain,
	
}
