// Stand-in for DOTween (DG.Tweening), written from the game's calls: a Sequence plays the tweens
// appended to it one after the other.
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		readonly List<Tween> m_tweens = new List<Tween>();
		int m_current;

		internal Sequence() : base(null) { }

		/// <summary>Adds a tween to the end; from now on the sequence plays it, and it starts (reading its start value) when its turn comes.</summary>
		public Sequence Append(Tween t)
		{
			if (t == null || t.sequenced) return this;
			t.sequenced = true;
			m_tweens.Add(t);
			return this;
		}

		internal override void Startup() { }

		internal override float Run(float dt)
		{
			for (; m_current < m_tweens.Count; m_current++)
			{
				Tween t = m_tweens[m_current];
				float left = t.Advance(dt);
				if (t.targetLost) { targetLost = true; return -1f; }
				if (left < 0f) return -1f;
				dt = left;
			}
			return dt;
		}

		internal override bool JumpToEnd()
		{
			for (; m_current < m_tweens.Count; m_current++)
			{
				Tween t = m_tweens[m_current];
				t.GotoEnd();
				if (t.targetLost) { targetLost = true; return false; }
				if (t.active) return false;   // an endless tween inside never ends
			}
			return true;
		}
	}
}
