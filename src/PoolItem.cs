using UnityEngine;

/// <summary>
/// Marks an object spawned by PoolMaster.
/// </summary>
public class PoolItem : MonoBehaviour {
}
