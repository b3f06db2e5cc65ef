using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level button on the map: shows its level's state, number and stars through its LevelInMap
/// marker, a child that hides itself while the last level is locked.
/// </summary>
public class Map_BtnLevel : MonoBehaviour {

	static Dictionary<int, Map_BtnLevel> _btns = new Dictionary<int, Map_BtnLevel>();

	[SerializeField]
	private LevelInMap _level = null;

	int _index;

	public Map_BgCloud rwOnCloud { get; set; }

	// 0 based; setting it shows level index + 1 as saved.
	public int rwIndex {
		get { return _index; }
		set {
			_index = value;
			_btns[value] = this;
			int level = value + 1;
			gameObject.name = string.Format("level_{0}", level);
			_level.setLevel(M_GameData.getLevelState(level), level, M_GameData.getLevelStar(level), false);
		}
	}

	// The level just reached: the level before it shows its stars, then this one unlocks.
	public void showNewLevel() {
		Map_BtnLevel pre;
		if (_btns.TryGetValue(_index - 1, out pre) && pre != null) {
			pre.StartCoroutine(pre._level.OpenLevel());
		}
		_level.UnLockLevel();
	}
}
