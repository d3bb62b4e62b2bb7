/*
 * Drives the level info page of the first map node through Program.Run commands and checks
 * sweeping, item picks and the refusal to start without action points. Every test goes through
 * OpenNode1, which builds a fresh save and walks cover, main page and map with fixed frame waits
 * before tapping the node. The asserts therefore rely on those waits being long enough for each
 * page change. Player state is read from PlayerInfo.Me and pages from UiMgr.Me.Pages, both rebuilt
 * by Scene.Build.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class LevelInfoTests
{
	static PageLevelInfo OpenNode1(int stars)
	{
		Scene.Build(StartTests.NewSave());
		// A positive star count is saved as the level 1 score before any page opens, so the level
		// info page already sees it; 0 leaves the level without a score.
		if (stars > 0) PlayerInfo.Me.SaveLevelScore(1, stars);
		Host.Frame();
		Program.Run("click StartGame");
		Host.Frames(60);
		Program.Run("click GameBtn");
		Host.Frames(90);
		Program.Run("tap 1392 756");
		Host.Frames(90);
		// Assert.Single fails unless the tap opened exactly one level info page, and returns it
		// for the tests that read its fields.
		return Assert.Single(UiMgr.Me.Pages.OfType<PageLevelInfo>());
	}

	[Fact]
	public void SweepGivesStageRewardForOneActionPoint()
	{
		OpenNode1(2);
		// Splitting on ★ into 3 pieces means the shown text holds exactly two stars, the score
		// saved by OpenNode1(2).
		Assert.Equal(3, Program.Run("show").Split('★').Length);
		Program.Run("click mopLevelBtn");
		Host.Frames(60);
		Assert.Contains("[MopResult]\n  50\n  100", Program.Run("show"));
		Assert.Equal(600, PlayerInfo.Me.Money);
		Assert.Equal(50, PlayerInfo.Me.CharaExp);
		Assert.Equal(4, PlayerInfo.Me.ActionPt);
		// Rebuilding from the persistent data path reloads what was written, so seeing 4 again
		// shows the spent point was saved.
		Scene.Build(Application.persistentDataPath);
		Assert.Equal(4, PlayerInfo.Me.ActionPt);
	}

	[Fact]
	public void PickedItemsRaiseAttackAndPotionsExcludeEachOther()
	{
		PageLevelInfo p = OpenNode1(0);
		Assert.Contains("当前攻击\n  12 " + GD.RedText + "\n  竹林", Program.Run("show"));
		Program.Run("call PageLevelInfo.Select 0");
		Host.Frames(30);
		Assert.Equal(GD.RedText, p.NowAtkValue.color);
		Program.Run("call PageLevelInfo.Select 2");
		Host.Frames(30);
		Assert.Equal("20", p.NowAtkValue.text);
		Assert.Equal(Color.black, p.NowAtkValue.color);
		// After picks 0, 2 and 1 the picked list is 1001 and 1002, and attack rises from the base
		// 12 to 20 and then to 25.
		Program.Run("call PageLevelInfo.Select 1");
		Host.Frames(30);
		string s = Program.Run("show");
		Assert.Contains("当前攻击\n  25", s);
		Assert.Equal(GD.GreenText, p.NowAtkValue.color);
		Assert.Equal(new[] { 1001, 1002 }, p.itemPicked);
		Assert.Contains("小力量药水\n  2\n  大力量药水\n  ○", s);
	}

	[Fact]
	public void NoActionPointsRefusesStartAndCloseReturnsToMap()
	{
		OpenNode1(0);
		PlayerInfo.Me.ActionPt = 0;
		Program.Run("click startLevelBtn");
		Assert.Contains("我需要休息一会", Program.Run("show"));
		Assert.DoesNotContain(UiMgr.Me.Pages, p => p is PageLoading);
		Program.Run("call PageLevelInfo.Close");
		Assert.DoesNotContain(UiMgr.Me.Pages, p => p is PageLevelInfo);
		Assert.Contains(UiMgr.Me.Pages, p => p is PageMap);
		// After closing, attack is back at the base 12 shown before any pick.
		Assert.Equal(12, PlayerInfo.Me.NowAtkValue);
	}
}
