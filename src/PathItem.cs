/*
 * Breadth-first search entry: a reached node and its parent's queue index, -1 for the start's
 * neighbours.
 */
using UnityEngine;

public class PathItem{
	public int ParentIndex;
	public MapNode NowNode;
}
