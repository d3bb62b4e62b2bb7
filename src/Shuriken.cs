/*
 * Spins a bullet about its local Z at a random per-instance rate while tilted 45 degrees on X, and
 * freezes while the global speed is zero.
 */
using UnityEngine;

public class Shuriken : BulletObj {

	float nowRot;

	void Awake ()
	{
		tm = transform;
		rotZ = Random.Range(minRotZ,maxRotZ) * 10;
	}
	
	public override void InitMe (Transform p, Vector3 stPos, Vector3 stHigh,int dealAtk,int typeCode)
	{
		base.InitMe (p, stPos, stHigh,dealAtk,typeCode);
		nowRot = 0.0f;
	
	}
	protected override void UpdateMe ()
	{
		if(GD.GlobleSpd==0) return;
		
		nowRot += rotZ*GD.GlobleSpd*Time.deltaTime;
		// Wraps the angle so it stays bounded.
		if(nowRot>360.0f)
		{
			nowRot -= 360.0f;
		}
		tm.localRotation = Quaternion.Euler(45.0f,0.0f,0.0f)
		  * Quaternion.Euler(0.0f,0.0f,nowRot);
	}
}
