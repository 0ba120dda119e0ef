// Stand-in for DOTween (DG.Tweening), written from the game's calls: the tween base, a single
// value tween (Tweener), the eases, loop types and the completion callback the game uses.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>The eases the game names; a tween without SetEase uses OutQuad, as DOTween does.</summary>
	public enum Ease { Linear, InBack, OutBack, InCubic, OutCubic, OutCirc, OutQuad }

	public enum LoopType { Restart, Yoyo }

	/// <summary>Fast takes the shortest way to each angle; FastBeyond360 turns the whole difference.</summary>
	public enum RotateMode { Fast, FastBeyond360 }

	/// <summary>
	/// A tween or a sequence. It plays by itself from the moment it is made, advanced each frame by
	/// the hidden [DOTween] object; after its delay it starts (reading its start value), runs, and
	/// once it ends it calls OnComplete and is gone.
	/// </summary>
	public abstract class Tween
	{
		internal UnityEngine.Object target;
		internal float delay;
		internal TweenCallback onComplete;
		internal bool active = true;        // false once killed or finished
		internal bool complete;
		internal bool sequenced;            // owned by a Sequence, not by the [DOTween] object
		internal bool targetLost;           // its target was destroyed: killed without a word
		float m_delayDone;
		bool m_started;

		protected Tween(UnityEngine.Object target)
		{
			this.target = target;
			DOTween.Add(this);
		}

		internal bool TargetDestroyed { get { return !ReferenceEquals(target, null) && target == null; } }

		/// <summary>Moves the tween on by dt seconds; returns the time left over once it has ended, or -1 while it runs.</summary>
		internal float Advance(float dt)
		{
			if (!active) return dt;
			if (!m_started)
			{
				if (m_delayDone + dt < delay) { m_delayDone += dt; return -1f; }
				dt -= delay - m_delayDone;
				m_delayDone = delay;
				if (TargetDestroyed) { targetLost = true; return -1f; }
				m_started = true;
				Startup();
			}
			float left = Run(dt);
			if (targetLost || left < 0f) return -1f;
			Finish();
			return left;
		}

		/// <summary>Jumps to the end, as Kill(true) does; an endless loop is left where it is.</summary>
		internal void GotoEnd()
		{
			if (!active) return;
			if (!m_started)
			{
				if (TargetDestroyed) { targetLost = true; return; }
				m_started = true;
				Startup();
			}
			if (JumpToEnd()) Finish();
		}

		void Finish()
		{
			complete = true;
			active = false;
			Fire(onComplete);
		}

		internal static void Fire(TweenCallback callback)
		{
			if (callback == null) return;
			try { callback(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		/// <summary>Reads the start value (called once, when the delay is over).</summary>
		internal abstract void Startup();
		/// <summary>Plays dt more seconds; returns the time left over once the end is reached, else -1.</summary>
		internal abstract float Run(float dt);
		/// <summary>Sets the end state; false if the tween has no end (infinite loops).</summary>
		internal abstract bool JumpToEnd();
	}

	/// <summary>A tween of one value from its start (read when it starts) to an end value.</summary>
	public class Tweener : Tween
	{
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;             // -1: forever
		internal LoopType loopType = LoopType.Restart;
		readonly float m_duration;
		readonly Action m_startup;
		readonly Action<float> m_apply;     // sets the value at an eased position (0 = start, 1 = end)
		float m_elapsed;

		Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply) : base(target)
		{
			m_duration = duration;
			m_startup = startup;
			m_apply = apply;
		}

		internal static Tweener Create<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			T start = default(T);
			return new Tweener(target, duration, () => start = getter(), p => setter(lerp(start, endValue, p)));
		}

		internal override void Startup() { m_startup(); }

		internal override float Run(float dt)
		{
			m_elapsed += dt;
			if (loops < 0 && m_duration > 0f) m_elapsed %= 2f * m_duration;   // keeps the yoyo direction
			if (loops >= 0 && m_elapsed >= m_duration * loops)
			{
				float left = m_elapsed - m_duration * loops;
				return JumpToEnd() ? left : -1f;
			}
			if (m_duration <= 0f) { Apply(1f); return -1f; }
			int loop = (int)(m_elapsed / m_duration);
			float t = (m_elapsed - loop * m_duration) / m_duration;
			Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t);
			return -1f;
		}

		internal override bool JumpToEnd()
		{
			if (loops < 0) return false;
			// A yoyo with an even number of loops ends where it began.
			Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
			return !targetLost;
		}

		void Apply(float t)
		{
			if (TargetDestroyed) { targetLost = true; return; }
			m_apply(Evaluate(ease, t));
		}

		internal static float Evaluate(Ease ease, float t)
		{
			const float s = 1.70158f;   // the usual back overshoot
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InBack: return t * t * ((s + 1f) * t - s);
				case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
				case Ease.OutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
				default: return -t * (t - 2f);   // OutQuad
			}
		}

		internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
		internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t)); }
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t)); }
	}
}
