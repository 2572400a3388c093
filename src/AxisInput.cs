using UnityEngine;

/// <summary>
/// The stick's state, read from the arrow keys: an arrow pressed this frame pushes the stick fully
/// that way for this frame, and with no arrow pressed the stick is at rest. A press is therefore
/// one push followed by a return to rest, so the menus' "wait for rest" latch allows one step per
/// press.
/// </summary>
public static class AxisInput
{
	private const float DEAD_ZONE = 0.2f;
	private const float FULL_PUSH = 0.9f;

	public static bool Any
	{
		get { return !NoHorizontalInput || !NoVerticallInput; }
	}

	public static bool Up
	{
		get { return Vertical > DEAD_ZONE; }
	}

	public static bool Left
	{
		get { return Horizontal < -DEAD_ZONE; }
	}

	public static bool Right
	{
		get { return Horizontal > DEAD_ZONE; }
	}

	public static bool UpFull
	{
		get { return Vertical >= FULL_PUSH; }
	}

	public static bool DownFull
	{
		get { return Vertical <= -FULL_PUSH; }
	}

	public static bool LeftFull
	{
		get { return Horizontal <= -FULL_PUSH; }
	}

	public static bool RightFull
	{
		get { return Horizontal >= FULL_PUSH; }
	}

	public static bool NoHorizontalInput
	{
		get { return AtRest(Horizontal); }
	}

	public static bool NoVerticallInput
	{
		get { return AtRest(Vertical); }
	}

	/// <summary>
	/// -1 is full left, 1 full right.
	/// </summary>
	private static float Horizontal
	{
		get { return ReadAxis(KeyCode.LeftArrow, KeyCode.RightArrow); }
	}

	/// <summary>
	/// -1 is full down, 1 full up.
	/// </summary>
	private static float Vertical
	{
		get { return ReadAxis(KeyCode.DownArrow, KeyCode.UpArrow); }
	}

	private static float ReadAxis(KeyCode negative, KeyCode positive)
	{
		float value = 0f;
		if (Input.GetKeyDown(negative))
		{
			value -= 1f;
		}
		if (Input.GetKeyDown(positive))
		{
			value += 1f;
		}
		return value;
	}

	private static bool AtRest(float value)
	{
		return value > -DEAD_ZONE && value < DEAD_ZONE;
	}
}
