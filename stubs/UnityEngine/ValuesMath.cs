// Stand-in for UnityEngine.Mathf and UnityEngine.Random (Unity engine). Lerp clamps t and
// InverseLerp clamps its result to 0..1 as in Unity. Random.Range(int, int) excludes max and
// Random.Range(float, float) includes both ends, as in Unity; InitState seeds the generator so the
// host and tests can make a run repeatable.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
			{
				return min;
			}
			return value > max ? max : value;
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0f, 1f);
		}

		public static float InverseLerp(float a, float b, float value)
		{
			if (a == b)
			{
				return 0f;
			}
			return Clamp((value - a) / (b - a), 0f, 1f);
		}

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}
	}

	public static class Random
	{
		static System.Random _generator = new System.Random();

		public static void InitState(int seed)
		{
			_generator = new System.Random(seed);
		}

		public static float Range(float min, float max)
		{
			// NextDouble is in [0, 1); scaling by a hair over 1 and clamping lets max itself come up.
			double t = Math.Min(1.0, _generator.NextDouble() * (1.0 + 1e-7));
			return (float)(min + (max - min) * t);
		}

		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (max > min)
			{
				return min + _generator.Next(max - min);
			}
			// Reversed bounds: Unity then returns a value in (max, min].
			return min - _generator.Next(min - max);
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
					{
						return v;
					}
				}
			}
		}
	}
}
