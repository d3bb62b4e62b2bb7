/*
 * Effect objects that destroy themselves life seconds after they start. PartDropper also moves
 * under a gravity of 20. Its starting velocity is 8 up from VelocityUp or 1 down from
 * VelocityDown, with a random sideways speed between -2 and 2, all scaled by GD.GlobleSpd.
 */
using UnityEngine;

public class EfxObj : MonoBehaviour {
	public float life = 1;

	void Start() { Destroy(gameObject, life); }
}

public class PartDropper : EfxObj {
	Vector3 v;

	public void VelocityUp() { v = new Vector3(Random.Range(-2f, 2f), 8, 0); }
	public void VelocityDown() { v = new Vector3(Random.Range(-2f, 2f), -1, 0); }

	void Update()
	{
		float dt = Time.deltaTime * GD.GlobleSpd;
		v.y -= 20 * dt;
		transform.localPosition += v * dt;
	}
}
