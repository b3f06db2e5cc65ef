using UnityEngine;
using DG.Tweening;

namespace CommonCode {

/// <summary>
/// Tweens the local scale from _from to _to over _duration each time replay() is called.
/// </summary>
public class Tween : MonoBehaviour {
	[SerializeField]
	Vector3 _from = Vector3.one, _to = Vector3.zero;
	[SerializeField]
	float _duration = 0.3f;
	[SerializeField]
	Ease _ease = Ease.Linear;

	int _run;

	/// <summary>Starts again from _from; a run still going is dropped.</summary>
	public void replay() {
		int run = ++_run;
		float t = 0f;
		set(0f);
		DOTween.To(() => t, x => { t = x; if (run == _run && this) set(x); }, 1f, _duration).SetEase(_ease);
	}

	void set(float t) {
		transform.localScale = _from + (_to - _from) * t;
	}
}

}
