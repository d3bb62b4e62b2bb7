/*
 * Shared game values: two text colours, the global speed that other code multiplies frame time by,
 * and timing helpers. The helpers work on Vector2 pairs of elapsed time (x) and total time (y) in
 * seconds.
 */
using UnityEngine;

public static class GD
{
	public static Color RedText = new Color(0.9f, 0.2f, 0.2f);
	public static Color GreenText = new Color(0.215f, 0.88f, 0.575f);
	public static float GlobleSpd = 1;

	/// <summary>
	/// Adds Time.deltaTime without GlobleSpd and changes the caller's vector. Returns whether time
	/// remains.
	/// </summary>
	public static bool TimePass(ref Vector2 time)
	{
		time.x += Time.deltaTime;
		return time.x < time.y;
	}

	/// <summary>
	/// The type argument is not used; the result is now / total, clamped to 0..1.
	/// </summary>
	public static float GetInterRate(float now, float total, int type)
	{
		return Mathf.Clamp01(now / total);
	}

	public static float GetInterRate(Vector2 time, int type)
	{
		return GetInterRate(time.x, time.y, type);
	}

	/// <summary>
	/// From 100 to 200 at the halfway point gives 150; past the end it stays at 200.
	/// </summary>
	public static int ShowNumAni(int from, int to, Vector2 time)
	{
		return from + Mathf.RoundToInt((to - from) * GetInterRate(time, 0));
	}
}
