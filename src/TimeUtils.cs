using UnityEngine;

public static class TimeUtils
{
	/// <summary>
	/// Time left of a fade that lasts targetFraction of total, when fraction of that fade is already
	/// done. E.g. total 60, targetFraction 0.5 and fraction 0.25 leave 22.5 seconds.
	/// </summary>
	public static float GetTimeRemaining(float total, float fraction, float targetFraction)
	{
		return total * targetFraction * (1f - Mathf.Clamp(fraction, 0f, 1f));
	}
}
