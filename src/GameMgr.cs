/*
 * GameMgr is the single controller. Its Awake sets Me and loads the player data. Queued map events
 * run one per frame: each is marked complete, sent by name to MapEvent, and then the player is
 * saved. FlagScripting holds back the next event until it is cleared, and once the queue is empty
 * a requested node menu is shown. GameMgr also switches pages, opens the guide, applies hits and
 * settles a stage at game over. GameCamera follows a target or pans the map by dragging within the
 * map rect, and can play a short roll.
 */
using System.Collections.Generic;
using DataTransfer;
using OGameA;
using TalroDor;
using UnityEngine;

public class GameMgr : MonoBehaviour
{
	public static GameMgr Me { get; private set; }
	public GameCamera GameCam;
	public int SpawnID;
	/// <summary>
	/// While true, Update does nothing. Update sets it when it sends an event and nothing in this
	/// class clears it, so the next event waits for other code to clear it.
	/// </summary>
	public bool FlagScripting { get; set; }
	public bool FlagShowNodeMenu { get; set; }
	/// <summary>
	/// Events waiting to run, first in, first out.
	/// </summary>
	Queue<GameEvent> events = new Queue<GameEvent>();

	public Vector3 NowCamPos
	{
		get { return GameCam.NowPos; }
		set { GameCam.NowPos = value; }
	}

	/// <summary>
	/// Set-only: assigning a list appends its events to the queue instead of replacing it, and asks
	/// for the node menu once they have run.
	/// </summary>
	public List<GameEvent> EventList
	{
		set
		{
			foreach (GameEvent ev in value) events.Enqueue(ev);
			FlagShowNodeMenu = true;
		}
	}

	void Awake()
	{
		// Me and the player data are both ready before any Start runs.
		Me = this;
		PlayerInfo.Load();
	}

	void Start()
	{
		UiMgr.Me.ShowPage(PageTypes.Cover, PageShiftType.Add);
	}

	void Update()
	{
		if (FlagScripting) return;
		if (events.Count > 0)
		{
			// The event is marked complete before it runs. The player is saved after SendMessage
			// returns, since SendMessage calls the method directly.
			GameEvent ev = events.Dequeue();
			PlayerInfo.Me.CompleteEvent(ev.NodeID, ev.ID);
			FlagScripting = true;
			// Calls the MapEvent method named FuncName, with Params as its single argument.
			MapEvent.Me.SendMessage(ev.FuncName, ev.Params);
			PlayerInfo.Me.SavePlayer();
		}
		else if (FlagShowNodeMenu)
		{
			// Cleared first, so the menu shows once per request.
			FlagShowNodeMenu = false;
			MapEvent.Me.ShowNodeMenu();
		}
	}

	public void SetMapMode(Vector3 camPos)
	{
		GameCam.NowPos = camPos;
	}

	public Ray GetTouchRay(Vector2 scrPos)
	{
		return GameCam.CameraObj.ScreenPointToRay(scrPos);
	}

	/// <summary>
	/// The offset from the centre of a 1920 by 1080 screen: (960, 540) maps to (0, 0), and (0, 0)
	/// maps to (-960, -540).
	/// </summary>
	public Vector3 GetTouchScrPt(Vector2 scrPos)
	{
		return scrPos - new Vector2(960, 540);
	}

	public void ToMainPage()
	{
		UiMgr.Me.HideAllPage();
		// The main page asks the open guide which step comes next, so the guide is open before it.
		OpenGuide();
		UiMgr.Me.ShowPage(PageTypes.Main, PageShiftType.Add);
		// InfoTitle is added only when none exists, so returning to the main page does not stack a
		// second one.
		if (PageInfoTitle.Me == null) UiMgr.Me.ShowPage(PageTypes.InfoTitle, PageShiftType.Add);
	}

	public void ToMapPage()
	{
		UiMgr.Me.HideAllPage();
		UiMgr.Me.ShowPage(PageTypes.Map, PageShiftType.Add);
	}

	// Opens the Guide page if the guide still runs; false once it is complete.
	bool OpenGuide()
	{
		// The key's presence alone ends the guide; its stored value is never read.
		if (PlayerPrefs.HasKey("GuideComplete")) return false;
		if (PageGuide.Me == null) UiMgr.Me.ShowPage(PageTypes.Guide, PageShiftType.Add);
		return true;
	}

