// Stand-in for DOTween's tween types (DG.Tweening.Tween, Tweener, Sequence): a tween interpolates its
// property from the value at its start (read after its delay) to the end value over its duration with
// its ease; a Sequence drives its nested tweens on one timeline.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, elapsed, sequencedPosition;
		internal Ease ease = Ease.OutQuad;
		internal bool unscaled, killed;
		internal TweenCallback onComplete, onUpdate;

		// Every tween autoplays: it is running from the moment it is made.
		internal Tween(object target, float duration)
		{
			this.target = target;
			this.duration = Math.Max(0f, duration);
			TweenManager.Add(this);
		}

		internal bool TargetGone => target is UnityEngine.Object o && o == null;

		// Moves to this time of its own timeline (0..duration, after its delay).
		internal abstract void Goto(float time);

		internal float Eased(float time)
		{
			return duration <= 0f ? 1f : TweenManager.Evaluate(ease, Math.Clamp(time / duration, 0f, 1f));
		}

		internal void Step(float dt)
		{
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f)
					return;
				dt = -delay;
				delay = 0f;
			}
			elapsed = Math.Min(elapsed + dt, duration);
			Goto(elapsed);
			Fire(onUpdate);
			if (elapsed >= duration)
			{
				killed = true;
				Fire(onComplete);
			}
		}

		internal void Complete()
		{
			killed = true;
			elapsed = duration;
			Goto(duration);
			Fire(onComplete);
		}

		// Like DOTween's safe mode: an error in a callback is logged and the other tweens go on.
		internal static void Fire(TweenCallback callback)
		{
			if (callback == null)
				return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogWarning("DOTween: a tween callback threw " + e);
			}
		}
	}

	public class Tweener : Tween
	{
		readonly Func<Action<float>> setup;
		Action<float> apply;

		// setup reads the start value when the tween starts and returns the setter of eased progress 0..1.
		internal Tweener(object target, float duration, Func<Action<float>> setup) : base(target, duration)
		{
			this.setup = setup;
		}

		internal override void Goto(float time)
		{
			if (TargetGone)
				return;
			if (apply == null)
				apply = setup();
			apply(Eased(time));
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<Tween> nested = new List<Tween>();

		internal Sequence() : base(null, 0f)
		{
			ease = Ease.Linear;
		}

		// The tween leaves the running list and plays on this sequence's timeline; its delay becomes a gap.
		internal void Insert(float atPosition, Tween t)
		{
			TweenManager.Remove(t);
			t.sequencedPosition = atPosition + t.delay;
			t.delay = 0f;
			nested.Add(t);
			duration = Math.Max(duration, t.sequencedPosition + t.duration);
		}

		internal void Prepend(float interval)
		{
			foreach (Tween t in nested)
				t.sequencedPosition += interval;
			duration += interval;
		}

		internal override void Goto(float time)
		{
			float position = duration * Eased(time);
			foreach (Tween t in nested.ToArray())
			{
				if (t.killed || position < t.sequencedPosition)
					continue;
				t.elapsed = Math.Min(position - t.sequencedPosition, t.duration);
				t.Goto(t.elapsed);
				Fire(t.onUpdate);
				if (t.elapsed >= t.duration)
				{
					t.killed = true;
					Fire(t.onComplete);
				}
			}
		}
	}
}
