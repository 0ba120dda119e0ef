// Stand-in for DOTween (DG.Tweening), written from the game's calls: the chained settings
// (SetEase, SetDelay, SetLoops, OnComplete) and the controls (Play, Kill, WaitForCompletion).
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tweener
		{
			if (t != null) t.ease = ease;
			return t;
		}

		/// <summary>Waits this many seconds before starting (and before reading the start value).</summary>
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null) t.delay = delay;
			return t;
		}

		/// <summary>Plays the tween loops times (-1: forever); Yoyo plays every other loop backwards.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tweener
		{
			if (t == null) return t;
			t.loops = loops < 0 ? -1 : loops;
			t.loopType = loopType;
			return t;
		}

		/// <summary>Called once when the tween ends; never for endless loops or a killed tween.</summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null) t.onComplete = action;
			return t;
		}
	}

	public static class TweenExtensions
	{
		/// <summary>Tweens play as soon as they are made; this only gives the tween back.</summary>
		public static T Play<T>(this T t) where T : Tween { return t; }

		/// <summary>Stops the tween for good; with complete it first jumps to the end and calls OnComplete.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active) return;
			if (complete) t.GotoEnd();
			t.active = false;
		}

		/// <summary>For a coroutine: waits while the tween is playing and not complete.</summary>
		public static CustomYieldInstruction WaitForCompletion(this Tween t)
		{
			return t == null ? null : new WaitForTween(t);
		}

		sealed class WaitForTween : CustomYieldInstruction
		{
			readonly Tween m_tween;
			public WaitForTween(Tween t) { m_tween = t; }
			public override bool keepWaiting { get { return m_tween.active && !m_tween.complete; } }
		}
	}
}
