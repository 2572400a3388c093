// Stand-in for DOTween's extension classes (DG.Tweening.ShortcutExtensions, ShortcutExtensionsTMPText,
// TweenExtensions, TweenSettingsExtensions): the shortcuts make tweens on engine components, the
// settings chain on any tween type and return it.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Insert(s.duration, t);
			return s;
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			s.Insert(atPosition, t);
			return s;
		}

		public static Sequence PrependInterval(this Sequence s, float interval)
		{
			s.Prepend(interval);
			return s;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		// True: runs on unscaled time, unaffected by Time.timeScale.
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.unscaled = isIndependentUpdate;
			return t;
		}

		// The object that DOTween.Kill and DOKill find the tween by.
		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}
	}

	public static class TweenExtensions
	{
		// Tweens autoplay, so playing one changes nothing.
		public static T Play<T>(this T t) where T : Tween
		{
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			endValue = Math.Clamp(endValue, 0f, 1f);
			return TweenManager.Float(target, duration, () => target.volume, x => target.volume = x, endValue);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return TweenManager.Float(target, duration, () => target.alpha, x => target.alpha = x, endValue);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return TweenManager.Fade(target, duration, () => target.color, c => target.color = c, endValue);
		}

		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return TweenManager.Fade(target, duration, () => target.color, c => target.color = c, endValue);
		}

		public static Tweener DOFade(this Text target, float endValue, float duration)
		{
			return TweenManager.Fade(target, duration, () => target.color, c => target.color = c, endValue);
		}

		public static Tweener DOColor(this Image target, Color endValue, float duration)
		{
			return TweenManager.Colour(target, duration, () => target.color, c => target.color = c, endValue);
		}

		public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
		{
			return TweenManager.Colour(target, duration, () => target.GetColor(property), c => target.SetColor(property, c), endValue);
		}

		public static Tweener DOIntensity(this Light target, float endValue, float duration)
		{
			return TweenManager.Float(target, duration, () => target.intensity, x => target.intensity = x, endValue);
		}

		public static Tweener DOShadowStrength(this Light target, float endValue, float duration)
		{
			return TweenManager.Float(target, duration, () => target.shadowStrength, x => target.shadowStrength = x, endValue);
		}

		public static Tweener DOSetFloat(this AudioMixer target, string floatName, float endValue, float duration)
		{
			return TweenManager.Float(target, duration, () =>
			{
				float value;
				return target.GetFloat(floatName, out value) ? value : 0f;
			}, x => target.SetFloat(floatName, x), endValue);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return TweenManager.Vector(target, duration, () => target.localPosition, v => target.localPosition = snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v, endValue);
		}

		// The axis shortcuts tween one coordinate, keeping the others as they are each frame.
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return TweenManager.Float(target, duration, () => target.localPosition.x, x =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(snapping ? MathF.Round(x) : x, p.y, p.z);
			}, endValue);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return TweenManager.Float(target, duration, () => target.localPosition.y, y =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(p.x, snapping ? MathF.Round(y) : y, p.z);
			}, endValue);
		}

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return TweenManager.Float(target, duration, () => target.localPosition.z, z =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(p.x, p.y, snapping ? MathF.Round(z) : z);
			}, endValue);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return TweenManager.Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return new Tweener(target, duration, () =>
			{
				Vector2 s = target.sizeDelta;
				return e =>
				{
					float x = s.x + (endValue.x - s.x) * e, y = s.y + (endValue.y - s.y) * e;
					target.sizeDelta = snapping ? new Vector2(MathF.Round(x), MathF.Round(y)) : new Vector2(x, y);
				};
			});
		}

		// Fast mode: each Euler angle turns the short way (at most 180 degrees) to the end.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 s = target.localEulerAngles;
				Vector3 change = new Vector3(Wrap(endValue.x - s.x), Wrap(endValue.y - s.y), Wrap(endValue.z - s.z));
				return e => target.localRotation = Quaternion.Euler(s + change * e);
			});
		}

		public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Quaternion s = target.localRotation;
				return e => target.localRotation = Quaternion.Slerp(s, endValue, e);
			});
		}

		/// <summary>
		/// gizmoColor is ignored here; in DOTween it only colours the path drawn in the editor.
		/// </summary>
		public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			return new Tweener(target, duration, () =>
			{
				var points = new List<Vector3> { target.localPosition };
				points.AddRange(path);
				Polyline line = Polyline.Through(points, pathType == PathType.CatmullRom ? Math.Max(1, resolution) : 1);
				return e => target.localPosition = line.At(e);
			});
		}

		// Shakes the local Euler angles through random offsets that shrink (fadeOut) and end back at the start.
		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 s = target.localEulerAngles;
				int count = Math.Max(2, (int)(vibrato * duration));
				var offsets = new List<Vector3> { Vector3.zero };
				var weights = new List<float> { 0f };
				float angle = UnityEngine.Random.Range(0f, 360f) * MathF.PI / 180f;
				for (int i = 0; i < count; i++)
				{
					if (i > 0)
						angle += MathF.PI + UnityEngine.Random.Range(-randomness, randomness) * MathF.PI / 180f;
					float decay = fadeOut ? 1f - i / (float)count : 1f;
					offsets.Add(i == count - 1 ? Vector3.zero : new Vector3(strength.x * MathF.Cos(angle), strength.y * MathF.Sin(angle), strength.z * MathF.Cos(angle)) * decay);
					weights.Add(weights[i] + (fadeOut ? i + 1 : 1));
				}
				return e =>
				{
					float w = e * weights[count];
					int k = 1;
					while (k < count && weights[k] < w)
						k++;
					float f = Math.Clamp((w - weights[k - 1]) / (weights[k] - weights[k - 1]), 0f, 1f);
					target.localRotation = Quaternion.Euler(s + Vector3.Lerp(offsets[k - 1], offsets[k], f));
				};
			});
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		public static int DOKill(this AudioMixer target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		static float Wrap(float degrees)
		{
			degrees %= 360f;
			if (degrees > 180f)
				degrees -= 360f;
			else if (degrees < -180f)
				degrees += 360f;
			return degrees;
		}
	}

	public static class ShortcutExtensionsTMPText
	{
		public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
		{
			return TweenManager.Colour(target, duration, () => target.color, c => target.color = c, endValue);
		}

		public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
		{
			return TweenManager.Fade(target, duration, () => target.color, c => target.color = c, endValue);
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	// A path sampled into a polyline (Catmull-Rom through the points, or straight between them) and
	// walked at constant speed.
	internal sealed class Polyline
	{
		readonly List<Vector3> points = new List<Vector3>();
		readonly List<float> lengths = new List<float>();

		internal static Polyline Through(List<Vector3> p, int steps)
		{
			var line = new Polyline();
			line.Add(p[0]);
			for (int i = 0; i + 1 < p.Count; i++)
			{
				Vector3 before = i > 0 ? p[i - 1] : p[0] + (p[0] - p[1]);
				Vector3 after = i + 2 < p.Count ? p[i + 2] : p[i + 1] + (p[i + 1] - p[i]);
				for (int s = 1; s <= steps; s++)
					line.Add(steps == 1 ? p[i + 1] : CatmullRom(before, p[i], p[i + 1], after, s / (float)steps));
			}
			return line;
		}

		void Add(Vector3 v)
		{
			lengths.Add(points.Count == 0 ? 0f : lengths[lengths.Count - 1] + MathF.Sqrt((v - points[points.Count - 1]).sqrMagnitude));
			points.Add(v);
		}

		internal Vector3 At(float t)
		{
			float total = lengths[lengths.Count - 1];
			if (total <= 0f || t >= 1f)
				return points[points.Count - 1];
			float d = Math.Max(0f, t) * total;
			int i = 1;
			while (i < points.Count - 1 && lengths[i] < d)
				i++;
			float span = lengths[i] - lengths[i - 1];
			return Vector3.Lerp(points[i - 1], points[i], span <= 0f ? 1f : (d - lengths[i - 1]) / span);
		}

		static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			return p1 + (p2 - p0) * (0.5f * t) + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (0.5f * t * t) + (p1 * 3f - p0 - p2 * 3f + p3) * (0.5f * t * t * t);
		}
	}
}
