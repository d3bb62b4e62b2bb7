/*
 * Reads and writes game data in an SQLite file, game.db, in the persistent data folder. Each call
 * opens its own unpooled connection. The first open of a missing file runs game.sql from streaming
 * assets to create the tables. Cmd binds arguments as $0, $1 and so on in order, Query returns
 * each row as an object array, and small helpers turn cells into ints, floats, vectors and
 * comma-separated int lists. The public methods map the map_node, node_event, item and stage
 * tables onto the data types declared here.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace DataTransfer
{
	/// <summary>
	/// Links always holds four entries, from columns l0 to l3, and SaveMapData writes exactly four
	/// back.
	/// </summary>
	public struct MapNodeInfo
	{
		public int ID;
		public string NodeName;
		public string NodeDesc;
		public Vector3 Pos;
		public int TypeCode;
		public int LevelID;
		public int[] Links;
	}

	/// <summary>
	/// Stored in node_event.check_time as its integer value, 0 or 1.
	/// </summary>
	public enum EventCheckTime { Immediately, PassLevel }

	/// <summary>
	/// One node_event row: FuncName is the MapEvent method GameMgr calls, and Params are its
	/// arguments, stored comma-separated.
	/// </summary>
	public class GameEvent
	{
		public int NodeID;
		public int ID;
		public EventCheckTime When;
		public string FuncName;
		public int[] Params;
	}

	/// <summary>
	/// One stage_action row; rows are read in Time order.
	/// </summary>
	public class StageAction
	{
		public int Type;
		public float Time;
		public Vector3 Start;
		public Vector3 End;
		public float Duration;
		public int[] Data;
	}

	/// <summary>
	/// Serializable, so Unity saves it in component fields such as PagePacks.itemInfo.
	/// </summary>
	[System.Serializable]
	public class ItemInfo
	{
		public int itemID;
		public int itemCt;
	}

	public static class ODB
	{
		static SqliteConnection Open()
		{
			string path = Path.Combine(Application.persistentDataPath, "game.db");
			// Checked before opening, because opening creates an empty file.
			bool fresh = !File.Exists(path);
			// With pooling off, disposing the connection closes the file every time.
			var c = new SqliteConnection("Data Source=" + path + ";Pooling=False");
			c.Open();
			if (fresh)
				Cmd(c, File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "game.sql"))).ExecuteNonQuery();
			return c;
		}

		static SqliteCommand Cmd(SqliteConnection c, string sql, params object[] args)
		{
			var cmd = c.CreateCommand();
			cmd.CommandText = sql;
			for (int i = 0; i < args.Length; i++)
				cmd.Parameters.AddWithValue("$" + i, args[i] ?? System.DBNull.Value);
			return cmd;
		}

		static void Exec(string sql, params object[] args)
		{
			using (var c = Open())
				Cmd(c, sql, args).ExecuteNonQuery();
		}

		static List<object[]> Query(string sql, params object[] args)
		{
			var rows = new List<object[]>();
			using (var c = Open())
			using (var r = Cmd(c, sql, args).ExecuteReader())
				while (r.Read())
				{
					var row = new object[r.FieldCount];
					// Copies every column; NULL cells come back as DBNull.
					r.GetValues(row);
					rows.Add(row);
				}
			return rows;
		}

		/// <summary>
		/// Convert accepts the 64-bit integers and doubles that SQLite returns.
		/// </summary>
		static int I(object v) { return System.Convert.ToInt32(v); }
		static float F(object v) { return System.Convert.ToSingle(v); }
		/// <summary>
		/// Reads three consecutive columns starting at i, so V(r, 3) takes x, y and z from columns
		/// 3 to 5.
		/// </summary>
		static Vector3 V(object[] r, int i) { return new Vector3(F(r[i]), F(r[i + 1]), F(r[i + 2])); }
		/// <summary>
		/// Empty entries are dropped, so "1,,2" gives [1, 2]; a NULL cell fails the string cast.
		/// </summary>
		static int[] Ints(object v) { return ((string)v).Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray(); }

		public static List<MapNodeInfo> GetMapData()
		{
			// Rows come in id order; a NULL name or descr gives a null string.
			return Query("SELECT id,name,descr,x,y,z,type,level,l0,l1,l2,l3 FROM map_node ORDER BY id").Select(r => new MapNodeInfo
			{
				ID = I(r[0]), NodeName = r[1] as string, NodeDesc = r[2] as string, Pos = V(r, 3), TypeCode = I(r[6]), LevelID = I(r[7]),
				Links = new[] { I(r[8]), I(r[9]), I(r[10]), I(r[11]) }
			}).ToList();
		}

		/// <summary>
		/// Replaces every node: the table is emptied, then one row is inserted per node in list
		/// order, all on one connection.
		/// </summary>
		public static void SaveMapData(List<MapNodeInfo> nodes)
		{
			using (var c = Open())
			{
				Cmd(c, "DELETE FROM map_node").ExecuteNonQuery();
				foreach (var n in nodes)
					Cmd(c, "INSERT INTO map_node VALUES($0,$1,$2,$3,$4,$5,$6,$7,$8,$9,$10,$11)", n.ID, n.NodeName, n.NodeDesc,
						n.Pos.x, n.Pos.y, n.Pos.z, n.TypeCode, n.LevelID, n.Links[0], n.Links[1], n.Links[2], n.Links[3]).ExecuteNonQuery();
			}
		}

		public static void ClearEvents()
		{
			Exec("DELETE FROM node_event");
		}

		/// <summary>
		/// Event IDs count up from startEventID in list order, so a start of 10 with three events
		/// gives 10, 11 and 12. Params are joined with commas so that Ints can split them again.
		/// </summary>
		public static void SaveNodeEvents(int nodeID, int startEventID, List<GameEvent> events)
		{
			using (var c = Open())
				for (int i = 0; i < events.Count; i++)
					Cmd(c, "INSERT INTO node_event VALUES($0,$1,$2,$3,$4)", nodeID, startEventID + i, (int)events[i].When,
						events[i].FuncName, string.Join(",", events[i].Params)).ExecuteNonQuery();
		}

		public static List<GameEvent> GetNodeEvents(int nodeID)
		{
			// Returns only this node's events, in id order.
			return Query("SELECT node,id,check_time,func,params FROM node_event WHERE node=$0 ORDER BY id", nodeID).Select(r => new GameEvent
			{
				NodeID = I(r[0]), ID = I(r[1]), When = (EventCheckTime)I(r[2]), FuncName = (string)r[3], Params = Ints(r[4])
			}).ToList();
		}

		public static int GetItemCount(int type)
		{
			// COUNT always returns one row, giving 0 when nothing matches.
			return I(Query("SELECT COUNT(*) FROM item WHERE type=$0", type)[0][0]);
		}

		public static string GetItemName(int itemID)
		{
			// An unknown id returns no rows, and the [0] index throws.
			return (string)Query("SELECT name FROM item WHERE id=$0", itemID)[0][0];
		}

		public static string GetItemDesc(int itemID)
		{
			return (string)Query("SELECT descr FROM item WHERE id=$0", itemID)[0][0];
		}

		public static int GetItemData(int itemID, int column)
		{
			// column selects 0 for value, 1 for cost or 2 for res.
			return I(Query("SELECT value,cost,res FROM item WHERE id=$0", itemID)[0][column]);
		}

		public static void GetStagePassSetting(int levelID, out int descIndex, out int reqAtk, out int levelPos)
		{
			// Uses the first matching stage row; a level with no row throws.
			var r = Query("SELECT descr,atk,pos FROM stage WHERE level=$0", levelID)[0];
			descIndex = I(r[0]);
			reqAtk = I(r[1]);
			levelPos = I(r[2]);
		}

		public static void GetStageReward(int levelID, out int exp, out int money)
		{
			var r = Query("SELECT exp,gold FROM stage WHERE level=$0", levelID)[0];
			exp = I(r[0]);
			money = I(r[1]);
		}

		public static List<StageAction> GetStageActions(int levelID)
		{
			// Actions are sorted by time, with ties kept in insertion order through rowid.
			return Query("SELECT type,time,sx,sy,sz,ex,ey,ez,dur,data FROM stage_action WHERE level=$0 ORDER BY time,rowid", levelID).Select(r => new StageAction
			{
				Type = I(r[0]), Time = F(r[1]), Start = V(r, 2), End = V(r, 5), Duration = F(r[8]), Data = Ints(r[9])
			}).ToList();
		}
	}
}
