/*
 * Checks the player data layer on fresh saves: item lists stay sorted by ID after an item runs out
 * and comes back, and the database created on first start round-trips map nodes, links and node
 * events through ODB.
 */
using System.IO;
using System.Linq;
using DataTransfer;
using UnityEngine;
using Xunit;

[Collection("game")]
public class DataTests
{
	static string Fresh()
	{
		// A new GUID folder for each call keeps every test's game.db and prefs apart.
		string dir = Path.Combine(Path.GetTempPath(), "data" + System.Guid.NewGuid().ToString("N"));
		Scene.Build(dir);
		return dir;
	}

	[Fact]
	public void GetItemListIsAscendingAfterAnItemIsUsedUpAndRegained()
	{
		Fresh();
		var p = PlayerInfo.Me;
		p.LostItem(new[] { 1000, 1000 });
		Assert.Equal(0, p.GetItemCt(1000));
		Assert.Equal(new[] { 1001, 1002 }, p.GetItemList(1).Keys);
		p.GainItem(1003, 1);
		p.GainItem(1000, 1);
		Assert.Equal(new[] { 1000, 1001, 1002, 1003 }, p.GetItemList(1).Keys);
		Assert.Equal(new[] { 2000, 2001, 2002 }, p.GetItemList(2).Keys);
	}

	[Fact]
	public void DatabaseIsCreatedFromGameSqlAndMapSaveKeepsLinksAndEvents()
	{
		string dir = Fresh();
		Assert.True(File.Exists(Path.Combine(dir, "game.db")));
		var map = ODB.GetMapData();
		Assert.Equal(Enumerable.Range(0, map.Count), map.Select(n => n.ID));
		Assert.Equal(map[0].NodeName, PlayerInfo.Me.PosNodeName);
		var events = map.Select(n => ODB.GetNodeEvents(n.ID)).ToList();

		map[2].Links[3] = 4;
		// Events are written back with IDs running on from node to node: event counts 2, 0 and 3
		// would start at IDs 0, 2 and 2.
		ODB.ClearEvents();
		int id = 0;
		for (int i = 0; i < map.Count; i++)
		{
			ODB.SaveNodeEvents(map[i].ID, id, events[i]);
			id += events[i].Count;
		}
		ODB.SaveMapData(map);

		var back = ODB.GetMapData();
		Assert.Equal(new[] { 1, 3, 5, 4 }, back[2].Links);
		Assert.Equal(map.Select(n => n.NodeName + n.Pos.x + n.Pos.y + n.TypeCode + n.LevelID), back.Select(n => n.NodeName + n.Pos.x + n.Pos.y + n.TypeCode + n.LevelID));
		for (int i = 0; i < map.Count; i++)
			Assert.Equal(events[i].Select(e => e.ID + e.When.ToString() + e.FuncName + string.Join(",", e.Params)),
				ODB.GetNodeEvents(i).Select(e => e.ID + e.When.ToString() + e.FuncName + string.Join(",", e.Params)));
	}
}
