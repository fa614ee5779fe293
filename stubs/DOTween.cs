// Stand-in for the DOTween tweening package (DG.Tweening): plain tweens ticked once a frame by the core,
// from the value found on the first tick to the end value, with OutQuad/Linear/Quad eases, yoyo loops and shakes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();
	/// <summary>
	/// Only these five eases exist in this stub, and every ease other than Linear, InQuad and
	/// InOutQuad, Unset included, runs as OutQuad. DOTween's Ease enum has many more, such as
	/// InOutSine and OutBack.
	/// </summary>
	public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }
	/// <summary>
	/// Only Restart and Yoyo loops exist here. DOTween also offers Incremental, which adds the
	/// change once more on each loop.
	/// </summary>
	public enum LoopType { Restart, Yoyo }

	public class Tween
	{
		internal Object target;
		internal float duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool unscaled, snap, started, dead;
		internal TweenCallback onUpdate, onComplete;
		internal Action init;
		internal Action<float> apply;

		bool EvenYoyo => loopType == LoopType.Yoyo && loops % 2 == 0;

		internal void Step(float dt)
		{
			elapsed += dt;
			if (duration <= 0 || loops >= 0 && elapsed >= duration * loops) { Go(EvenYoyo ? 0 : 1, true); return; }
			float f = elapsed / duration, p = f - (int)f;
			if (loopType == LoopType.Yoyo && (int)f % 2 == 1) p = 1 - p;
			Go(ease == Ease.Linear ? p : ease == Ease.InQuad ? p * p : ease == Ease.InOutQuad ? (p < .5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p)) : p * (2 - p), false);
		}

		// Sets the value at progress p; on the end the tween dies and OnComplete runs. A failing setter kills the tween.
		internal void Go(float p, bool end)
		{
			if (end) dead = true;
			try
			{
				if (!started) { started = true; init(); }
				apply(p);
			}
			catch (Exception e) { dead = true; Debug.LogError(e.ToString()); return; }
			Call(onUpdate);
			if (end) Call(onComplete);
		}

		internal void Complete() => Go(EvenYoyo ? 0 : 1, true);

		static void Call(TweenCallback c)
		{
			try { c?.Invoke(); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
		}
	}

	public class Tweener : Tween { }

	public static class TweenSettingsExtensions
	{
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static Tweener SetOptions(this Tweener t, bool snapping) { t.snap = snapping; return t; }
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			Tweener t = null;
			return t = Make<float>(null, duration, () => getter(), x => setter(x), (a, p) =>
			{
				float v = p >= 1 ? endValue : a + (endValue - a) * p;
				return t.snap ? (float)Math.Round(v) : v;
			});
		}

		// A tween that reads its start with get on its first tick and sets at(start, progress) on every tick.
		internal static Tweener Make<T>(Object target, float duration, Func<T> get, Action<T> set, Func<T, float, T> at)
		{
			T a = default;
			var t = new Tweener { target = target, duration = duration, init = () => a = get() };
			t.apply = p => set(at(a, p));
			tweens.Add(t);
			return t;
		}

		internal static Tweener F(Object target, float duration, Func<float> get, Action<float> set, float end) =>
			Make(target, duration, get, set, (a, p) => p >= 1 ? end : a + (end - a) * p);

		internal static Tweener V(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
			Make(target, duration, get, set, (a, p) => p >= 1 ? end : a + (end - a) * p);

		// Random points vibrato times a second, each turned about 180 +- randomness degrees from the last,
		// shrinking to nothing when fadeOut; the position ends back at its start.
		internal static Tweener Shake(Object target, Transform tr, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
		{
			int n = Mathf.Max(2, (int)(vibrato * duration));
			var pts = new Vector3[n + 1];
			float ang = Random.Range(0f, 360f);
			for (int i = 1; i < n; i++)
			{
				ang += 180 + Random.Range(-randomness, randomness);
				float k = fadeOut ? 1 - (float)i / n : 1, r = ang * Mathf.Deg2Rad;
				pts[i] = new Vector3(Mathf.Cos(r) * strength.x, Mathf.Sin(r) * strength.y, 0) * k;
			}
			var t = Make(target, duration, () => tr.localPosition, v => tr.localPosition = v, (a, p) =>
			{
				if (p >= 1) return a;
				float f = p * n;
				int i = Mathf.Min((int)f, n - 1);
				Vector3 v = a + pts[i] + (pts[i + 1] - pts[i]) * (f - i);
				return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
			});
			t.ease = Ease.Linear;
			return t;
		}

		internal static int Kill(Object target, bool complete)
		{
			int n = 0;
			foreach (var t in tweens.ToArray())
				if (!t.dead && ReferenceEquals(t.target, target))
				{
					n++;
					if (complete) t.Complete(); else t.dead = true;
				}
			return n;
		}

		// Called by the core once a frame, after coroutines. Tweens made during the tick start next frame.
		internal static void Tick(float dt, float unscaledDt)
		{
			foreach (var t in tweens.ToArray())
			{
				if (t.dead) continue;
				if (t.target is Object o && o == null) t.dead = true;
				else t.Step(t.unscaled ? unscaledDt : dt);
			}
			tweens.RemoveAll(t => t.dead);
		}
	}

	public static class ShortcutExtensions
	{
		static Color A(Color c, float a) { c.a = a; return c; }
		static float W(float d) => ((d % 360) + 540) % 360 - 180;

		public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => DOTween.F(g, duration, () => g.alpha, x => g.alpha = x, endValue);
		public static Tweener DOFade(this Graphic g, float endValue, float duration) => DOTween.F(g, duration, () => g.color.a, x => g.color = A(g.color, x), endValue);
		public static Tweener DOFade(this SpriteRenderer g, float endValue, float duration) => DOTween.F(g, duration, () => g.color.a, x => g.color = A(g.color, x), endValue);
		public static Tweener DOFade(this AudioSource g, float endValue, float duration) => DOTween.F(g, duration, () => g.volume, x => g.volume = x, endValue);

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => DOTween.V(t, duration, () => t.position, v => t.position = v, endValue);
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => DOTween.V(t, duration, () => t.localScale, v => t.localScale = v, endValue);
		public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

		// Euler angles, each axis the shortest way round; lands on exactly Euler(endValue).
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
			DOTween.Make(t, duration, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), (a, p) => p >= 1 ? endValue :
				a + new Vector3(W(endValue.x - a.x), W(endValue.y - a.y), W(endValue.z - a.z)) * p);

		public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
			DOTween.Shake(t, t, duration, new Vector3(strength, strength, 0), vibrato, randomness, snapping, fadeOut);
		/// <summary>
		/// The z of strength is dropped in this stub, because every shake point gets z = 0, so the
		/// object shakes only in x and y. DOTween's Vector3 overload also shakes along z by
		/// strength.z.
		/// </summary>
		public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
			DOTween.Shake(t, t, duration, strength, vibrato, randomness, snapping, fadeOut);
		public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
			DOTween.Shake(c, c.transform, duration, new Vector3(strength, strength, 0), vibrato, randomness, false, fadeOut);

		public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
	}
}
