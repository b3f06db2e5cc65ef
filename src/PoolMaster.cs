using UnityEngine;

/// <summary>
/// Spawns the effect prefab registered for a pool type under Resources/Pool.
/// </summary>
public class PoolMaster {

	static PoolMaster _inst;

	public static PoolMaster GetInstance() {
		if (_inst == null)
			_inst = new PoolMaster();
		return _inst;
	}

	public PoolItem SpawnItem(PoolType type, Vector3 pos, Quaternion rot) {
		GameObject pfb = Resources.Load("Pool/" + type) as GameObject;
		GameObject go = Object.Instantiate(pfb, pos, rot) as GameObject;
		PoolItem item = go.GetComponent<PoolItem>();
		if (item == null)
			item = go.AddComponent<PoolItem>();
		return item;
	}
}
