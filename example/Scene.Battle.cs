/*
 * Builds the battle prefabs under the holder and stores them in the pool. These are a ninja with a
 * trigger box that starts off, a shuriken with a rotation range, a sparse effect array with a
 * slash and four part droppers, and a trail object with a TrackMover. SprObj gives each of these a
 * SpriteRenderer whose sprite has the prefab's name.
 */
using UnityEngine;

public static partial class Scene
{
	static partial void BuildBattle(ResPool pool)
	{
		GameObject ninja = SprObj("BlueNinja");
		BoxCollider box = ninja.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.enabled = false;
		// The strike reaches out to the left, down to "Player" while falling from the get-in end.
		box.center = new Vector3(-1.5f, 0, 0);
		// A centre of x = -1.5 and a width of 3 make the box span x = -3 to 0 relative to the
		// ninja, so all of it lies on the ninja's left.
		box.size = new Vector3(3, 3, 2);
		ninja.AddComponent<BlueNinja>();
		Shuriken star = SprObj("Shuriken").AddComponent<Shuriken>();
		star.minRotZ = 30;
		star.maxRotZ = 60;
		pool.BattleObjs = new GameObject[] { ninja, star.gameObject };

		// The array is indexed by effect number, so only slots 4, 20, 21, 47 and 48 are filled and
		// the rest stay null. A size of 49 makes 48 the last valid index.
		pool.BattleEfx = new GameObject[49];
		pool.BattleEfx[4] = SprObj("SlashEfx");
		pool.BattleEfx[4].AddComponent<EfxObj>().life = 0.5f;
		foreach (int i in new int[] { 20, 21, 47, 48 })
		{
			pool.BattleEfx[i] = SprObj("Parts" + i);
			pool.BattleEfx[i].AddComponent<PartDropper>();
		}

		GameObject trail = Prefab("Track");
		TrackMover tm = trail.AddComponent<TrackMover>();
		tm.tr = trail.AddComponent<TrailRenderer>();
		tm.matList = new Material[] { new Material(), new Material(), new Material() };
		pool.TrackObj = trail;
	}

	static GameObject SprObj(string name)
	{
		GameObject go = Prefab(name);
		go.AddComponent<SpriteRenderer>().sprite = Spr(name);
		return go;
	}
}