	public bool ShowGuide(GuideStep step)
	{
		// True when the guide is complete; otherwise PageGuide.Me.ShowGuide decides the result.
		return !OpenGuide() || PageGuide.Me.ShowGuide(step);
	}

	public void PlayerHit(int atk)
	{
		// HP is lowered first. At 10 HP, a hit of 4 leaves 6 and play goes on. A hit of 10 leaves
		// 0, stops Unity time and shows Revive as an exclusive page.
		if ((StageMgr.Me.PlayerHP -= atk) > 0) return;
		Time.timeScale = 0;
		UiMgr.Me.ShowPage(PageTypes.Revive, PageShiftType.AddExclusive);
	}

	public void GameOver(int reason)
	{
		StageMgr sm = StageMgr.Me;
		// The stage is cleared first, whatever the reason.
		sm.ClearStage();
		PlayerInfo.Me.UseItemInStage(null);
		// Only reason 1 grants rewards and records the level.
		if (reason == 1)
		{
			int exp, money;
			ODB.GetStageReward(sm.LevelID, out exp, out money);
			PlayerInfo.Me.NowCharaGainExp(exp);
			PlayerInfo.Me.Money += money;
			// Stars come from remaining HP, rounded up. 40 of 100 HP gives ceil(1.2) = 2, full HP
			// gives 3, and any HP above 0 gives at least 1.
			PlayerInfo.Me.SaveLevelScore(sm.LevelID, Mathf.CeilToInt(3f * sm.PlayerHP / sm.PlayerMaxHP));
			PlayerInfo.Me.LastPassLevelID = sm.LevelID;
		}
		// Restores normal time, which PlayerHit may have set to 0.
		Time.timeScale = 1;
		PlayerInfo.Me.SavePlayer();
		ToMapPage();
		// The return-main guide step is shown only while the guide page exists and its enhance
		// step is not done.
		if (PageGuide.Me && !PageGuide.Me.StepDone(GuideStep.GuideEnhanceChara)) ShowGuide(GuideStep.GuideReturnMain);
	}
}

public class GameCamera : MonoBehaviour
{
	public Camera CameraObj;
	public Vector3 NowPos;
	public bool FlagCanOperate;
	/// <summary>
	/// When set, the camera tracks this object and dragging is turned off.
	/// </summary>
	Transform target;
	Vector2 lastPx;
	float rotTime;

	void Awake()
	{
		// Starts from wherever the object was placed before it woke.
		NowPos = transform.localPosition;
	}

	public void StickTo(Transform t)
	{
		target = t;
	}

	public void ShowRotEffect()
	{
		rotTime = 0.5f;
	}

	void Update()
	{
		// Copies the target's x and y but keeps the camera's own depth.
		if (target != null) NowPos = new Vector3(target.position.x, target.position.y, NowPos.z);
		if (InputMgr.NowTouchCount > 0)
		{
			Vector2 px = InputMgr.SecNowPos(0);
			// Panning needs all of these: operation allowed, no target, a held or released press
			// rather than the first down, no exclusive UI page, and an open map page that is not
			// linking.
			if (FlagCanOperate && target == null && InputMgr.SecStep(0) != TouchStep.FirstDown && !InputMgr.FlagTouchedInUI && PageMap.Me != null && !PageMap.Me.FlagLinking)
			{
				// Converts pixels to world units, since the view is 2 × orthographicSize tall
				// across 1080 pixels. With size 5, a 108-pixel drag moves the camera 1 unit,
				// opposite to the drag.
				Vector2 d = (px - lastPx) * (CameraObj.orthographicSize * 2 / 1080);
				Rect r = MapEvent.Me.MapRect;
				NowPos = new Vector3(Mathf.Clamp(NowPos.x - d.x, r.xMin, r.xMax), Mathf.Clamp(NowPos.y - d.y, r.yMin, r.yMax), NowPos.z);
			}
			// Updated on every touched frame, including the first down, so the first move is
			// measured from the press point.
			lastPx = px;
		}
		transform.localPosition = NowPos;
		rotTime = Mathf.Max(rotTime - Time.deltaTime, 0);
		// The roll fades linearly: a 0.5 s roll at 60° per second starts at 30° and reaches 0°
		// after half a second.
		transform.localRotation = Quaternion.Euler(0, 0, 60 * rotTime);
	}
}
