/*
 * A link line between two map nodes. SetupMe places it halfway between them under the map's line
 * root and sizes its box to cover the gap, with a 0.2 margin on each side. It registers the line
 * in both nodes' lines and shows it open when state is 1. Dislink removes the link on both nodes
 * and destroys the line; MapNode.CheckWayClear reads FlagOpen.
 */
using UnityEngine;

namespace OGameA
{
	public class LineCtr : MonoBehaviour
	{
		public int LineID;
		public MapNode startNode;
		public Collider bbox;
		public bool FlagOpen;
		MapNode endNode;

		public void SetupMe(int lineID, MapNode from, MapNode to, int state)
		{
			LineID = lineID;
			startNode = from;
			endNode = to;
			transform.SetParent(PageMap.Me.LineRoot);
			transform.localPosition = (from.Pos + to.Pos) / 2;
			// Nodes at (0, 0) and (3, 4) give a box 3.4 by 4.4, centred at (1.5, 2).
			Vector3 d = from.Pos - to.Pos;
			((BoxCollider)bbox).size = new Vector3(Mathf.Abs(d.x) + 0.4f, Mathf.Abs(d.y) + 0.4f, 1);
			from.lines.Add(this);
			to.lines.Add(this);
			// Any state other than 1 leaves the line closed and hidden.
			ShowWay(state == 1 ? from : null, 1);
		}

		// Open and shown from a node at that strength; no node closes and hides it.
		public void ShowWay(MapNode from, float alpha)
		{
			FlagOpen = from != null;
			SpriteRenderer img = GetComponent<SpriteRenderer>();
			img.enabled = FlagOpen;
			img.color = new Color(1, 1, 1, alpha);
		}

		public void HideLink()
		{
			ShowWay(null, 1);
		}

		/// <summary>
		/// Undoes the link in both directions as well as the line entries. Entries that are absent
		/// are simply not found.
		/// </summary>
		public void Dislink()
		{
			startNode.links.Remove(endNode);
			endNode.links.Remove(startNode);
			startNode.lines.Remove(this);
			endNode.lines.Remove(this);
			Destroy(gameObject);
		}
	}
}
