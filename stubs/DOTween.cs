// Stand-in for DOTween (DG.Tweening), a small working replacement: tweens move transforms,
// anchors and alphas frame by frame on scaled time (or unscaled with SetUpdate(…, true)), with
// delay, ease, loops, From(), callbacks, kill by target and delayed calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad, OutQuart, OutBack }
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum UpdateType { Normal, Late, Fixed, Manual }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public class Tween
	{
		internal object target;
		internal float delay, duration, elapsed;
		internal int loops = 1;
		/// <summary>
		/// Incremental has no case of its own in update, so it repeats like Restart, unlike
		/// DOTween, where each Incremental loop moves on from where the last one ended.
		/// </summary>
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal float overshoot = 1.70158f;
		internal bool isIndependentUpdate, started, active = true, isFrom, isRelative;
		internal Func<Vector3> getter;
		internal Action<Vector3> setter;
		internal Vector3 startValue, endValue;
		internal TweenCallback onStart, onUpdate, onComplete;

		internal bool isTargetGone { get { return target is UnityEngine.Object o && !o; } }

		internal void update(float dt)
		{
			if (delay > 0)
			{
				delay -= dt;
				if (delay > 0) return;
				dt = -delay;
				delay = 0;
			}
			startUp();
			elapsed += dt;
			bool done = loops >= 0 && elapsed >= duration * loops;
			if (duration <= 0) apply(1);
			else
			{
				float t = done ? duration * loops : elapsed;
				int loop = Math.Min((int)(t / duration), done ? loops - 1 : int.MaxValue);
				float local = (t - loop * duration) / duration;
				if (loopType == LoopType.Yoyo && loop % 2 == 1) local = 1 - local;
				apply(local);
			}
			call(onUpdate);
			if (done) { active = false; call(onComplete); }
		}

		internal void complete()
		{
			if (!active || loops < 0) return;
			startUp();
			active = false;
			apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
			call(onComplete);
		}

		/// <summary>At the first update after the delay: reads where the value starts, then OnStart.</summary>
		private void startUp()
		{
			if (started) return;
			started = true;
			if (!isFrom && getter != null) startValue = getter();
			if (isRelative) endValue = startValue + endValue;
			call(onStart);
		}

		private void apply(float t)
		{
			if (setter == null || isTargetGone) return;
			setter(Vector3.Lerp(startValue, endValue, eased(t)));
		}

		private float eased(float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.OutQuart: return 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t);
				case Ease.OutBack: t -= 1; return t * t * ((overshoot + 1) * t + overshoot) + 1;
				default: return 1 - (1 - t) * (1 - t);
			}
		}

		private static void call(TweenCallback cb)
		{
			if (cb != null) UnityEngine.Engine.guard(() => cb());
		}
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		private static List<Tween> _tweens = new List<Tween>();

		internal static Tweener to(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
		{
			Tweener t = new Tweener { target = target, getter = getter, setter = setter, endValue = endValue, duration = duration };
			_tweens.Add(t);
			return t;
		}

		internal static Tween delayed(float delay, TweenCallback callback, bool ignoreTimeScale)
		{
			Tween t = new Tween { delay = delay, onComplete = callback, isIndependentUpdate = ignoreTimeScale };
			_tweens.Add(t);
			return t;
		}

		/// <summary>The active tweens of the target, or null when it has none.</summary>
		public static List<Tween> TweensByTarget(object target)
		{
			List<Tween> found = _tweens.FindAll(t => t.active && Equals(t.target, target));
			return found.Count == 0 ? null : found;
		}

		public static int Kill(object target, bool complete = false)
		{
			List<Tween> found = _tweens.FindAll(t => t.active && Equals(t.target, target));
			foreach (Tween t in found)
			{
				if (complete) t.complete();
				t.active = false;
			}
			return found.Count;
		}

		internal static void update(float scaledDelta, float unscaledDelta)
		{
			foreach (Tween t in _tweens.ToArray())
			{
				if (!t.active) continue;
				if (t.isTargetGone) { t.active = false; continue; }
				t.update(t.isIndependentUpdate ? unscaledDelta : scaledDelta);
			}
			_tweens.RemoveAll(t => !t.active);
		}

		/// <summary>Whether a finite tween or delayed call is left that time can still move.</summary>
		internal static bool hasRunningWork()
		{
			return _tweens.Exists(t => t.active && t.loops >= 0 && !t.isTargetGone && (t.isIndependentUpdate || Time.timeScale > 0));
		}

		internal static void clear() { _tweens.Clear(); }
	}

	public static class DOVirtual
	{
		/// <summary>Calls back after the delay, on scaled time unless ignoreTimeScale is true.</summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = false)
		{
			// The default here is scaled time, unlike DOTween, whose DelayedCall ignores timeScale
			// unless ignoreTimeScale is set to false.
			return DOTween.delayed(delay, callback, ignoreTimeScale);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetEase<T>(this T t, Ease ease, float overshoot, float period) where T : Tween { t.ease = ease; t.overshoot = overshoot; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		/// <summary>
		/// The update type is ignored: every tween advances once per frame after Update, unlike
		/// DOTween, which moves Late, Fixed and Manual tweens at those points.
		/// </summary>
		public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		/// <summary>Swaps the ends: the target jumps to the given value now and tweens back to where it was.</summary>
		public static T From<T>(this T t) where T : Tweener
		{
			t.isFrom = true;
			t.startValue = t.isRelative ? t.getter() + t.endValue : t.endValue;
			t.endValue = t.getter();
			t.isRelative = false;
			t.setter(t.startValue);
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration) { return DOScale(target, new Vector3(endValue, endValue, endValue), duration); }
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { return DOTween.to(target, () => target.localScale, v => target.localScale = v, endValue, duration); }

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			// The end value carries the y and z read now, and all three axes are written each
			// frame, unlike DOTween, whose DOScaleX tweens only the x axis.
			return DOTween.to(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, target.localScale.y, target.localScale.z), duration);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return DOTween.to(target, () => target.localScale, v => target.localScale = v, new Vector3(target.localScale.x, endValue, target.localScale.z), duration);
		}

		/// <summary>
		/// Snapping is ignored, unlike DOTween, which rounds the values to whole numbers when it is
		/// true.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return DOTween.to(target, () => target.position, v => target.position = v, endValue, duration); }

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.to(target, () => target.position, v => target.position = v, new Vector3(endValue, target.position.y, target.position.z), duration);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return DOTween.to(target, () => target.localPosition, v => target.localPosition = v, endValue, duration); }

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.to(target, () => target.localPosition, v => target.localPosition = v, new Vector3(target.localPosition.x, endValue, target.localPosition.z), duration);
		}

		/// <summary>Turns to the Euler angles; with LocalAxisAdd (or WorldAxisAdd) turns by them.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return DOLocalRotate(target, endValue, duration, mode); }

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Tweener t = DOTween.to(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
			// WorldAxisAdd adds the angles to the local Euler angles just as LocalAxisAdd does,
			// unlike DOTween, which turns around the world axes.
			t.isRelative = mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd;
			return t;
		}

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
	}

	public static class ShortcutExtensions46
	{
		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.to(target, () => target.anchoredPosition, v => target.anchoredPosition = v, new Vector3(endValue, target.anchoredPosition.y, 0), duration);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.to(target, () => target.anchoredPosition, v => target.anchoredPosition = v, new Vector3(target.anchoredPosition.x, endValue, 0), duration);
		}

		public static Tweener DOFade(this Image target, float endValue, float duration) { return fade(target, endValue, duration); }
		public static Tweener DOFade(this Text target, float endValue, float duration) { return fade(target, endValue, duration); }

		private static Tweener fade(Graphic g, float endValue, float duration)
		{
			return DOTween.to(g, () => new Vector3(g.color.a, 0, 0), v => { Color c = g.color; c.a = v.x; g.color = c; }, new Vector3(endValue, 0, 0), duration);
		}
	}
}
