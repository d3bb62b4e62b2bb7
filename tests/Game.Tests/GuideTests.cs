/*
 * Follows the tutorial hand, PageGuide.Me.Circle, step by step: Hand asserts the current
 * GuideStep, that the hand is showing and where it points, while Click advances the guide and
 * waits. Resume restarts from a save that lists finished steps, to check that the guide picks up
 * at the next one.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class GuideTests
{
	static Transform Circle { get { return PageGuide.Me.Circle.transform; } }

	static void Click(int frames)
	{
		Program.Run("call PageGuide.OnClick");
		Host.Frames(frames);
	}

	static void Hand(GuideStep step, Vector3 at)
	{
		Assert.Equal(step, PageGuide.Me.NowStep);
		Assert.True(Circle.gameObject.activeSelf);
		Assert.Equal(at, Circle.localPosition);
	}

	[Fact]
	public void HandLeadsFromGameButtonToNodeOneThenToStart()
	{
		Scene.Build(StartTests.NewSave());
		Host.Frame();
		Program.Run("click StartGame");
		Host.Frames(60);
		Hand(GuideStep.GuideScenario, PageMain.Me.GameBtn.transform.localPosition);
		Click(60);
		// Node 1 shows at screen (1392,756): the hand points at it from 120 to its left.
		Assert.Contains("Level1 RGBA(1,1,1,1) (1392,756)", Program.Run("show"));
		Assert.Equal(GuideStep.GuideMapMove, PageGuide.Me.NowStep);
		// The screen centre is (960,540), so 1392-960-120 gives 312 and 756-540 gives 216.
		Assert.True(Vector2.Distance(Circle.localPosition, new Vector2(312, 216)) < 0.01f);
		Click(300);
		Assert.Equal("竹林", PlayerInfo.Me.PosNodeName);
		Assert.Contains("[LevelInfo]", Program.Run("show"));
		Hand(GuideStep.GuideGoLevel, PageLevelInfo.Me.startLevelBtn.transform.localPosition);
		Click(60);
		Assert.True(StageMgr.Me.FlagPlaying && StageMgr.Me.LevelID == 1);
		// Leaving the first fight sends the hand to the map's back button.
		GameMgr.Me.GameOver(2);
		Hand(GuideStep.GuideReturnMain, new Vector3(-867, -451));
	}

	// Starts on a save whose finished guide steps are those given.
	static void Resume(string completed)
	{
		string save = StartTests.NewSave();
		Scene.Build(save);
		PlayerPrefs.SetString("GCompleted", completed);
		// SetString writes the prefs file at once, so rebuilding starts the game with these steps
		// already finished.
		Scene.Build(save);
		Host.Frame();
		Program.Run("click StartGame");
		Host.Frames(60);
	}

	[Fact]
	public void RestartAfterDoubleKillResumesAtCharacterStep()
	{
		Resume("0,1,2,3,4,5");
		Hand(GuideStep.GuideEnhanceChara, new Vector3(824, -440));
		Click(10);
		Assert.Contains("[Chara]", Program.Run("show"));
		Click(10);
		Assert.Equal(1, PlayerInfo.Me.CharaLevel);
		Click(10);
		Click(10);
		Hand(GuideStep.GuideSelectWeapon, new Vector3(476, -440));
		// Step 6 is saved once the character step ends, before the weapon step is done.
		Assert.Equal("0,1,2,3,4,5,6", PlayerPrefs.GetString("GCompleted"));
		Click(10);
		Click(10);
		Click(10);
		Assert.Equal(2002, PlayerInfo.Me.EquipWeapon);
	}

	[Fact]
	public void RestartAfterCharacterStepResumesAtWeaponStep()
	{
		Resume("0,1,2,3,4,5,6");
		Hand(GuideStep.GuideSelectWeapon, new Vector3(476, -440));
		Assert.True(PageGuide.Me.Mask.gameObject.activeSelf);
		Click(10);
		Assert.Contains("[Equip]", Program.Run("show"));
	}
}
