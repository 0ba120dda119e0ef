// Stand-in for DOTween (DG.Tweening), written from the game's calls: the DO... shortcuts on
// Transform, RectTransform, Image, SpriteRenderer and ScrollRect, and DOKill by target.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>Kills the tweens made on this object (its DO... shortcuts); returns how many.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		#region Transform
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Tweener.Create(target, () => target.localScale, v => target.localScale = v, endValue, duration, Tweener.Lerp);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return Tweener.Create(target, () => target.localScale.x, x =>
			{
				Vector3 s = target.localScale;
				s.x = x;
				target.localScale = s;
			}, endValue, duration, Tweener.Lerp);
		}

		/// <summary>
		/// DOTween's DOLocalMove, DOLocalMoveX and DOLocalMoveY, and its DOAnchorPos and
		/// DOAnchorPosX, take an optional snapping flag that rounds the value to whole units; these
		/// stub versions have no such flag and always set the plain eased value.
		/// </summary>
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return Tweener.Create(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Tweener.Lerp);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return Tweener.Create(target, () => target.localPosition.x, x =>
			{
				Vector3 p = target.localPosition;
				p.x = x;
				target.localPosition = p;
			}, endValue, duration, Tweener.Lerp);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return Tweener.Create(target, () => target.localPosition.y, y =>
			{
				Vector3 p = target.localPosition;
				p.y = y;
				target.localPosition = p;
			}, endValue, duration, Tweener.Lerp);
		}

		/// <summary>Turns the local Euler angles to endValue: Fast by the shortest way per axis, FastBeyond360 by the whole difference (0 to 360 is a full turn).</summary>
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Func<Vector3, Vector3, float, Vector3> lerp = Tweener.Lerp;
			if (mode == RotateMode.Fast)
				lerp = (a, b, t) => Tweener.Lerp(a, new Vector3(a.x + Shortest(a.x, b.x), a.y + Shortest(a.y, b.y), a.z + Shortest(a.z, b.z)), t);
			return Tweener.Create(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, lerp);
		}

		static float Shortest(float from, float to)
		{
			float d = (to - from) % 360f;
			if (d > 180f) d -= 360f;
			if (d < -180f) d += 360f;
			return d;
		}
		#endregion

		#region RectTransform
		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			return Tweener.Create(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Tweener.Lerp);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
		{
			return Tweener.Create(target, () => target.anchoredPosition.x, x =>
			{
				Vector2 p = target.anchoredPosition;
				p.x = x;
				target.anchoredPosition = p;
			}, endValue, duration, Tweener.Lerp);
		}

		/// <summary>With snapping the value is rounded to whole units.</summary>
		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Tweener.Create(target, () => target.anchoredPosition.y, y =>
			{
				Vector2 p = target.anchoredPosition;
				p.y = snapping ? (float)Math.Round(y) : y;
				target.anchoredPosition = p;
			}, endValue, duration, Tweener.Lerp);
		}
		#endregion

		#region Colour fades (alpha only)
		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return Tweener.Create(target, () => target.color.a, a =>
			{
				Color c = target.color;
				c.a = a;
				target.color = c;
			}, endValue, duration, Tweener.Lerp);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Tweener.Create(target, () => target.color.a, a =>
			{
				Color c = target.color;
				c.a = a;
				target.color = c;
			}, endValue, duration, Tweener.Lerp);
		}
		#endregion

		#region ScrollRect
		/// <summary>
		/// DOTween's two ScrollRect shortcuts also take an optional snapping flag; these stub
		/// versions have none and never round the scroll position.
		/// </summary>
		public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration)
		{
			return Tweener.Create(target, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue, duration, Tweener.Lerp);
		}

		public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
		{
			return Tweener.Create(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration, Tweener.Lerp);
		}
		#endregion
	}
}
