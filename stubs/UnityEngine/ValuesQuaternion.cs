// Stand-in for UnityEngine.Quaternion (Unity engine): a unit rotation quaternion. Euler and
// eulerAngles use Unity's order (Z, then X, then Y, in degrees; eulerAngles gives 0..360).
// src never multiplies rotations, so there are no operators; Multiply and Slerp are internal
// helpers for the engine stand-in itself (Euler, rotation tweens).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		const float Deg2Rad = (float)(Math.PI / 180.0);
		const float Rad2Deg = (float)(180.0 / Math.PI);

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float length = (float)Math.Sqrt(axis.sqrMagnitude);
			if (length == 0f)
			{
				return identity;
			}
			float half = angle * Deg2Rad * 0.5f;
			float s = (float)Math.Sin(half) / length;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			Quaternion qy = AngleAxis(euler.y, Vector3.up);
			Quaternion qx = AngleAxis(euler.x, Vector3.right);
			Quaternion qz = AngleAxis(euler.z, Vector3.forward);
			return Multiply(Multiply(qy, qx), qz);
		}

		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix entries of this quaternion (R = Ry * Rx * Rz).
				float m12 = 2f * (y * z - w * x);
				float sinX = Mathf.Clamp(-m12, -1f, 1f);
				float ex = (float)Math.Asin(sinX);
				float ey;
				float ez;
				if (Math.Abs(sinX) < 0.99999f)
				{
					ey = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
					ez = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
				}
				else
				{
					// Gimbal lock: Y and Z turn about the same axis; put it all in Y.
					ey = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
					ez = 0f;
				}
				return new Vector3(Wrap360(ex * Rad2Deg), Wrap360(ey * Rad2Deg), Wrap360(ez * Rad2Deg));
			}
		}

		static float Wrap360(float degrees)
		{
			degrees %= 360f;
			if (degrees <= 0f)
			{
				// Also turns -0 into 0.
				degrees += 360f;
			}
			return degrees >= 360f ? 0f : degrees;
		}

		internal static Quaternion Multiply(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		// Spherical interpolation along the shorter arc; t is clamped to 0..1.
		internal static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa;
			float wb;
			if (dot > 0.9995f)
			{
				wa = 1f - t;
				wb = t;
			}
			else
			{
				double theta = Math.Acos(dot);
				double sin = Math.Sin(theta);
				wa = (float)(Math.Sin((1f - t) * theta) / sin);
				wb = (float)(Math.Sin(t * theta) / sin);
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float len = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / len, q.y / len, q.z / len, q.w / len);
		}
	}
}
