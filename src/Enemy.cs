/*
 * A base enemy run as a per-frame state machine over CharaState, with subclasses filling in each
 * state's hook. Spawn reads hp, start, end and duration from a StageAction. Update advances the
 * move clock and the state clock, fades the tint, works out the state's progress rate and calls
 * that state's hook. It handles falling, leaving and dying itself, then writes nPos to the
 * transform. Hurt lowers hp and switches to dying, which removes the enemy from
 * StageMgr.Me.Enemies and destroys it on its next update.
 */
using UnityEngine;

public enum CharaState { stStand, stGetIn, stAttack1, stFall, stLanding, stLeave, stDie }

/// <summary>
/// Straight-line motion from from to to, plus an arc of height 8·r·(1−r). At r = 0.5 the point is
/// the midpoint raised by 2, the arc's highest point.
/// </summary>
public class Parabora {
	Vector3 from, to;
	public Parabora(Vector3 from, Vector3 to) { this.from = from; this.to = to; }
	public Vector3 Evaluate(float t, float total)
	{
		// Clamped, so times past total stay at to.
		float r = Mathf.Clamp01(t / total);
		return Vector3.Lerp(from, to, r) + new Vector3(0, 8 * r * (1 - r), 0);
	}
}

public class Enemy : MonoBehaviour {
	/// <summary>
	/// Seconds per state, indexed in CharaState order; landing lasts 0.6 s. The get-in state uses
	/// the move duration instead.
	/// </summary>
	static readonly float[] stateLen = { 1, 1, 1, 1, 0.6f, 1, 1 };
	protected Collider attackBox;
	protected Vector3 barPosOffset;
	protected Vector3 BodyCenter { get; set; }
	protected Vector3 BodySize { get; set; }
	protected Vector3 WeakPtCenter { get; set; }
	protected Vector3 WeakPtSize { get; set; }
	/// <summary>
	/// The StageAction's data, where index 0 is the starting hp.
	/// </summary>
	protected int[] data;
	protected float fallSpd;
	protected float fallStartY;
	protected bool flagColorChange;
	protected bool flagWeak;
	/// <summary>
	/// Raises the floor where a fall stops: at 0 the fall ends at y = -4.5.
	/// </summary>
	protected float highOffset;
	/// <summary>
	/// The logical position, which Update copies to the transform every frame.
	/// </summary>
	protected Vector3 nPos;
	protected Vector3 PivotPos;
	/// <summary>
	/// x is the elapsed move time; y is the move duration set by Spawn.
	/// </summary>
	protected Vector2 timeMove;
	protected Parabora track;
	CharaState state;
	float stTime;
	int hp;
	SpriteRenderer sr;
	Color colFrom, colTo, baseCol;
	Vector2 colTime;

	/// <summary>
	/// Built from nPos, so it matches the transform once Update has written nPos for the frame.
	/// </summary>
	public Bounds Body { get { return new Bounds(nPos + BodyCenter, BodySize); } }

	/// <summary>
	/// Needs a BoxCollider and a SpriteRenderer on the same object. The attack box starts disabled.
	/// </summary>
	public virtual void InitMe()
	{
		attackBox = GetComponent<BoxCollider>();
		attackBox.enabled = false;
		sr = GetComponent<SpriteRenderer>();
		BodySize = new Vector3(1.5f, 2, 2);
	}

	/// <summary>
	/// Needs Data to have at least one entry, since data[0] becomes hp. The track runs from Start
	/// to End over Duration.
	/// </summary>
	public virtual void Spawn(DataTransfer.StageAction ac)
	{
		data = ac.Data;
		hp = data[0];
		nPos = ac.Start;
		track = new Parabora(ac.Start, ac.End);
		timeMove = new Vector2(0, ac.Duration);
		transform.localPosition = nPos;
	}

	public void Hurt(int dmg)
	{
		// Ignored once dying, so further hits neither lower hp nor restart the die state.
		if (state == CharaState.stDie) return;
		hp -= dmg;
		// Any result at or below zero switches to dying; for example, 5 hp taking 7 damage.
		if (hp <= 0) ChangeState(CharaState.stDie);
	}

	protected void ChangeState(CharaState st)
	{
		// Resets stTime, so the new state's rate starts at 0.
		state = st;
		stTime = 0;
	}

	// A tint with no time sets the base colour; the flag tells the sprite is tinted away from it.
	protected void ChangeColor(Color c, float time)
	{
		if (time <= 0) baseCol = c;
		flagColorChange = !c.Equals(baseCol);
		// The fade starts from the sprite's current colour. With a zero time the colour is set at
		// once, and Update skips the fade because 0 < 0 is false.
		colFrom = sr.color;
		colTo = c;
		colTime = new Vector2(0, time);
		if (time <= 0) sr.color = c;
	}

	protected void EnableAttack() { attackBox.enabled = true; }
	protected void DisableAttack() { attackBox.enabled = false; }

	protected virtual void StandProcess(ref float rate) { }
	protected virtual void GetInProcess(ref float rate) { }
	protected virtual void Attack1Process(ref float rate) { }
	protected virtual void FallProcess(ref float rate) { }
	protected virtual void LandingProcess(ref float rate) { }
	protected virtual void DieProcess(ref float rate) { }

	void Update()
	{
		// With GlobleSpd at zero or below, nothing advances and the transform is not written.
		if (GD.GlobleSpd <= 0) return;
		float dt = Time.deltaTime * GD.GlobleSpd;
		// Both clocks run on game-scaled time; at GlobleSpd 0.5, a 1 s state takes 2 real seconds.
		timeMove.x += dt;
		stTime += dt;
		if (colTime.x < colTime.y)
		{
			colTime.x += dt;
			sr.color = Color.Lerp(colFrom, colTo, colTime.x / colTime.y);
		}
		// The rate is progress through the current state and is not clamped. Get-in divides by the
		// move duration and every other state by stateLen. So 0.3 s into landing gives 0.5, and
		// the rate goes past 1 if the state is not changed.
		float rate = stTime / (state == CharaState.stGetIn ? timeMove.y : stateLen[(int)state]);
		switch (state)
		{
		case CharaState.stStand: StandProcess(ref rate); break;
		case CharaState.stGetIn: GetInProcess(ref rate); break;
		case CharaState.stAttack1: Attack1Process(ref rate); break;
		case CharaState.stFall:
			// Falls at fallSpd per game second and stops at the floor, -4.5 + highOffset.
			nPos.y = Mathf.Max(nPos.y - fallSpd * dt, -4.5f + highOffset);
			FallProcess(ref rate);
			break;
		case CharaState.stLanding: LandingProcess(ref rate); break;
		case CharaState.stLeave:
			// The position comes from the track at the move clock, which has been running since
			// Spawn. Once the clock reaches the duration, the enemy is removed.
			nPos = track.Evaluate(timeMove.x, timeMove.y);
			if (timeMove.x >= timeMove.y) RemoveMe();
			break;
		case CharaState.stDie:
			// The die hook runs once, and the enemy is removed in the same frame.
			DieProcess(ref rate);
			RemoveMe();
			break;
		}
		transform.localPosition = nPos;
	}

	/// <summary>
	/// The enemy leaves StageMgr.Me.Enemies before the destroy, which Unity carries out at the end
	/// of the frame.
	/// </summary>
	void RemoveMe()
	{
		StageMgr.Me.Enemies.Remove(this);
		Destroy(gameObject);
	}
}
