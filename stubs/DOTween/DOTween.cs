// Stand-in for DOTween (DG.Tweening, Demigiant's tweening library): the static DOTween entry points,
// the delegates and enums the game names, and the manager that the engine ticks once a frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InOutSine }

	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public enum PathMode { Full3D }

	public enum PathType { Linear, CatmullRom }

	public enum RotateMode { Fast }

	public static class DOTween
	{
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			TweenManager.EnsureHooked();
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return TweenManager.Float(null, duration, () => getter(), x => setter(x), endValue);
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return TweenManager.Colour(null, duration, () => getter(), x => setter(x), endValue);
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		// Kills the running (not nested) tweens whose target is this very object; complete jumps them to
		// their end first and fires OnComplete. Returns how many were killed.
		public static int Kill(object targetOrId, bool complete = false)
		{
			return TweenManager.Kill(targetOrId, complete);
		}
	}

	// Keeps the running tweens and steps them from the engine's Frame event.
	internal static class TweenManager
	{
		static readonly List<Tween> active = new List<Tween>();

		static TweenManager()
		{
			Engine.Frame += Tick;
		}

		internal static void EnsureHooked() { }

		// For the engine's fresh start (Engine.Reset): drops every running tween.
		internal static void Clear() { active.Clear(); }

		internal static void Add(Tween t) { active.Add(t); }

		internal static void Remove(Tween t) { active.Remove(t); }

		// Tweens made during this tick are not in the snapshot, so they start next tick.
		static void Tick()
		{
			foreach (Tween t in active.ToArray())
			{
				if (t.killed)
					continue;
				if (t.TargetGone)
				{
					t.killed = true;
					continue;
				}
				t.Step(t.unscaled ? Engine.UnscaledDelta : Time.deltaTime);
			}
			active.RemoveAll(t => t.killed);
		}

		internal static int Kill(object target, bool complete)
		{
			int count = 0;
			if (target == null)
				return 0;
			foreach (Tween t in active.ToArray())
			{
				if (t.killed || !ReferenceEquals(t.target, target))
					continue;
				count++;
				if (complete)
					t.Complete();
				else
					t.killed = true;
			}
			active.RemoveAll(t => t.killed);
			return count;
		}

		internal static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end)
		{
			return new Tweener(target, duration, () =>
			{
				float start = get();
				return e => set(start + (end - start) * e);
			});
		}

		internal static Tweener Colour(object target, float duration, Func<Color> get, Action<Color> set, Color end)
		{
			return new Tweener(target, duration, () =>
			{
				Color start = get();
				return e => set(Color.Lerp(start, end, e));
			});
		}

		// Tweens the alpha only, keeping the colour's current r, g, b each frame.
		internal static Tweener Fade(object target, float duration, Func<Color> get, Action<Color> set, float end)
		{
			return Float(target, duration, () => get().a, a =>
			{
				Color c = get();
				set(new Color(c.r, c.g, c.b, a));
			}, end);
		}

		internal static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = get();
				return e => set(Vector3.Lerp(start, end, e));
			});
		}

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InQuad: return t * t;
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
				default: return -t * (t - 2f);
			}
		}
	}
}
