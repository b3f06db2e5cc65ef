using UnityEngine;

/// <summary>
/// Cloud that closes the map at a segment start; it leaves when its segment opens.
/// </summary>
public class Map_LockCloud : MonoBehaviour {

	// The caller has set "TC" on the skeleton; the cloud goes when it ends.
	public void CloudOut() {
		GetComponentInChildren<SkeletonAnimation>().state.End += delegate(Spine.AnimationState state, int track) {
			if (state.GetCurrent(track).ToString() == "TC") {
				Destroy(gameObject);
			}
		};
	}
}
