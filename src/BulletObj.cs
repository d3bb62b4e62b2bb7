/*
 * Moves a bullet inside its parent p toward the player's position minus p's position, at spd
 * scaled by GD.GlobleSpd. When it arrives, it calls GameMgr.PlayerHit with its attack value and
 * destroys itself. InitMe must run before the first Update, because Update reads root. UpdateMe
 * runs every frame, even when the game speed is zero.
 */
using UnityEngine;

public class BulletObj : MonoBehaviour {
	public float minRotZ;
	public float maxRotZ;
	float spd = 6;
	protected float rotZ;
	protected Transform tm;
	Transform root;
	int atk;

	public virtual void InitMe(Transform p, Vector3 stPos, Vector3 stHigh, int dealAtk, int typeCode)
	{
		root = p;
		transform.SetParent(p);
		transform.localPosition = stPos;
		atk = dealAtk;
	}

	protected virtual void UpdateMe() { }

	void Update()
	{
		if (GD.GlobleSpd > 0)
		{
			Vector3 to = PlayerCharaV2.Me.transform.position - root.position;
			// At spd 6, speed 1 and 1/60 s frames, the bullet moves 0.1 units per frame.
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, to, spd * GD.GlobleSpd * Time.deltaTime);
			// The exact equality test works because MoveTowards lands exactly on the target once
			// the target is within one step.
			if (transform.localPosition == to)
			{
				GameMgr.Me.PlayerHit(atk);
				Destroy(gameObject);
			}
		}
		UpdateMe();
	}
}
