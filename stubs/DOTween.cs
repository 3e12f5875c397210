// Stand-in for the DG.Tweening (DOTween) library: tweens run on the stand-in engine's frame loop
// (the engine calls DOTween.update once per frame and DOTween.clear when a scene starts).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public delegate void TweenCallback();
	public delegate void TweenCallback<T>(T value);
	public delegate T DOGetter<T>();
	public delegate void DOSetter<T>(T value);
	public enum Ease { Linear, InOutQuad, OutQuad }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, LocalAxisAdd }

	public class Tween {
		internal float duration, elapsed;
		internal int loops = 1, loop;
		internal LoopType loopType;
		/// <summary>
		/// Defaults to Linear here, while DOTween's default ease is OutQuad.
		/// </summary>
		internal Ease ease;
		internal Action<float> apply; // receives the eased progress 0..1
		internal TweenCallback onComplete;
		internal UnityEngine.Object target;
		internal bool dead;

		public bool IsPlaying() => !dead;

		public void Kill(bool complete = false) {
			if (!dead && complete && loops > 0) finish();
			dead = true;
		}

		void set(float p, int lp) {
			if (p > 1) p = 1;
			if (loopType == LoopType.Yoyo && lp % 2 == 1) p = 1 - p;
			float e = ease == Ease.OutQuad ? 1 - (1 - p) * (1 - p)
				: ease == Ease.InOutQuad ? (p < .5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p)) : p;
			apply?.Invoke(e);
		}

		void finish() {
			set(1, loops - 1);
			dead = true;
			onComplete?.Invoke();
		}

		internal void step(float dt) {
			if (dead) return;
			if ((object)target != null && target == null) { dead = true; return; }
			elapsed += dt;
			while (elapsed >= duration - 1e-4f) {
				if (++loop == loops) { finish(); return; }
				elapsed = Math.Max(0, elapsed - duration);
				if (duration <= 0) break;
			}
			set(duration > 0 ? elapsed / duration : 1, loop);
		}
	}

	public class Tweener : Tween { }

	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class DOTween {
		static readonly List<Tween> all = new List<Tween>();

		internal static T make<T>(float duration, Action<float> apply, UnityEngine.Object target = null) where T : Tween, new() {
			T t = new T { duration = duration, apply = apply, target = target };
			all.Add(t);
			return t;
		}

		internal static float lerp(float a, float b, float e, bool snap = false) {
			float v = a + (b - a) * e;
			return snap ? MathF.Round(v) : v;
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
			float s = getter();
			return make<Tweener>(duration, e => setter(lerp(s, endValue, e)));
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) {
			Vector2 s = getter();
			return make<Tweener>(duration, e => setter(new Vector2(lerp(s.x, endValue.x, e), lerp(s.y, endValue.y, e))));
		}

		// Advances every live tween by dt; tweens created meanwhile start on the next update.
		internal static void update(float dt) {
			foreach (Tween t in all.ToArray()) t.step(dt);
			all.RemoveAll(t => t.dead);
		}

		internal static void clear() {
			foreach (Tween t in all) t.dead = true;
			all.Clear();
		}

		internal static int kill(UnityEngine.Object target, bool complete) {
			int n = 0;
			foreach (Tween t in all.ToArray())
				if (!t.dead && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
			return n;
		}
	}

	public static class DOVirtual {
		/// <summary>
		/// ignoreTimeScale is ignored here. In DOTween it makes the delay run on unscaled time.
		/// </summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
			DOTween.make<Tween>(delay, null).OnComplete(callback);

		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
			DOTween.make<Tweener>(duration, e => onVirtualUpdate(DOTween.lerp(from, to, e)));
	}

	public static class ShortcutExtensions {
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) {
			Vector3 s = t.position;
			return DOTween.make<Tweener>(duration, e => t.position = new Vector3(DOTween.lerp(s.x, endValue.x, e, snapping),
				DOTween.lerp(s.y, endValue.y, e, snapping), DOTween.lerp(s.z, endValue.z, e, snapping)), t);
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration) {
			Vector3 s = t.localScale;
			return DOTween.make<Tweener>(duration, e => t.localScale = new Vector3(DOTween.lerp(s.x, endValue, e),
				DOTween.lerp(s.y, endValue, e), DOTween.lerp(s.z, endValue, e)), t);
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) {
			Vector2 s = t.anchoredPosition;
			return DOTween.make<Tweener>(duration, e => t.anchoredPosition =
				new Vector2(DOTween.lerp(s.x, endValue.x, e, snapping), DOTween.lerp(s.y, endValue.y, e, snapping)), t);
		}

		// Rotation is about z only. LocalAxisAdd turns localEulerAngles.z by endValue.z (unwrapped);
		// Fast takes the shortest way to eulerAngles.z = endValue.z.
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
			if (mode == RotateMode.LocalAxisAdd) {
				Vector3 l = t.localEulerAngles;
				return DOTween.make<Tweener>(duration, e => t.localEulerAngles = new Vector3(l.x, l.y, l.z + endValue.z * e), t);
			}
			Vector3 s = t.eulerAngles;
			float d = ((endValue.z - s.z) % 360 + 540) % 360 - 180;
			return DOTween.make<Tweener>(duration, e => t.eulerAngles = new Vector3(s.x, s.y, e >= 1 ? endValue.z : s.z + d * e), t);
		}

		// The local z angle swings around its start with amplitude strength.z decaying to 0 (randomness unused).
		public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90) {
			Vector3 s = t.localEulerAngles;
			float w = MathF.PI * Math.Max(1, vibrato * duration);
			return DOTween.make<Tweener>(duration, e => t.localEulerAngles =
				new Vector3(s.x, s.y, s.z + strength.z * (1 - e) * MathF.Sin(e * w)), t);
		}

		public static int DOKill(this Component target, bool complete = false) => DOTween.kill(target, complete);
	}
}
