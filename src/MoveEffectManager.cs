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

	/// <summary>The hen picks an ordinary item's cell to lay its egg on.</summary>
	public void HensBearEgg(StoneManager hen)
	{
		M_GamePlay gp = M_GamePlay.Instance;
		List<ItemManager> items = new List<ItemManager>();
		foreach (GameObject go in gp.ItemPool)
			if (go != null && go.GetComponent<ItemManager>().ItemType == M_ItemType.Normal) items.Add(go.GetComponent<ItemManager>());
		if (items.Count == 0) return;
		ItemManager im = items[Random.Range(0, items.Count)];
		hen.SetEggBearPos(new Vector2((im.X - 4) * gp.UnitScale, (im.Y - 4) * gp.UnitScale));
	}

	public void HenFlyEffect(StoneManager hen, Vector2 pos)
	{
		hen.transform.DOMove(M_GamePlay.Instance.transform.position + (Vector3)pos, 1f).OnComplete(hen.Land);
	}

	/// <summary>The item under the landed hen goes.</summary>
	public void HenLandDestroy(StoneManager hen)
	{
		M_GamePlay gp = M_GamePlay.Instance;
		Vector3 local = hen.transform.position - gp.transform.position;
		gp.ExplodeItemAt(Mathf.RoundToInt(local.x / gp.UnitScale) + 4, Mathf.RoundToInt(local.y / gp.UnitScale) + 4);
	}

	public void MagicGrassAddPower(GameObject item)
	{
		item.GetComponent<ItemManager>().tryChangePower(1);
	}
}
