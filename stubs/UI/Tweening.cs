// Stand-in for the DOTween tweening library (see stubs/README.md): tweens and sequences driven by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Unlike DOTween, no Kill, Pause, OnComplete, SetEase, SetLoops or SetDelay exist here; a
	/// tween ends only at its duration or when its target is destroyed.
	/// </summary>
	public class Tween
	{
		internal float duration, elapsed;
		internal bool inSequence, complete, killed;

		internal virtual void Goto(float t) { }

		internal void Run(float t)
		{
			if (complete || killed) return;
			Goto(Math.Min(t, duration));
			if (t >= duration) complete = true;
		}
	}

	public class Tweener : Tween
	{
		readonly UnityEngine.Object target;
		readonly Action onStart;
		readonly Action<float> apply;
		bool started;

		internal Tweener(float duration, UnityEngine.Object target, Action onStart, Action<float> apply)
		{
			this.duration = Math.Max(0f, duration);
			this.target = target;
			this.onStart = onStart;
			this.apply = apply;
		}

		// A tween whose target was destroyed is killed. Default ease: out-quad.
		internal override void Goto(float t)
		{
			if (!ReferenceEquals(target, null) && target == null) { killed = true; return; }
			if (!started) { started = true; if (onStart != null) onStart(); }
			float x = duration <= 0f ? 1f : t / duration;
			apply(1f - (1f - x) * (1f - x));
		}
	}

	/// <summary>
	/// Unlike DOTween's Sequence, there is no Join, Prepend, AppendInterval or AppendCallback; only
	/// Append and Insert place tweens.
	/// </summary>
	public class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

		public Sequence Append(Tween t) { return Insert(duration, t); }

		public Sequence Insert(float atPosition, Tween t)
		{
			t.inSequence = true;
			items.Add(new KeyValuePair<float, Tween>(atPosition, t));
			duration = Math.Max(duration, atPosition + t.duration);
			return this;
		}

		internal override void Goto(float t)
		{
			foreach (KeyValuePair<float, Tween> it in items)
				if (t >= it.Key) it.Value.Run(t - it.Key);
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> running = new List<Tween>();
		static bool hooked;

		internal static T Add<T>(T t) where T : Tween
		{
			if (!hooked) { hooked = true; Engine.Frame += Update; }
			running.Add(t);
			return t;
		}

		// Each frame every free tween (not owned by a sequence) advances by Time.deltaTime.
		static void Update()
		{
			foreach (Tween t in running.ToArray())
			{
				if (!t.inSequence)
				{
					t.elapsed += Time.deltaTime;
					t.Run(t.elapsed);
				}
				if (t.inSequence || t.complete || t.killed) running.Remove(t);
			}
		}

		public static Sequence Sequence() { return Add(new Sequence()); }

		public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
		{
			return Add(new Tweener(duration, null, null, p => setter(startValue + (endValue - startValue) * p)));
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return DOTween.Add(new Tweener(duration, target, () => from = target.localPosition, p => target.localPosition = Vector3.LerpUnclamped(from, endValue, p)));
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return DOTween.Add(new Tweener(duration, target, () => from = target.localScale, p => target.localScale = Vector3.LerpUnclamped(from, endValue, p)));
		}
	}
}
