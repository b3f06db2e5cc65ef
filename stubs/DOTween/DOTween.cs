// Stand-in for the DOTween tween library (DG.Tweening): tweens run in the engine's player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Only twelve of DOTween's eases are defined here; the library has many more, such as
	/// InOutSine, InExpo and the Elastic and Bounce families.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, OutExpo, InBack, OutBack, InOutBack }
	/// <summary>
	/// DOTween also has a Linear path type; here Catmull-Rom is the only one.
	/// </summary>
	public enum PathType { CatmullRom }
	public enum PathMode { Full3D }

	// One running tween: what DOTween.To and the shortcuts return.
	public class Motion
	{
		internal UnityEngine.Object target;
		internal float duration, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal Action onComplete;
		internal Func<Action<float>> startup;
		Action<float> apply;
		internal bool done;

		public Motion SetEase(Ease e) { ease = e; return this; }
		public Motion OnComplete(Action action) { onComplete = action; return this; }

		// Returns false once the tween is over (finished, or its target destroyed).
		internal bool Step(float dt)
		{
			if (done) return false;
			Component c = target as Component;
			if (!ReferenceEquals(target, null) && (target == null || c != null && c.gameObject == null)) { done = true; return false; }
			if (apply == null) apply = startup();
			elapsed += dt;
			bool end = elapsed >= duration;
			apply(end ? 1f : Evaluate(ease, elapsed / duration));
			if (!end) return true;
			done = true;
			if (onComplete != null) onComplete();
			return false;
		}

		internal static float Evaluate(Ease e, float t)
		{
			const float s = 1.70158f, s2 = s * 1.525f;
			switch (e)
			{
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
				case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InBack: return t * t * ((s + 1f) * t - s);
				case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
				case Ease.InOutBack:
					t *= 2f;
					if (t < 1f) return 0.5f * t * t * ((s2 + 1f) * t - s2);
					t -= 2f; return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
				default: return t;
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Motion> tweens = new List<Motion>();
		static bool hooked;

		static Motion Add(UnityEngine.Object target, float duration, Func<Action<float>> startup)
		{
			if (!hooked) { hooked = true; Engine.TweenUpdate += Update; }
			Motion t = new Motion { target = target, duration = duration, startup = startup };
			tweens.Add(t);
			return t;
		}

		static void Update(float dt)
		{
			foreach (Motion t in tweens.ToArray())
				try { if (!t.Step(dt)) tweens.Remove(t); }
				catch (Exception x) { tweens.Remove(t); Engine.Fail(x); }
		}

		public static Motion To(Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			return Add(null, duration, () => { float a = getter(); return k => setter(k == 1f ? endValue : a + (endValue - a) * k); });
		}

		static Vector3 L(Vector3 a, Vector3 b, float k) { return k == 1f ? b : a + (b - a) * k; }

		public static Motion DOMove(this Transform t, Vector3 endValue, float duration)
		{
			return Add(t, duration, () => { Vector3 a = t.position; return k => t.position = L(a, endValue, k); });
		}

		public static Motion DOLocalMoveY(this Transform t, float endValue, float duration)
		{
			return Add(t, duration, () =>
			{
				float a = t.localPosition.y;
				return k => { Vector3 p = t.localPosition; p.y = k == 1f ? endValue : a + (endValue - a) * k; t.localPosition = p; };
			});
		}

		public static Motion DOScale(this Transform t, float endValue, float duration) { return t.DOScale(Vector3.one * endValue, duration); }
		public static Motion DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return Add(t, duration, () => { Vector3 a = t.localScale; return k => t.localScale = L(a, endValue, k); });
		}

		public static Motion DOColor(this SpriteRenderer r, Color endValue, float duration)
		{
			return Add(r, duration, () => { Color a = r.color; return k => r.color = k == 1f ? endValue : a + (endValue - a) * k; });
		}

		// Moves through the points from the current position, at about constant speed along the path.
		public static Motion DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
		{
			// pathType and pathMode are ignored here, so every path is a Catmull-Rom curve.
			return Add(t, duration, () =>
			{
				List<Vector3> p = new List<Vector3> { t.position };
				p.AddRange(path);
				float[] len = new float[p.Count];
				for (int i = 1; i < p.Count; i++) len[i] = len[i - 1] + Vector3.Distance(p[i - 1], p[i]);
				return k =>
				{
					if (k >= 1f || p.Count < 2) { t.position = p[p.Count - 1]; return; }
					float d = Mathf.Max(k, 0f) * len[p.Count - 1], seg;
					int i = 1;
					while (i < p.Count - 1 && len[i] < d) i++;
					seg = len[i] - len[i - 1];
					float u = seg > 0f ? (d - len[i - 1]) / seg : 1f;
					Vector3 p0 = p[Math.Max(i - 2, 0)], p1 = p[i - 1], p2 = p[i], p3 = p[Math.Min(i + 1, p.Count - 1)];
					t.position = 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
				};
			});
		}

		/// <summary>
		/// The fixed seed makes every run produce the same sequence of shakes, whereas DOTween
		/// draws its shake angles from UnityEngine.Random.
		/// </summary>
		static readonly System.Random rnd = new System.Random(1);

		// Shakes the scale through vibrato*duration random offsets (fading if fadeOut), ending on the start scale.
		public static Motion DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut)
		{
			Motion tw = Add(t, duration, () =>
			{
				Vector3 a = t.localScale;
				int n = Math.Max(2, (int)(vibrato * duration));
				Vector3[] pts = new Vector3[n + 1];
				pts[0] = a;
				double ang = rnd.NextDouble() * 360;
				for (int i = 1; i < n; i++)
				{
					if (i > 1) ang += 180 + (rnd.NextDouble() * 2 - 1) * randomness;
					float m = strength * (fadeOut ? (float)(n - i) / n : 1f), r = (float)(ang * Math.PI / 180);
					pts[i] = a + new Vector3((float)Math.Cos(r), (float)Math.Sin(r), 0f) * m;
				}
				pts[n] = a;
				return k =>
				{
					float f = Mathf.Clamp01(k) * n;
					int i = Math.Min((int)f, n - 1);
					t.localScale = k >= 1f ? a : L(pts[i], pts[i + 1], f - i);
				};
			});
			tw.ease = Ease.Linear;
			return tw;
		}
	}
}
