/*
 * Player save data held in one static instance. Load reads each field from a PlayerPrefs key with
 * the prefix "s0" and falls back to a start-up default when the key is missing; SavePlayer writes
 * every field back. Lists and dictionaries are stored as comma-separated entries whose parts are
 * joined by colons. Setting PosNode or ActionPt saves at once, and so does GainItem; other changes
 * wait for a caller to run SavePlayer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DataTransfer;

public class PlayerInfo
{
	public static PlayerInfo Me;

	public int Money;
	public int Diamond;
	public int[] livenessList;
	public int LastPassLevelID;
	public string PosNodeName;
	public Dictionary<int, int2> NodeStateList;
	public Dictionary<int, int> LineStateList;
	public List<int> ParticleStateList;
	public List<int> newNodeList;
	public int NowPickedChara;
	public bool isBuyFirstPacks;
	public int CharaLevel;
	public int CharaExp;
	public int EquipWeapon;

	Dictionary<int, int> bag;
	Dictionary<int, int2> scores;
	List<string> doneEvents;
	int[] stageItems;

	MapNode posNode;
	public MapNode PosNode
	{
		get { return posNode; }
		set
		{
			posNode = value;
			PosNodeName = value.NodeName;
			// The node a walk or a teleport leaves the player on is kept for the next start.
			SavePlayer();
		}
	}

	public event System.Action<int> ActPtUpdate;
	int actionPt;
	public int ActionPt
	{
		get { return actionPt; }
		set
		{
			actionPt = value;
			if (ActPtUpdate != null)
				ActPtUpdate(value);
			SavePlayer();
		}
	}

	/// <summary>
	/// Level 0 gives 10 attack and level 3 gives 25.
	/// </summary>
	public int CharaAtk { get { return 10 + 5 * CharaLevel; } }
	/// <summary>
	/// Enhancing from level 0 costs 100 and from level 4 costs 500.
	/// </summary>
	public int EnhanceCost { get { return 100 * (CharaLevel + 1); } }

	public int NowAtkValue
	{
		get
		{
			// Adds data column 0 of the equipped weapon and of every item set by UseItemInStage.
			int atk = CharaAtk + ODB.GetItemData(EquipWeapon, 0);
			if (stageItems != null)
				foreach (int id in stageItems)
					atk += ODB.GetItemData(id, 0);
			return atk;
		}
	}

	static bool Has(string k) { return PlayerPrefs.HasKey("s0" + k); }
	static int N(string k, int def) { return Has(k) ? PlayerPrefs.GetInt("s0" + k) : def; }
	/// <summary>
	/// "1000:2,1001:2" becomes [[1000,2],[1001,2]]. An empty string gives an empty list, and a part
	/// that is not a number makes int.Parse throw.
	/// </summary>
	static List<int[]> L(string k, string def)
	{
		string s = Has(k) ? PlayerPrefs.GetString("s0" + k) : def;
		return s.Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split(':').Select(int.Parse).ToArray()).ToList();
	}

	public static void Load()
	{
		// Me is replaced before the fields are read; stageItems is not stored, so it starts null.
		var p = Me = new PlayerInfo();
		p.Money = N("Money", 500);
		p.Diamond = N("Diamond", 20);
		p.actionPt = N("ActionPt", 5);
		// Only the first number of each entry is kept; the default is seven zeros.
		p.livenessList = L("Liveness", "0,0,0,0,0,0,0").Select(a => a[0]).ToArray();
		p.LastPassLevelID = N("LastPass", -1);
		// Without a saved node, the first map node's name is used; posNode stays null until the
		// PosNode setter runs.
		p.PosNodeName = Has("PosNode") ? PlayerPrefs.GetString("s0PosNode") : ODB.GetMapData()[0].NodeName;
		// Node entries are id:X:Y; the default is nodes 0 and 1, both with zeros.
		p.NodeStateList = L("NodeState", "0:0:0,1:0:0").ToDictionary(a => a[0], a => new int2(a[1], a[2]));
		p.LineStateList = L("LineState", "0:1").ToDictionary(a => a[0], a => a[1]);
		p.ParticleStateList = L("Particle", "0").Select(a => a[0]).ToList();
		p.newNodeList = L("NewNode", "1").Select(a => a[0]).ToList();
		p.NowPickedChara = N("Chara", 0);
		p.isBuyFirstPacks = N("FirstPacks", 0) == 1;
		p.CharaLevel = N("CharaLevel", 0);
		p.CharaExp = N("CharaExp", 0);
		p.EquipWeapon = N("Weapon", 2000);
		p.bag = L("Bag", "1000:2,1001:2,1002:1,2000:1,2001:1,2002:1").ToDictionary(a => a[0], a => a[1]);
		p.scores = L("Score", "").ToDictionary(a => a[0], a => new int2(a[1], a[2]));
		// Event keys stay as "node:event" strings, so only the comma split applies here and not
		// L's number parsing.
		p.doneEvents = Has("Events") ? PlayerPrefs.GetString("s0Events").Split(',', System.StringSplitOptions.RemoveEmptyEntries).ToList() : new List<string>();
	}

	/// <summary>
	/// J writes the same comma and colon format that L reads back.
	/// </summary>
	static string J<T>(IEnumerable<T> l) { return string.Join(",", l); }
	static string J(Dictionary<int, int2> d) { return J(d.Select(kv => kv.Key + ":" + kv.Value.X + ":" + kv.Value.Y)); }
	static string J(Dictionary<int, int> d) { return J(d.Select(kv => kv.Key + ":" + kv.Value)); }

	public void SavePlayer()
	{
		PlayerPrefs.SetInt("s0Money", Money);
		PlayerPrefs.SetInt("s0Diamond", Diamond);
		PlayerPrefs.SetInt("s0ActionPt", actionPt);
		PlayerPrefs.SetString("s0Liveness", J(livenessList));
		PlayerPrefs.SetInt("s0LastPass", LastPassLevelID);
		PlayerPrefs.SetString("s0PosNode", PosNodeName);
		PlayerPrefs.SetString("s0NodeState", J(NodeStateList));
		PlayerPrefs.SetString("s0LineState", J(LineStateList));
		PlayerPrefs.SetString("s0Particle", J(ParticleStateList));
		PlayerPrefs.SetString("s0NewNode", J(newNodeList));
		PlayerPrefs.SetInt("s0Chara", NowPickedChara);
		PlayerPrefs.SetInt("s0FirstPacks", isBuyFirstPacks ? 1 : 0);
		PlayerPrefs.SetInt("s0CharaLevel", CharaLevel);
		PlayerPrefs.SetInt("s0CharaExp", CharaExp);
		PlayerPrefs.SetInt("s0Weapon", EquipWeapon);
		PlayerPrefs.SetString("s0Bag", J(bag));
		PlayerPrefs.SetString("s0Score", J(scores));
		PlayerPrefs.SetString("s0Events", J(doneEvents));
	}

	public bool FlagEventComplete(int nodeID, int eventID)
	{
		// Node 3 with event 1 is stored as "3:1".
		return doneEvents.Contains(nodeID + ":" + eventID);
	}

	public void CompleteEvent(int nodeID, int eventID)
	{
		// A duplicate is skipped; nothing is saved here.
		if (!FlagEventComplete(nodeID, eventID))
			doneEvents.Add(nodeID + ":" + eventID);
	}

	public int2 GetLevelScore(int levelID)
	{
		int2 s;
		return scores.TryGetValue(levelID, out s) ? s : new int2(0, 0);
	}

	public void SaveLevelScore(int levelID, int stars)
	{
		int2 s = GetLevelScore(levelID);
		// X counts clears and Y keeps the best stars: (2, 1) followed by a 3-star clear gives (3,
		// 3). Nothing is saved here.
		scores[levelID] = new int2(s.X + 1, Mathf.Max(s.Y, stars));
	}

	public void NowCharaGainExp(int exp)
	{
		CharaExp += exp;
	}

	public int GetDBItemCount(int itemType)
	{
		return ODB.GetItemCount(itemType);
	}

	public int GetItemCt(int itemID)
	{
		int ct;
		return bag.TryGetValue(itemID, out ct) ? ct : 0;
	}

	public Dictionary<int, int> GetItemList(int type)
	{
		// The type is the id divided by 1000: type 2 picks ids 2000 to 2999, sorted by id before
		// the copy.
		return bag.Keys.Where(id => id / 1000 == type).OrderBy(id => id).ToDictionary(id => id, id => bag[id]);
	}

	public void GainItem(int itemID, int count)
	{
		// Ids 10000 and 10001 add to gold and diamonds instead of the bag.
		if (itemID == 10000)
			Money += count;
		else if (itemID == 10001)
			Diamond += count;
		else
			bag[itemID] = GetItemCt(itemID) + count;
		// The gain page is opened as an exclusive page when no PageGain exists; each gain then
		// adds one entry, with a currency icon or with null for other items.
		if (PageGain.Me == null)
			UiMgr.Me.ShowPage(PageTypes.Gain, PageShiftType.AddExclusive);
		PageGain.Me.AddOne(itemID == 10000 ? ResPool.Me.ResIcons[0] : itemID == 10001 ? ResPool.Me.ResIcons[1] : null, ODB.GetItemName(itemID));
		SavePlayer();
	}

	public int BuyItem(int itemID)
	{
		int cost = ODB.GetItemData(itemID, 1);
		// Column 1 is the price; column 2 set to 0 means gold, and any other value means diamonds.
		if (ODB.GetItemData(itemID, 2) == 0)
		{
			if (Money < cost)
				return -1;
			Money -= cost;
		}
		else
		{
			if (Diamond < cost)
				return -2;
			Diamond -= cost;
		}
		// GainItem saves, so the payment is stored together with the item.
		GainItem(itemID, 1);
		// A currency id never enters the bag, so buying one returns 0.
		return GetItemCt(itemID);
	}

	public void UseItemInStage(int[] items)
	{
		// The array is kept by reference and counted in NowAtkValue until it is replaced.
		stageItems = items;
	}

	public void LostItem(int[] items)
	{
		foreach (int id in items)
		{
			// Each listed id takes away one. A count that reaches 0 removes the key, so GetItemCt
			// returns 0 again. Nothing is saved here.
			bag[id] = GetItemCt(id) - 1;
			if (bag[id] <= 0)
				bag.Remove(id);
		}
	}
}
