// Stand-in for the small Unity engine values and statics src uses: Rect, Resolution, LayerMask,
// RuntimePlatform, AnimationCurve (with Keyframe), Shader.PropertyToID and the inspector
// attributes Header, Range, RequireComponent and SerializeField.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	// Unity's built-in layers, plus the project's own layers, which get the user slots from 8 on
	// in the order they are first named (the project's layer list isn't part of the scripts).
	public struct LayerMask
	{
		static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		static int _nextUserLayer = 8;

		public static int NameToLayer(string layerName)
		{
			lock (_layers)
			{
				int layer;
				if (_layers.TryGetValue(layerName, out layer))
				{
					return layer;
				}
				if (string.IsNullOrEmpty(layerName) || _nextUserLayer > 31)
				{
					return -1;
				}
				_layers[layerName] = _nextUserLayer;
				return _nextUserLayer++;
			}
		}
	}

	// Values as in Unity. The stand-in's Application.platform reports WindowsPlayer.
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		PS4 = 25
	}

	public struct Keyframe
	{
		public Keyframe(float time, float value) : this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	// Evaluate follows Unity: cubic Hermite between neighbouring keys using their tangents (a
	// Keyframe(time, value) has flat tangents), clamped to the first and last key outside them.
	public class AnimationCurve
	{
		readonly Keyframe[] _keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			_keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate(float time)
		{
			if (_keys.Length == 0)
			{
				return 0f;
			}
			if (time <= _keys[0].time)
			{
				return _keys[0].value;
			}
			Keyframe last = _keys[_keys.Length - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int i = 1;
			while (_keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = _keys[i - 1];
			Keyframe k1 = _keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
			{
				return k1.value;
			}
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}

	// Each property name gets its own id, the same for every later call with that name.
	public static class Shader
	{
		static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

		public static int PropertyToID(string name)
		{
			lock (_ids)
			{
				int id;
				if (!_ids.TryGetValue(name, out id))
				{
					id = _ids.Count + 1;
					_ids[name] = id;
				}
				return id;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}
}
