// Stand-in for DOTween (DG.Tweening), written from the game's calls: DOTween.Sequence, DOTween.To
// and the hidden "[DOTween]" object whose Update moves every playing tween over frame time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> s_tweens = new List<Tween>();
		static DOTweenComponent s_component;

		public static Sequence Sequence() { return new Sequence(); }

		/// <summary>Tweens a value that lives nowhere but in the setter, from startValue to endValue.</summary>
		public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
		{
			return Tweener.Create(null, () => startValue, setter, endValue, duration, Tweener.Lerp);
		}

		internal static void Add(Tween t)
		{
			if (s_component == null)
			{
				// A new [DOTween] object means the old one (and the world its tweens moved) is gone.
				s_tweens.Clear();
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_component = go.AddComponent<DOTweenComponent>();
			}
			s_tweens.Add(t);
		}

		/// <summary>Kills the playing tweens (not those inside a sequence) whose target is the given object.</summary>
		internal static int Kill(UnityEngine.Object target, bool complete)
		{
			int n = 0;
			foreach (Tween t in s_tweens.ToArray())
			{
				if (!t.active || t.sequenced || !ReferenceEquals(t.target, target)) continue;
				t.Kill(complete);
				n++;
			}
			return n;
		}

		internal static void Update(float dt)
		{
			// Tweens made during this step (in an OnComplete) start moving on the next frame.
			foreach (Tween t in s_tweens.ToArray())
			{
				if (!t.active || t.sequenced) continue;
				t.Advance(dt);
				if (t.targetLost) t.active = false;
			}
			s_tweens.RemoveAll(t => !t.active || t.sequenced);
		}
	}

	/// <summary>The hidden object's behaviour: one step of all tweens per frame, in scaled time.</summary>
	internal class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}
}
