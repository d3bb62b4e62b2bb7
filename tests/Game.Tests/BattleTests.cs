/*
 * Plays battles end to end through Host frames and Program.Run commands, then checks enemy
 * movement, logged sounds, the scene dump from show, player HP, revive payment and saved rewards.
 * Each test starts from a new save via Fight, which enters the map and starts the level at a given
 * node, optionally picking an item first. Classes in the game collection share static singletons
 * such as StageMgr.Me and PlayerPrefs, so xUnit runs them one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class BattleTests
{
	// The battle of the level at that map node, entered by the level page's start button (guide done).
	static void Fight(string node, int pick = -1)
	{
		Scene.Build(StartTests.NewSave());
		// Marks the guide as done; without this the first battle runs the guided demo instead, as
		// the last test here shows.
		PlayerPrefs.SetInt("GuideComplete", 1);
		Host.Frame();
		Program.Run("click StartGame");
		Host.Frames(60);
		PlayerInfo.Me.PosNodeName = node;
		Program.Run("click GameBtn");
		UiMgr.Me.ShowPage(PageTypes.LevelInfo, PageShiftType.AddExclusive);
		if (pick >= 0) Program.Run("call PageLevelInfo.Select " + pick);
		Program.Run("click startLevelBtn");
		// Waits at most 60 frames for the stage to start, so a level that never starts fails the
		// assertion instead of hanging.
		for (int i = 0; i < 60 && !StageMgr.Me.FlagPlaying; i++) Host.Frame();
		Assert.True(StageMgr.Me.FlagPlaying);
	}

	// Waits, then drags across the screen (a ninja at its get-in end (-3.5,0) is at pixel (582,540)).
	static string Cut(int wait, string drag)
	{
		Host.Frames(wait);
		return Program.Run("drag " + drag);
	}

	[Fact]
	public void BlueNinjaGetsInAttacksFallsOnPlayerLandsAndLeaves()
	{
		Fight("山道");
		Host.Frames(60);
		Enemy e = Assert.Single(StageMgr.Me.Enemies);
		Assert.InRange(e.transform.localPosition.x, -3.4f, 9.9f);
		Host.Frames(62);
		// Uses the stub's == with its 1e-5 tolerance, so the ninja must have stopped at its get-in
		// end.
		Assert.True(e.transform.localPosition == new Vector3(-3.5f, 0, 0));
		string s = Program.Run("frames 60");
		Assert.Contains("sound s58", s);
		Assert.Contains("SlashEfx(Clone)", Program.Run("show"));
		Assert.Equal(2, StageMgr.Me.PlayerHP);
		Host.Frames(15);
		Assert.Equal(-4.5f, e.transform.localPosition.y - 1.3f);
		Host.Frames(60);
		Assert.DoesNotContain(e, StageMgr.Me.Enemies);
		// The enemy itself must compare equal to null, not just leave the list.
		Assert.True(e == null);
	}

	[Fact]
	public void SlashAcrossNinjaKillsIt()
	{
		Fight("竹林");
		Enemy e = null;
		for (int i = 0; i < 60 && e == null; i++) { Host.Frame(); e = StageMgr.Me.Enemies.FirstOrDefault(); }
		// The drag's midpoint, ((474+690)/2, (756+324)/2), is (582,540), the ninja's pixel when it
		// stands at its get-in end.
		Assert.Contains("sound s59", Cut(90, "474 756 690 324"));
		Assert.True(e == null);
		string show = Program.Run("show");
		Assert.Contains("Parts47(Clone)", show);
		Assert.Contains("Parts48(Clone)", show);
		Host.Frames(60);
		Assert.Equal(3, StageMgr.Me.PlayerHP);
	}

	[Fact]
	public void HitToZeroOffersRevivePaidWithDiamonds()
	{
		Fight("山道");
		for (int i = 0; i < 600 && Time.timeScale > 0; i++) Host.Frame();
		Assert.True(StageMgr.Me.PlayerHP <= 0);
		Assert.Contains("[Revive]", Program.Run("show"));
		PlayerInfo.Me.Diamond = 5;
		Assert.Contains("钻石不足", Program.Run("click Yes_button"));
		Assert.Equal(0, Time.timeScale);
		PlayerInfo.Me.Diamond = 20;
		Assert.Contains("I am revive.", Program.Run("click Yes_button"));
		// 5 diamonds is refused and 20 leaves 10, so a revive costs 10.
		Assert.Equal(10, PlayerInfo.Me.Diamond);
		Assert.Equal(StageMgr.Me.PlayerMaxHP, StageMgr.Me.PlayerHP);
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("[Revive]", Program.Run("show"));
		Assert.True(StageMgr.Me.FlagPlaying);
	}

	[Fact]
	public void WinningGivesRewardSavesScoreAndRunsPassLevelEventsOnMap()
	{
		Fight("竹林", 1);
		Cut(112, "474 756 690 324");
		Cut(230, "474 756 690 324");
		Host.Frames(200);
		Assert.Equal(2, StageMgr.Me.PlayerHP);
		Assert.Equal(2, StageMgr.Me.Enemies.Count);
		// A flat drag at y 567 kills the two remaining ninjas at once; removing \r keeps the
		// newline check working with Windows line endings.
		Assert.Contains("sound s59\nsound s59", Cut(0, "400 567 1000 567").Replace("\r", ""));
		string s = Program.Run("frames 60");
		Assert.False(StageMgr.Me.FlagPlaying);
		Assert.Contains("[Map]", Program.Run("show"));
		Assert.Contains("sound s53", s);
		Assert.Equal(-1, PlayerInfo.Me.LastPassLevelID);
		Assert.Equal(600, PlayerInfo.Me.Money);
		Assert.Equal("1:1:2", PlayerPrefs.GetString("s0Score"));
		// The picked 大力量药水 counted for that stage only.
		Assert.Equal(12, PlayerInfo.Me.NowAtkValue);
	}

	[Fact]
	public void FirstBattleGuidePausesThenDemosDodgeSlashAndDoubleKill()
	{
		Scene.Build(StartTests.NewSave());
		Host.Frame();
		Program.Run("click StartGame");
		foreach (int f in new int[] { 60, 60, 300 })
		{
			Host.Frames(f);
			Program.Run("call PageGuide.OnClick");
		}
		Host.Frames(200);
		Assert.False(StageMgr.Me.FlagPlaying);
		Assert.Contains("敌人会冲到你面前发起攻击。", Program.Run("show"));
		Program.Run("call PageGuide.OnClick");
		Program.Run("call PageGuide.OnClick");
		Assert.Contains("sound s58", Program.Run("frames 120"));
		Assert.Equal(3, StageMgr.Me.PlayerHP);
		Assert.Contains("sound s59", Program.Run("frames 240"));
		string s = Program.Run("frames 240").Replace("\r", "");
		Assert.Contains("sound s59\nsound s59", s);
		Assert.Contains("[Map]", Program.Run("show"));
	}
}
