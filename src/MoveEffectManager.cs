using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Moving effects of the level's pieces: pearls, hens and magic grass.
/// </summary>
public class MoveEffectManager : MonoBehaviour {

	public static MoveEffectManager Instance;

	void Awake () {
		Instance = this;
	}

	/// <summary>The pearl counts for its goal.</summary>
	public void PearlCollect(Vector3 pos)
	{
		LevelManager.Instance.Collect(M_ItemColor.Color_PearlShell);
	}

	/// <summary>The hen lays its egg and picks an ordinary item's cell to land on.</summary>
	public void HensBearEgg(StoneManager hen)
	{
		hen.SetEggBearPos(M_GamePlay.Instance.HenTakeOff(hen));
	}

	public void HenFlyEffect(StoneManager hen, Vector2 pos)
	{
		hen.transform.DOMove(M_GamePlay.Instance.transform.position + (Vector3)pos, 1f).OnComplete(hen.Land);
	}

	/// <summary>The item under the landed hen goes.</summary>
	public void HenLandDestroy(StoneManager hen)
	{
		M_GamePlay.Instance.HenLand(hen);
	}

	public void MagicGrassAddPower(GameObject item)
	{
		item.GetComponent<ItemManager>().tryChangePower(1);
	}
}
