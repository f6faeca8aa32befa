// Stand-in for the DOTween plug-in (tweening). Not DOTween's code; written from the game's calls.
// Tweens are advanced by the engine stand-in once per frame through DOTween.Step.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	// Unset (the value an inspector field starts with) means the default ease, OutQuad, as in DOTween.
	public enum Ease { Unset, Linear, InExpo, OutExpo, OutBack }

	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { Fast, LocalAxisAdd }

	public class Tween
	{
		internal object target, id;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease;
		internal bool relative, isFrom, ignoreTimeScale, paused, started, killed;
		internal TweenCallback onComplete;

		internal virtual void Startup() { }     // captures start and end values
		internal virtual void MakeFrom() { }    // From(): jump to the given value, end at the current one
		internal virtual void Apply(float t) { } // t: eased position, 0 = start, 1 = end

		internal bool Matches(object o) { return Equals(id, o) || Equals(target, o); }

		internal void Advance(float dt)
		{
			if (paused) return;
			if (target is UnityEngine.Object o && o == null) { killed = true; return; }
			elapsed += dt;
			if (elapsed < delay) return;
			if (!started) { started = true; if (!isFrom) Startup(); }
			float time = elapsed - delay;
			if (duration <= 0 || (loops >= 0 && time >= duration * loops)) { Finish(); return; }
			int loop = (int)(time / duration);
			float p = time / duration - loop;
			Apply(Evaluate(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p));
		}

		internal void Finish()
		{
			if (!started) { started = true; if (!isFrom) Startup(); }
			Apply(Evaluate(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1));
			killed = true;
			if (onComplete != null) onComplete();
		}

		internal void Kill(bool complete)
		{
			if (complete && loops >= 0) Finish();
			killed = true;
		}

		float Evaluate(float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
				case Ease.OutBack: { const float s = 1.70158f; t -= 1; return t * t * ((s + 1) * t + s) + 1; }
				default: return -t * (t - 2); // OutQuad, DOTween's default ease
			}
		}
	}

	public class Tweener : Tween { }

	// A tween of one value through a getter and a setter.
	sealed class ValueTweener<T> : Tweener
	{
		readonly Func<T> get; readonly Action<T> set; readonly T given;
		readonly Func<T, T, float, T> lerp; readonly Func<T, T, T> add;
		T from, to;

		internal ValueTweener(object target, Func<T> get, Action<T> set, T given, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			this.target = target; this.get = get; this.set = set; this.given = given; this.duration = duration; this.lerp = lerp; this.add = add;
		}
		internal override void Startup() { from = get(); to = relative ? add(from, given) : given; }
		internal override void MakeFrom() { to = get(); from = relative ? add(to, given) : given; set(from); }
		internal override void Apply(float t) { set(lerp(from, to, t)); }
	}

	// Rotation: Fast goes to the given Euler rotation the short way (relative: adds to the Euler angles);
	// LocalAxisAdd turns by the given Euler angles about the local axes.
	sealed class RotateTweener : Tweener
	{
		readonly Func<Quaternion> get; readonly Action<Quaternion> set; readonly Vector3 given; readonly RotateMode mode;
		Quaternion from, to; Vector3 fromEuler;

		internal RotateTweener(object target, Func<Quaternion> get, Action<Quaternion> set, Vector3 given, float duration, RotateMode mode)
		{
			this.target = target; this.get = get; this.set = set; this.given = given; this.duration = duration; this.mode = mode;
		}
		internal override void Startup()
		{
			from = get(); fromEuler = from.eulerAngles;
			to = mode == RotateMode.LocalAxisAdd ? from * Quaternion.Euler(given) : Quaternion.Euler(relative ? fromEuler + given : given);
		}
		internal override void MakeFrom() { to = get(); fromEuler = given; from = Quaternion.Euler(given); set(from); }
		internal override void Apply(float t)
		{
			if (mode == RotateMode.LocalAxisAdd) set(from * Quaternion.Euler(given * t));
			else if (relative) set(Quaternion.Euler(fromEuler + given * t));
			else set(Quaternion.SlerpUnclamped(from, to, t));
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		// Not DOTween's API: the engine stand-in calls this once per frame. Tweens created during a
		// Step are first advanced on the next Step.
		public static void Step(float deltaTime, float unscaledDeltaTime)
		{
			foreach (Tween t in tweens.ToArray())
				if (!t.killed) t.Advance(t.ignoreTimeScale ? unscaledDeltaTime : deltaTime);
			tweens.RemoveAll(t => t.killed);
		}

		// Not DOTween's API: the engine stand-in calls this on reset; drops every tween.
		public static void Clear()
		{
			foreach (Tween t in tweens) t.killed = true;
			tweens.Clear();
		}

		internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

		static int Each(object targetOrId, Action<Tween> action)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
				if (!t.killed && t.Matches(targetOrId)) { action(t); n++; }
			return n;
		}

		public static int Kill(object targetOrId, bool complete = false) { return Each(targetOrId, t => t.Kill(complete)); }
		public static int Pause(object targetOrId) { return Each(targetOrId, t => t.paused = true); }
		public static int Play(object targetOrId) { return Each(targetOrId, t => t.paused = false); }
		public static bool IsTweening(object targetOrId) { return tweens.Exists(t => !t.killed && t.Matches(targetOrId)); }

		internal static Tweener To(object target, Func<float> get, Action<float> set, float end, float duration)
		{
			return Add(new ValueTweener<float>(target, get, set, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b));
		}

		internal static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, Func<Vector3, Vector3, float, Vector3> lerp = null)
		{
			return Add(new ValueTweener<Vector3>(target, get, set, end, duration, lerp ?? ((a, b, t) => a + (b - a) * t), (a, b) => a + b));
		}

		internal static Tweener To(object target, Func<Color> get, Action<Color> set, Color end, float duration)
		{
			return Add(new ValueTweener<Color>(target, get, set, end, duration,
				(a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
				(a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a)));
		}

		internal static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }
	}

	// Settings, chained after a shortcut.
	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.ignoreTimeScale = isIndependentUpdate; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T From<T>(this T t) where T : Tweener { t.isFrom = true; t.MakeFrom(); return t; }
	}

	// The shortcuts the game (and its IPTweener and MegicMaterial) call.
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(tr, () => tr.position, v => tr.position = v, endValue, duration, Lerp3(snapping));
		}

		public static Tweener DOLocalMove(this Transform tr, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(tr, () => tr.localPosition, v => tr.localPosition = v, endValue, duration, Lerp3(snapping));
		}

		public static Tweener DOLocalMoveX(this Transform tr, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(tr, () => tr.localPosition.x, x => { Vector3 p = tr.localPosition; p.x = DOTween.Snap(x, snapping); tr.localPosition = p; }, endValue, duration);
		}

		public static Tweener DOLocalMoveY(this Transform tr, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(tr, () => tr.localPosition.y, y => { Vector3 p = tr.localPosition; p.y = DOTween.Snap(y, snapping); tr.localPosition = p; }, endValue, duration);
		}

		public static Tweener DOScale(this Transform tr, Vector3 endValue, float duration)
		{
			return DOTween.To(tr, () => tr.localScale, v => tr.localScale = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform tr, float endValue, float duration)
		{
			return tr.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DORotate(this Transform tr, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.Add(new RotateTweener(tr, () => tr.rotation, q => tr.rotation = q, endValue, duration, mode));
		}

		public static Tweener DOLocalRotate(this Transform tr, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.Add(new RotateTweener(tr, () => tr.localRotation, q => tr.localRotation = q, endValue, duration, mode));
		}

		// Straight to endValue, plus numJumps arcs of height jumpPower.
		public static Tweener DOLocalJump(this Transform tr, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			// Snapping is ignored in this stub, unlike DOTween, which rounds the position to
			// integers. Here the height is a rectified sine added to the straight path, so each of
			// the numJumps arcs peaks at jumpPower and the move ends exactly at endValue, since
			// sin(pi * numJumps) is 0 at t = 1.
			return DOTween.To(tr, () => tr.localPosition, v => tr.localPosition = v, endValue, duration,
				(a, b, t) => a + (b - a) * t + Vector3.up * (jumpPower * Math.Abs((float)Math.Sin(Math.PI * numJumps * t))));
		}

		// Scale goes out by punch and back, ending at the scale it started from.
		public static Tweener DOPunchScale(this Transform tr, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			// Vibrato and elasticity are ignored in this stub: the scale rises along a single half
			// sine and falls back, where DOTween's punch vibrates vibrato times, and the
			// Vector3.zero end value is never used. For example, a punch of (0.2, 0.2, 0.2) from
			// scale 1 peaks at 1.2 halfway through.
			return DOTween.To(tr, () => tr.localScale, v => tr.localScale = v, Vector3.zero, duration,
				(a, b, t) => t >= 1 ? a : a + punch * (float)Math.Sin(Math.PI * t));
		}

		public static int DOKill(this Transform tr, bool complete = false) { return DOTween.Kill(tr, complete); }

		public static Tweener DOOrthoSize(this Camera cam, float endValue, float duration)
		{
			return DOTween.To(cam, () => cam.orthographicSize, v => cam.orthographicSize = v, endValue, duration);
		}

		public static Tweener DOFade(this Graphic g, float endValue, float duration)
		{
			return DOTween.To(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue, duration);
		}

		public static Tweener DOColor(this Graphic g, Color endValue, float duration)
		{
			return DOTween.To(g, () => g.color, c => g.color = c, endValue, duration);
		}

		public static Tweener DOFillAmount(this Image img, float endValue, float duration)
		{
			return DOTween.To(img, () => img.fillAmount, v => img.fillAmount = v, endValue, duration);
		}

		// Reveals endValue a character at a time.
		public static Tweener DOText(this Text text, string endValue, float duration)
		{
			// Rich-text tags count as characters in this stub, so a tag can show half-typed,
			// whereas DOTween by default skips them.
			return DOTween.To(text, () => 0f, p => text.text = endValue.Substring(0, (int)(endValue.Length * Math.Min(Math.Max(p, 0), 1))), 1f, duration);
		}

		public static Tweener DOFade(this AudioSource src, float endValue, float duration)
		{
			return DOTween.To(src, () => src.volume, v => src.volume = v, endValue, duration);
		}

		public static Tweener DOColor(this Material mat, Color endValue, float duration)
		{
			return DOTween.To(mat, () => mat.color, c => mat.color = c, endValue, duration);
		}

		public static Tweener DOAnchorPosY(this RectTransform rt, float endValue, float duration, bool snapping = false)
		{
			return DOTween.To(rt, () => rt.anchoredPosition.y, y => { Vector2 p = rt.anchoredPosition; p.y = DOTween.Snap(y, snapping); rt.anchoredPosition = p; }, endValue, duration);
		}

		public static Tweener DOAnchorPos3D(this RectTransform rt, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.To(rt, () => rt.anchoredPosition3D, v => rt.anchoredPosition3D = v, endValue, duration, Lerp3(snapping));
		}

		static Func<Vector3, Vector3, float, Vector3> Lerp3(bool snapping)
		{
			return (a, b, t) =>
			{
				Vector3 v = a + (b - a) * t;
				return snapping ? new Vector3(DOTween.Snap(v.x, true), DOTween.Snap(v.y, true), DOTween.Snap(v.z, true)) : v;
			};
		}
	}
}
