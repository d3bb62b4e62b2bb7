/*
 * A map node built from a MapNodeInfo. InitMe copies the data, places the node under the given
 * root, loads its events from ODB and starts empty links and lines lists. A state of -1 hides the
 * sprite and any other state shows it, and BBox depends on that. NodePopOut shows the node with a
 * short scale pop and keeps FlagInAni true while it runs. links holds neighbours added by
 * AddLinkNode, and CheckWayClear looks only at lines the two nodes share.
 */
using System.Collections;
using System.Collections.Generic;
using DataTransfer;
using OGameA;
using UnityEngine;

public class MapNode : MonoBehaviour
{
	public int ID;
	public string NodeName;
	public string NodeDesc;
	public Vector3 Pos;
	public int TypeCode;
	public int LevelID;
	public List<MapNode> links;
	public List<LineCtr> lines;
	public List<GameEvent> nodeEvents;
	public GameObject newMark;
	public bool FlagInAni { get; private set; }

	// A hidden node's box lies far off the map, so no tap reaches it.
	public Bounds BBox
	{
		get { return new Bounds(GetComponent<SpriteRenderer>().enabled ? transform.position : new Vector3(1e6f, 0, 0), Vector3.one * 1.2f); }
	}

	public void InitMe(MapNodeInfo info, Transform root, int state)
	{
		ID = info.ID;
		NodeName = info.NodeName;
		NodeDesc = info.NodeDesc;
		Pos = info.Pos;
		TypeCode = info.TypeCode;
		LevelID = info.LevelID;
		// For node ID 7, a copy named Level(Clone) becomes Level7; a name without the suffix is
		// left unchanged.
		name = name.Replace("(Clone)", ID.ToString());
		transform.SetParent(root);
		transform.localPosition = Pos;
		// Runs one database query per node.
		nodeEvents = ODB.GetNodeEvents(ID);
		links = new List<MapNode>();
		lines = new List<LineCtr>();
		SetNodeState(state);
	}

	public void SetNodeState(int state)
	{
		GetComponent<SpriteRenderer>().enabled = state != -1;
	}

	public void NodePopOut()
	{
		SetNodeState(0);
		StartCoroutine(PopAni());
	}

	IEnumerator PopAni()
	{
		FlagInAni = true;
		// Lasts 0.3 s as t goes from 0 to 1, growing ahead of a straight line by up to 0.3. At t =
		// 0.5 the scale is 0.8 instead of 0.5. The loop ends below 1, so the scale is then set to
		// exactly 1.
		for (float t = 0; t < 1; t += Time.deltaTime / 0.3f)
		{
			transform.localScale = Vector3.one * (t + Mathf.Sin(t * Mathf.PI) * 0.3f);
			yield return null;
		}
		transform.localScale = Vector3.one;
		FlagInAni = false;
	}

	public void ShowNodeAni()
	{
		newMark.SetActive(true);
	}

	public void HideNodeAni()
	{
		newMark.SetActive(false);
	}

	public bool AddLinkNode(MapNode target)
	{
		// A duplicate is refused and returns false. Only this node's list changes, not the
		// target's.
		if (links.Contains(target)) return false;
		links.Add(target);
		return true;
	}

	public bool CheckWayClear(MapNode target)
	{
		// True only when some line is open and registered on both nodes. A closed line between
		// them gives false.
		return lines.Exists(l => l.FlagOpen && target.lines.Contains(l));
	}
}
