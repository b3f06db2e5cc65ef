using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Alpha fades of a whole object: its sprites, text meshes, UI graphics and renderer materials.
/// </summary>
public static class MyDotweenAdd {

	public static void FadeTo(this GameObject go, float alpha, float duration, Ease ease) {
		fade(go, alpha, false, duration, ease);
	}

	/// <summary>Sets the alpha now and fades back to the current one.</summary>
	public static void FadeFrom(this GameObject go, float alpha, float duration, Ease ease) {
		fade(go, alpha, true, duration, ease);
	}

	static void fade(GameObject go, float alpha, bool from, float duration, Ease ease) {
		List<Func<Color>> gets = new List<Func<Color>>();
		List<Action<Color>> sets = new List<Action<Color>>();
		foreach (SpriteRenderer r in go.GetComponentsInChildren<SpriteRenderer>(true)) {
			gets.Add(() => r.color); sets.Add(c => r.color = c);
		}
		foreach (TextMesh m in go.GetComponentsInChildren<TextMesh>(true)) {
			gets.Add(() => m.color); sets.Add(c => m.color = c);
		}
		foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true)) {
			gets.Add(() => g.color); sets.Add(c => g.color = c);
		}
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true)) {
			// a text mesh's and a sprite's colour is their own, not the material's
			if (r is SpriteRenderer || r.GetComponent<TextMesh>() != null)
				continue;
			Material mat = r.material;
			gets.Add(() => mat.color); sets.Add(c => mat.color = c);
		}
		for (int i = 0; i < gets.Count; i++) {
			Func<Color> get = gets[i];
			Action<Color> set = sets[i];
			float end = from ? get().a : alpha;
			if (from)
				setA(set, get, alpha);
			DOTween.To(() => get().a, a => setA(set, get, a), end, duration).SetEase(ease);
		}
	}

	static void setA(Action<Color> set, Func<Color> get, float a) {
		Color c = get();
		c.a = a;
		set(c);
	}
}
