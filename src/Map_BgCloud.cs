using UnityEngine;

/// <summary>
/// Background cloud on the map: holds the level buttons on its attach points, takes the tint and
/// sorting order of its map style, and shows its art only near the view.
/// </summary>
public class Map_BgCloud : MonoBehaviour {

	[SerializeField]
	private Transform[] _attachPts = null;
	[SerializeField]
	private GameObject _imgRoot = null;
	// 随机显示的装饰
	[SerializeField]
	private GameObject[] _randImgs = null;
	[SerializeField]
	private float _heightHalf = 480.0f;
	// 与视野中心的距离超过此值(加半高)时隐藏
	[SerializeField]
	private float _showDis = 1920.0f;

	Vector3 _startPos;
	Color _curColor = Color.white;

	public Color rCurColor {
		get { return _curColor; }
	}

	public int getAttachPtCount() {
		return _attachPts.Length;
	}

	public Transform getAttachPt(int index) {
		return _attachPts[index];
	}

	public float getHeightHalf() {
		return _heightHalf * transform.localScale.y;
	}

	public void SetStartPos() {
		_startPos = transform.localPosition;
	}

	public void initMapStyle(MapStyle style, int sortingOrder) {
		_curColor = style._cloudFadeColor;
		foreach (SpriteRenderer img in _imgRoot.GetComponentsInChildren<SpriteRenderer>(true)) {
			img.color = _curColor;
			img.sortingOrder = sortingOrder;
		}
	}

	public void initRandImg() {
		foreach (GameObject img in _randImgs) {
			img.SetActive(Random.Range(0, 2) == 1);
		}
	}

	public void CheckActive() {
		bool show = Mathf.Abs(_startPos.y - MapsManager._inst.getScrollY()) < _showDis + getHeightHalf();
		if (_imgRoot.activeSelf != show) {
			_imgRoot.SetActive(show);
		}
	}
}
