/*
 * Checks map behaviour: tapped nodes are walked to, paths follow only open lines, node events run
 * on arrival, the village sells the goods those events add, and the F4 editor and node and line
 * state survive a restart. Nodes returns nodes in child order under nodeRoot, so every n[i] index
 * depends on that order. At turns a world point into screen coordinates for the tap and drag
 * commands. OpenMap builds a save and opens the map page directly, skipping the cover.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer;
using UnityEngine;
using Xunit;

[Collection("game")]
public class MapTests
{
	static MapNode[] Nodes()
	{
		return MapEvent.Me.nodeRoot.GetComponentsInChildren<MapNode>();
	}

	static string At(Vector3 world)
	{
		Vector3 p = GameMgr.Me.GameCam.CameraObj.WorldToScreenPoint(world);
		// The leading space lets the result be appended to "tap" or to another At call;
		// coordinates are truncated to whole pixels.
		return " " + (int)p.x + " " + (int)p.y;
	}

	static void OpenMap(string save = null)
	{
		// A null save gives a fresh temp path, while passing an earlier path reopens that save as
		// a restart.
		Scene.Build(save ?? StartTests.NewSave());
		Host.Frame();
		GameMgr.Me.ToMapPage();
		Host.Frames(30);
	}

	static bool Open(PageTypes t)
	{
		return UiMgr.Me.Pages.Exists(p => p.PageEnum == t);
	}

	[Fact]
	public void TappedNodeIsWalkedToAndItsMenuOpens()
	{
		Scene.Build(StartTests.NewSave());
		Host.Frame();
		Program.Run("click StartGame");
		Program.Run("frames 60");
		Program.Run("click GameBtn");
		Program.Run("frames 30");
		MapNode[] n = Nodes();
		// The tap's command output must include the s55 sound event.
		Assert.Contains("sound s55", Program.Run("tap" + At(n[1].Pos)));
		Program.Run("frames 90");
		// After 90 frames the walk has finished and the player stands on the tapped node.
		Assert.Same(n[1], MapEvent.Me.PlayerAtNode);
		Assert.True(Open(PageTypes.LevelInfo));
		// A walk the game starts itself (as the guide does) opens the menu of the node reached.
		Program.Run("click LevelClose");
		MapEvent.Me.MoveToGuideLevel(0);
		Program.Run("frames 90");
		Assert.Same(n[0], MapEvent.Me.PlayerAtNode);
		Assert.True(Open(PageTypes.Village));
	}

	[Fact]
	public void FindPathWalksOnlyOpenLines()
	{
		OpenMap();
		MapNode[] n = Nodes();
		MapEvent map = MapEvent.Me;
		// With no line opened yet, nodes 2 and 3 cannot reach node 0, so both paths are empty.
		Assert.Empty(map.FindPath(n[2], n[0]));
		Assert.Empty(map.FindPath(n[3], n[0]));
		map.ShowLine(new[] { 1 });
		Assert.Equal(new[] { n[1], n[2] }, map.FindPath(n[0], n[2]));
		Assert.Equal(new[] { n[1], n[0] }, map.FindPath(n[2], n[0]));
	}

	// Arrives at node 3, whose events talk, add village goods and teleport the player to village node 0.
	static void ArriveAtShrine()
	{
		Scene.Build(StartTests.NewSave());
		Host.Frame();
		PlayerInfo.Me.PosNodeName = "神秘祠堂";
		PlayerPrefs.SetInt("GuideComplete", 1);
		GameMgr.Me.ToMapPage();
		// ReachNodeEvent is called directly, as if a walk had just ended on the shrine node, which
		// starts that node's events.
		MapEvent.Me.ReachNodeEvent();
	}

	[Fact]
	public void ImmediateEventsRunInOrderOnceThenTheMenuOpens()
	{
		ArriveAtShrine();
		// "sound s5" is a substring of s53, s54 and s55, so this rules out all of them before the
		// talk is clicked.
		Assert.DoesNotContain("sound s5", Program.Run("frames 90"));
		Assert.True(PageTalk.Me);
		string o = Program.Run("click TalkBtn") + Program.Run("frames 150");
		Assert.False(PageTalk.Me);
		// Two pieces after splitting mean s53 played exactly once.
		Assert.Equal(2, o.Split("sound s53").Length);
		Assert.True(o.IndexOf("sound s53") < o.IndexOf("sound s54"));
		Assert.Equal(new[] { 1 }, PlayerInfo.Me.ParticleStateList);
		Assert.Equal(new[] { 2003, 2004, 3002, 3003 }, MapEvent.Me.ShopItemList);
		Assert.Equal(0, MapEvent.Me.PlayerAtNode.ID);
		Assert.True(Open(PageTypes.Village));
	}

	[Fact]
	public void VillageSellsTheGoodsTheEventsAdded()
	{
		ArriveAtShrine();
		Program.Run("frames 90");
		Program.Run("click TalkBtn");
		Program.Run("frames 150");
		// The village lists the four goods the events added, in ShopItemList order.
		Assert.Contains("[Village]\n  忍者刀\n  名刀村正\n  经验卷轴\n  招财猫", Program.Run("show"));
		Program.Run("call PageVillage.Select 1");
		Assert.Contains("名刀村正\n  传说中的名刀，攻击力+20\n  3000", Program.Run("show"));
		Program.Run("click VillageBuy");
		Assert.Contains("金币不足", Program.Run("show"));
		PlayerInfo.Me.Money = 3500;
		Program.Run("click VillageBuy");
		// 3500 minus the 3000 price leaves 500.
		Assert.Equal(500, PlayerInfo.Me.Money);
		Assert.Equal(1, PlayerInfo.Me.GetItemCt(2004));
		Assert.Contains("[Gain]\n  名刀村正", Program.Run("show"));
		// Arriving again resets the goods: the village is empty and buying does nothing.
		Program.Run("frames 90");
		Program.Run("click Gain(Clone)");
		Program.Run("click VillageClose");
		Program.Run("tap 960 540");
		// The click output is searched for "Exception", so buying from the empty village must not
		// throw.
		Assert.DoesNotContain("Exception", Program.Run("click VillageBuy"));
		string show = Program.Run("show");
		Assert.Contains("[Village]\n  <VillageBuy>", show);
		Assert.DoesNotContain("忍者刀", show);
		Assert.Equal(500, PlayerInfo.Me.Money);
	}

	[Fact]
	public void EditorLinkAndUnlinkSurviveSaveAndReload()
	{
		OpenMap();
		MapNode[] n = Nodes();
		Program.Run("key F4");
		Program.Run("frames 30");
		// In the editor, dragging from node 0 to node 2 adds a link, and tapping the midpoint of
		// nodes 4 and 5 selects the line that Delete then removes.
		Program.Run("drag" + At(n[0].Pos) + At(n[2].Pos));
		Program.Run("tap" + At((n[4].Pos + n[5].Pos) / 2));
		Program.Run("key Delete");
		Program.Run("key F10");
		Program.Run("key F11");
		// Nodes is read again because reloading rebuilds the node components.
		n = Nodes();
		Assert.Equal(new[] { 1, 2 }, n[0].links.Select(x => x.ID));
		Assert.Equal(new[] { 3 }, n[4].links.Select(x => x.ID));
	}

	[Fact]
	public void PlayerStandsWhereTheWalkStoppedAfterARestart()
	{
		string save = StartTests.NewSave();
		OpenMap(save);
		Program.Run("tap" + At(Nodes()[1].Pos));
		Program.Run("frames 90");
		// Reopening the same save as a restart must place the player on node 1, where the walk
		// stopped.
		OpenMap(save);
		Assert.Equal(1, MapEvent.Me.PlayerAtNode.ID);
	}

	static GameEvent Ev(string func, params int[] p)
	{
		return new GameEvent { NodeID = 9, FuncName = func, Params = p };
	}

	static string MapState()
	{
		PlayerInfo p = PlayerInfo.Me;
		return string.Join(" ", p.NodeStateList.OrderBy(k => k.Key).Select(k => k.Key + ":" + k.Value.X)) + " | "
			+ string.Join(" ", p.LineStateList.OrderBy(k => k.Key).Select(k => k.Key + ":" + k.Value)) + " | " + string.Join(" ", p.newNodeList);
	}

	[Fact]
	public void ShownHiddenNodesAndLinesAreSavedAndKeptAfterARestart()
	{
		string save = StartTests.NewSave();
		OpenMap(save);
		GameMgr.Me.EventList = new List<GameEvent> { Ev("ShowNode", 2, 3), Ev("HideNode", 1), Ev("ShowLine", 1), Ev("CloseLine", 0) };
		// GameMgr runs the queued events over the following frames, so a few frames must pass
		// before the state is read.
		Host.Frames(10);
		Assert.Equal("0:0 1:-1 2:0 3:0 | 0:0 1:1 | 2 3", MapState());
		Scene.Build(save);
		Host.Frame();
		Assert.Equal("0:0 1:-1 2:0 3:0 | 0:0 1:1 | 2 3", MapState());
		GameMgr.Me.ToMapPage();
		string show = Program.Run("show");
		Assert.DoesNotContain("Level1", show);
		Assert.Contains("Event3", show);
		MapNode[] n = Nodes();
		Assert.True(n[1].CheckWayClear(n[2]) && !n[0].CheckWayClear(n[1]));
	}
}
