using System.Collections;
using UnityEngine;

/// <summary>
/// The joker that walks the map up to the gift level: hops between buttons and takes the tint of
/// the cloud it stands on.
/// </summary>
public class Map_GiftJoker : MonoBehaviour {

	[SerializeField]
	private float _jumpHeight = 120.0f;

	Color _color = Color.white;

	public Transform rTrans {
		get { return transform; }
	}

	public Spine.AnimationState rState {
		get { return GetComponent<SkeletonAnimation>().state; }
	}

	public Map_BgCloud wLastStand {
		set { setColor(value.rCurColor); }
	}

	void Start() {
		// 礼物打开后退场
		rState.End += delegate(Spine.AnimationState state, int track) {
			if (state.GetCurrent(track).ToString() == "TC") {
				gameObject.SetActive(false);
			}
		};
	}

	void setColor(Color color) {
		_color = color;
		GetComponent<MeshRenderer>().material.SetColor("_cColor", color);
	}

	// One hop along an arc to pos, scaling to scale and blending into color.
	public IEnumerator coJumpToPos(Vector3 pos, float duration, float scale, Color color) {
		Vector3 from = rTrans.position, scaleFrom = rTrans.localScale;
		Color colorFrom = _color;
		for (float t = 0.0f; t < duration; ) {
			t += Time.deltaTime;
			float k = Mathf.Min(t / duration, 1.0f);
			rTrans.position = Vector3.Lerp(from, pos, k) + Vector3.up * (Mathf.Sin(k * Mathf.PI) * _jumpHeight);
			rTrans.localScale = Vector3.Lerp(scaleFrom, Vector3.one * scale, k);
			setColor(Color.Lerp(colorFrom, color, k));
			yield return null;
		}
	}
}
