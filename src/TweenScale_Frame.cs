using UnityEngine;

/// <summary>
/// Pulses the scale every frame while enabled.
/// </summary>
public class TweenScale_Frame : MonoBehaviour {
	[SerializeField]
	float _amount = 0.08f;
	[SerializeField]
	float _period = 1f;

	Vector3 _scale;
	float _time;

	void Start() {
		_scale = transform.localScale;
	}

	void Update() {
		_time += Time.deltaTime;
		transform.localScale = _scale * (1f + _amount * Mathf.Sin(_time * 2f * Mathf.PI / _period));
	}
}
