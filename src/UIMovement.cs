using UnityEngine;
using DG.Tweening;

/// <summary>
/// Popup move-in and move-out: the popup's "Scaler" grows from 0 with a slight overshoot while its
/// CanvasGroup fades in; it shrinks and fades out, after which the popup goes.
/// </summary>
public class UIMovement {

	static UIMovement _inst;

	public static UIMovement GetInstance() {
		if (_inst == null)
			_inst = new UIMovement();
		return _inst;
	}

	public void UI_MoveIn_Popup(GameObject scaler) {
		move(scaler, true, 0.3f);
	}

	public void UI_MoveOut_Popup(GameObject scaler) {
		move(scaler, false, 0.25f);
	}

	void move(GameObject scaler, bool isIn, float time) {
		Transform t = scaler.transform;
		Vector3 scale = t.localScale;
		CanvasGroup grp = scaler.GetComponent<CanvasGroup>();
		if (grp == null)
			grp = scaler.AddComponent<CanvasGroup>();
		float k = 0f;
		set(t, grp, scale, isIn ? 0f : 1f);
		DOTween.To(() => k, x => {
			k = x;
			if (t)
				set(t, grp, scale, isIn ? x : 1f - x);
		}, 1f, time).SetEase(isIn ? Ease.OutBack : Ease.InQuad).OnComplete(() => {
			if (!isIn && t)
				Object.Destroy((t.parent != null ? t.parent : t).gameObject);
		});
	}

	static void set(Transform t, CanvasGroup grp, Vector3 scale, float v) {
		t.localScale = scale * v;
		grp.alpha = Mathf.Clamp01(v);
	}
}
