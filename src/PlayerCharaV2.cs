/*
 * The player's slashing. Each frame, while the stage plays and time is not paused, it runs a
 * scripted dodge, builds scripted slash paths for the guide demos, and records the mouse stroke in
 * world space with z at 0. Slash spawns a trail that lasts one second. It hurts each enemy at most
 * once, if any segment of the path passes through that enemy's bounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCharaV2 : MonoBehaviour {
	public static PlayerCharaV2 Me { get; private set; }
	public bool FlagDemoMove;
	public bool FlagDemoSlide;
	public bool FlagDemoDoubleKill;
	List<Vector3> stroke = new List<Vector3>();
	Vector3 home;
	float stepTime = -1;

	void Awake()
	{
		Me = this;
		home = transform.localPosition;
	}

	void Update()
	{
		if (!StageMgr.Me.FlagPlaying || Time.timeScale == 0) return;
		if (FlagDemoMove)
		{
			FlagDemoMove = false;
			stepTime = 0;
		}
		if (stepTime >= 0)
		{
			// Out of the strike's reach in 0.1 s, back after 1.2 s.
			stepTime = Mathf.Min(stepTime + Time.deltaTime, 1.2f);
			// At stepTime 0.05 the offset is 3 * 0.5 = 1.5 to the left of home; from 0.1 to 1.1 it
			// stays at 3; at 1.2 it is 0 again and the dodge ends.
			transform.localPosition = home - new Vector3(3 * Mathf.Clamp01(Mathf.Min(stepTime, 1.2f - stepTime) * 10), 0, 0);
			if (stepTime == 1.2f) stepTime = -1;
		}
		if (FlagDemoSlide || FlagDemoDoubleKill)
		{
			List<Enemy> es = new List<Enemy>(StageMgr.Me.Enemies);
			es.Sort((a, b) => Vector3.Distance(a.Body.center, home).CompareTo(Vector3.Distance(b.Body.center, home)));
			List<Vector3> path = new List<Vector3>();
			for (int i = 0; i < es.Count && i < (FlagDemoDoubleKill ? 2 : 1); i++)
			{
				Vector3 c = es[i].Body.center;
				// Each demo stroke is 11 points running from (-1.5, 1.5) to (1.5, -1.5) around an
				// enemy's centre; a double kill covers the two enemies nearest to home.
				for (int k = -5; k <= 5; k++) path.Add(c + new Vector3(k * 0.3f, -k * 0.3f, 0));
			}
			FlagDemoSlide = FlagDemoDoubleKill = false;
			if (path.Count > 0) Slash(path);
		}
		if (Input.GetMouseButtonDown(0)) stroke.Clear();
		if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
		{
			Vector3 p = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
			p.z = 0;
			stroke.Add(p);
		}
		if (Input.GetMouseButtonUp(0) && stroke.Count > 1) Slash(stroke);
	}

	void Slash(List<Vector3> path)
	{
		GameObject t = Instantiate(ResPool.Me.TrackObj);
		t.GetComponent<TrackMover>().InitPath(path);
		Destroy(t, 1);
		foreach (Enemy e in StageMgr.Me.Enemies)
			for (int i = 1; i < path.Count; i++)
				if (Crosses(e.Body, path[i - 1], path[i]))
				{
					e.Hurt(PlayerInfo.Me.NowAtkValue);
					break;
				}
	}

	static bool Crosses(Bounds b, Vector3 from, Vector3 to)
	{
		from.z = to.z = b.center.z;
		// Points are sampled about every 0.1 units: a segment 1 unit long gives n = 11, so 12
		// points including both ends.
		int n = Mathf.CeilToInt(Vector3.Distance(from, to) * 10) + 1;
		for (int i = 0; i <= n; i++)
			if (b.Contains(Vector3.Lerp(from, to, (float)i / n))) return true;
		return false;
	}
}
