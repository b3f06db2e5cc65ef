using DG.Tweening;
using UnityEngine;

/// <summary>
/// Gift pack shown on the map; closed once its reward is claimed.
/// </summary>
public class PackInMap : MonoBehaviour {

	public void ClosePack() {
		transform.DOScale(0.0f, 0.3f).OnComplete(() => Destroy(gameObject));
	}
}
