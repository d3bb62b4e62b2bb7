/*
 * Runs a stage as a timeline. StartStage clears the old stage and loads the level's actions.
 * Update advances a clock and fires, in order, every action whose time has come. Type 9 pauses for
 * a guide step; any other type spawns BattleObjs[type], either an Enemy added to Enemies or a
 * bullet. When all actions have fired and every spawned object is gone, GameOver(1) ends the
 * stage.
 */
using System.Collections.Generic;
using UnityEngine;
using DataTransfer;

public class StageMgr : MonoBehaviour {
	public static StageMgr Me { get; private set; }
	public Transform StageRoot;
	public int LevelID;
	public int PlayerHP;
	public int PlayerMaxHP = 3;
	public List<Enemy> Enemies = new List<Enemy>();
	bool flagPlaying;
	public bool FlagPlaying { get { return flagPlaying; } }
	List<StageAction> actions = new List<StageAction>();
	List<GameObject> spawned = new List<GameObject>();
	int next;
	float clock;

	void Awake() { Me = this; }

	public void StartStage(int levelID)
	{
		ClearStage();
		UiMgr.Me.HideAllPage();
		LevelID = levelID;
		actions = ODB.GetStageActions(levelID);
		next = 0;
		clock = 0;
		PlayerHP = PlayerMaxHP;
		PlayMe();
	}

	public void PlayMe()
	{
		flagPlaying = true;
		GD.GlobleSpd = 1;
	}

	public void RevivePlayer()
	{
		PlayerHP = PlayerMaxHP;
		Time.timeScale = 1;
		PlayMe();
	}

	public void ClearStage()
	{
		for (int i = 0; i < StageRoot.childCount; i++) Destroy(StageRoot.GetChild(i).gameObject);
		spawned.Clear();
		Enemies.Clear();
		flagPlaying = false;
		GD.GlobleSpd = 1;
	}

	void Update()
	{
		if (!flagPlaying) return;
		clock += Time.deltaTime;
		// Several actions due in one frame all fire; the flagPlaying check stops the loop at a
		// guide pause and leaves the later actions until PlayMe.
		while (flagPlaying && next < actions.Count && actions[next].Time <= clock)
		{
			StageAction ac = actions[next++];
			if (ac.Type == 9)
			{
				flagPlaying = false;
				GD.GlobleSpd = 0;
				// A step already done shows nothing, so the stage goes on at once.
				if (GameMgr.Me.ShowGuide((GuideStep)ac.Data[0])) PlayMe();
				continue;
			}
			GameObject go = Instantiate(ResPool.Me.BattleObjs[ac.Type], StageRoot);
			spawned.Add(go);
			Enemy e = go.GetComponent<Enemy>();
			if (e != null)
			{
				e.InitMe();
				e.Spawn(ac);
				Enemies.Add(e);
			}
			else go.GetComponent<BulletObj>().InitMe(StageRoot, ac.Start, ac.End, ac.Data[2], ac.Type);
		}
		// Destroyed objects compare equal to null, so the end check counts only objects that are
		// still alive.
		spawned.RemoveAll(go => go == null);
		if (flagPlaying && next == actions.Count && spawned.Count == 0) GameMgr.Me.GameOver(1);
	}
}
