/*
 * Builds the map background that the map page shows and the map pieces kept in the pool. BuildMap
 * must run after Build has added SoundMnger to GameMgrObj, because it fills that component in
 * place. It must also run before BuildPages, which hands MapBg to the map page. Each node icon
 * gets a MapNode whose "new" mark starts hidden, and the link line's LineCtr uses the line's own
 * BoxCollider as its bbox.
 */
using System.Collections.Generic;
using OGameA;
using UnityEngine;

public static partial class Scene
{
	/// <summary>
	/// Kept here so that BuildPages can set it as PageMap.mapBg.
	/// </summary>
	public static GameObject MapBg;

	// Map prefab (PageMap.mapBg): nodes by type, link line, player figure, particles; map sprites and sounds.
	static partial void BuildMap(ResPool pool)
	{
		MapBg = Prefab("mapBg");
		MapEvent map = MapBg.AddComponent<MapEvent>();
		map.lineRoot = Child(MapBg.transform, "lineRoot").transform;
		map.nodeRoot = Child(MapBg.transform, "nodeRoot").transform;
		map.PlayerNode = Child(MapBg.transform, "PlayerNode").transform;
		map.PlayerImg = Child(map.PlayerNode, "PlayerImg").AddComponent<SpriteRenderer>();
		map.mapParticles = new List<GameObject>();
		for (int i = 0; i < 3; i++) map.mapParticles.Add(Child(MapBg.transform, "Particle" + i));
		string[] kinds = { "Village", "Level", "Boss", "Event" };
		map.Icons = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject n = map.Icons[i] = Prefab(kinds[i]);
			n.AddComponent<SpriteRenderer>().sprite = Spr(kinds[i]);
			// The mark starts inactive; MapNode.ShowNodeAni and HideNodeAni turn it on and off.
			GameObject mark = n.AddComponent<MapNode>().newMark = Child(n.transform, "new");
			mark.AddComponent<SpriteRenderer>();
			mark.SetActive(false);
		}
		map.LinkLine = Prefab("LinkLine");
		map.LinkLine.AddComponent<SpriteRenderer>().sprite = Spr("line");
		// LineCtr.SetupMe casts bbox to BoxCollider, so bbox must be a BoxCollider like this one.
		map.LinkLine.AddComponent<LineCtr>().bbox = map.LinkLine.AddComponent<BoxCollider>();
		pool.MapCharaIcons = new Sprite[] { Spr("ninja") };
		pool.MapEfxList = new GameObject[] { Prefab("Teleport") };
		pool.MapEfxList[0].AddComponent<SpriteRenderer>();
		// Finds the SoundMnger that Build added before it called BuildMap.
		SoundMnger snd = GameMgrObj.GetComponent<SoundMnger>();
		snd.Source = GameMgrObj.AddComponent<AudioSource>();
		snd.Clips = new AudioClip[60];
		// The clips are named s0 to s59 after their index.
		for (int i = 0; i < 60; i++) snd.Clips[i] = new AudioClip { name = "s" + i };
	}
}
