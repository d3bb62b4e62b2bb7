/*
 * An enemy that runs a fixed sequence of states: it enters along a track, attacks, falls, lands
 * and then leaves on a parabola. Spawn starts the entry, and each Process override checks its rate
 * or position and calls ChangeState to move to the next step. flagWeak links the colour shift
 * during entry with its reset in the attack.
 */
using UnityEngine;

public class BlueNinja : Enemy {
	
	public override void InitMe ()
	{
		base.InitMe ();
		PivotPos = Vector3.zero;
		barPosOffset = new Vector3(-1.25f,2.5f,0.0f);
		highOffset = 1.3f; 
		fallSpd = 10;
	}
	
	public override void Spawn (DataTransfer.StageAction ac)
	{
		base.Spawn (ac);
		ChangeColor(Color.gray,0.0f);
		ChangeState(CharaState.stGetIn);
		int randV = Random.Range(0,3);
		
		
	}
	
	protected override void GetInProcess (ref float rate)
	{
		// Latches once past 60% of the entry so the cyan tint starts a single time.
		if(rate>0.6f&&!flagWeak)
		{
			flagWeak = true;
			ChangeColor(new Color(0.3f,0.85f,0.85f),0.5f);
		}
		
		nPos = track.Evaluate(timeMove.x,timeMove.y);
		
		// Once elapsed time passes the track duration, switch to attacking and grow the hit box.
		if(timeMove.x>timeMove.y)
		{
			ChangeState(CharaState.stAttack1);
			BodySize = new Vector3(2.0f,3.0f,2.2f);
			WeakPtSize = BodySize;
			return;
		}
	}
	
	protected override void Attack1Process (ref float rate)
	{
		if(rate>0.5f&&flagWeak)
		{
			ChangeColor(new Color(0.5f,0.5f,0.5f,1.0f),0.5f);
			flagWeak = false;
			SoundMnger.Me.PlaySoundEffect(58);
		}
		
		// Checking attackBox.enabled makes this run once: attack on, effect spawned, fall start
		// height recorded.
		if(rate>0.8f&&!attackBox.enabled) 
		{
			EnableAttack();
			ResPool.Me.AddBattleEfx(4,nPos+new Vector3(-1.5f,0.0f,-2.0f));
			fallStartY = nPos.y;
			ChangeState(CharaState.stFall);
		}
	}
	protected override void FallProcess (ref float rate)
	{
		if(nPos.y-highOffset == -4.5f)
		{
			ChangeState(CharaState.stLanding);
			attackBox.enabled = false;
			BodyCenter = new Vector3(-0.5f,-0.2f,0.0f);
			WeakPtCenter = BodyCenter;
			BodySize = new Vector3(1.75f,1.75f,1.75f);
			WeakPtSize = BodySize;
		}
	}
	
	protected override void DieProcess (ref float rate)
	{

		SoundMnger.Me.PlaySoundEffect(59);
		EfxObj ef;
		// flagColorChange picks the alternate effect pair, and the two parts are sent one upward
		// and one downward.
		if(!flagColorChange)
			ef = ResPool.Me.AddBattleEfx(20,nPos);
		else
			ef = ResPool.Me.AddBattleEfx(47,nPos);
		(ef as PartDropper).VelocityUp();
		
		if(!flagColorChange)
			ef = ResPool.Me.AddBattleEfx(21,nPos);
		else
			ef = ResPool.Me.AddBattleEfx(48,nPos);
		(ef as PartDropper).VelocityDown();
	}
	
	protected override void StandProcess (ref float rate)
	{
		if(attackBox.enabled)
		{
			DisableAttack();
		}
	}
	
	protected override void LandingProcess (ref float rate)
	{
		if(rate>0.8f)
		{
			ChangeState(CharaState.stLeave);
			Vector3 to;
			to.x = nPos.x-10.0f;
			// Integer Random.Range excludes 3, so the exit height is 1, 2 or 3.
			to.y = 1+Random.Range(0,3);
			to.z = 25.0f;
			track = new Parabora(nPos,to);
			timeMove.x = 0.0f;
			timeMove.y = 0.5f;
			BodyCenter = new Vector3(-0.5f,1.8f,0.0f);
			WeakPtCenter = BodyCenter;
		}
		
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.name == "Player")
		{
			GameMgr.Me.PlayerHit(data[2]);
		}
	}
}
