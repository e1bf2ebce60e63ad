// Stand-in for DOTween (namespace DG.Tweening): the tweens the game calls, advanced on the
// stand-in engine's frames with its scaled time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);
	public enum Ease { InOutSine }
	public enum PathType { CatmullRom }
	public enum PathMode { Full3D }

	public class Tween
	{
		internal object target;
		internal float duration, elapsed;
		internal int loops = 1;
		internal bool sine;
		internal Action<float> apply;

		public Tween SetEase(Ease ease) { sine = ease == Ease.InOutSine; return this; }
		public Tween SetLoops(int loops) { this.loops = loops; return this; }

		/// <summary>Moves on by dt; true once the tween is complete.</summary>
		internal virtual bool Advance(float dt)
		{
			elapsed += dt;
			while (elapsed >= duration && (loops < 0 || loops > 1) && duration > 0)
			{
				elapsed -= duration;
				if (loops > 0) loops--;
			}
			float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
			apply(sine ? (float)(1 - Math.Cos(Math.PI * t)) / 2 : t);
			return t >= 1f && loops >= 0;
		}
	}

	public class Sequence : Tween
	{
		readonly List<object> steps = new List<object>();
		public Sequence Append(Tween tween) { DOTween.active.Remove(tween); steps.Add(tween); return this; }
		public Sequence AppendCallback(TweenCallback callback) { steps.Add(callback); return this; }

		internal override bool Advance(float dt)
		{
			for (; steps.Count > 0; dt = 0, steps.RemoveAt(0))
			{
				if (steps[0] is TweenCallback callback) callback();
				else if (!((Tween)steps[0]).Advance(dt)) return false;
			}
			return true;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> active = new List<Tween>();

		internal static T Add<T>(T tween) where T : Tween { active.Add(tween); return tween; }
		public static Sequence Sequence() { return Add(new Sequence()); }

		internal static void Step(float dt)
		{
			foreach (Tween t in active.ToList())
				if (active.Contains(t) && t.Advance(dt)) active.Remove(t);
		}
	}

	public static class DOVirtual
	{
		public static Tween Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			return DOTween.Add(new Tween { duration = duration, apply = t => onVirtualUpdate(from + (to - from) * t) });
		}
	}

	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target)
		{
			return DOTween.active.RemoveAll(t => ReferenceEquals(t.target, target));
		}

		/// <summary>Moves through the points in order over the duration, along straight segments.</summary>
		public static Tween DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
		{
			// pathType, pathMode and resolution are ignored in this stub. DOTween's CatmullRom
			// path curves through the points, while this one does not.
			Vector3[] points = new[] { target.position }.Concat(path).ToArray();
			float[] lengths = points.Skip(1).Select((p, i) => Vector3.Distance(points[i], p)).ToArray();
			float total = lengths.Sum();
			return DOTween.Add(new Tween
			{
				target = target, duration = duration,
				apply = t =>
				{
					float left = t * total;
					int i = 0;
					for (; i < lengths.Length - 1 && left > lengths[i]; i++) left -= lengths[i];
					target.position = lengths.Length == 0 ? points[0] : points[i] + (points[i + 1] - points[i]) * (lengths[i] > 0 ? Mathf.Clamp01(left / lengths[i]) : 1f);
				}
			});
		}

		public static Tween DOColor(this Graphic target, Color endValue, float duration)
		{
			Color start = target.color;
			return DOTween.Add(new Tween { target = target, duration = duration, apply = t => target.color = Color.Lerp(start, endValue, t) });
		}
	}
}
