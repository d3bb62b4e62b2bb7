using System.Linq;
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
		return " " + (int)p.x + " " + (int)p.y;
	}

	static void OpenMap()
	{
		Scene.Build(StartTests.NewSave());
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
		Assert.Contains("sound s55", Program.Run("tap" + At(n[1].Pos)));
		Program.Run("frames 90");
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
		Assert.Empty(map.FindPath(n[2], n[0]));
		Assert.Empty(map.FindPath(n[3], n[0]));
		map.ShowLine(new[] { 1 });
		Assert.Equal(new[] { n[1], n[2] }, map.FindPath(n[0], n[2]));
		Assert.Equal(new[] { n[1], n[0] }, map.FindPath(n[2], n[0]));
	}

	[Fact]
	public void ImmediateEventsRunInOrderOnceThenTheMenuOpens()
	{
		Scene.Build(StartTests.NewSave());
		Host.Frame();
		PlayerInfo.Me.PosNodeName = "神秘祠堂";
		GameMgr.Me.ToMapPage();
		MapEvent.Me.ReachNodeEvent();
		Assert.DoesNotContain("sound s5", Program.Run("frames 90"));
		Assert.True(PageTalk.Me);
		string o = Program.Run("click TalkBtn") + Program.Run("frames 150");
		Assert.False(PageTalk.Me);
		Assert.Equal(2, o.Split("sound s53").Length);
		Assert.True(o.IndexOf("sound s53") < o.IndexOf("sound s54"));
		Assert.Equal(new[] { 1 }, PlayerInfo.Me.ParticleStateList);
		Assert.Equal(new[] { 2003, 2004, 3002, 3003 }, MapEvent.Me.ShopItemList);
		Assert.Equal(0, MapEvent.Me.PlayerAtNode.ID);
		Assert.True(Open(PageTypes.Village));
	}

	[Fact]
	public void EditorLinkAndUnlinkSurviveSaveAndReload()
	{
		OpenMap();
		MapNode[] n = Nodes();
		Program.Run("key F4");
		Program.Run("frames 30");
		Program.Run("drag" + At(n[0].Pos) + At(n[2].Pos));
		Program.Run("tap" + At((n[4].Pos + n[5].Pos) / 2));
		Program.Run("key Delete");
		Program.Run("key F10");
		Program.Run("key F11");
		n = Nodes();
		Assert.Equal(new[] { 1, 2 }, n[0].links.Select(x => x.ID));
		Assert.Equal(new[] { 3 }, n[4].links.Select(x => x.ID));
	}
}
