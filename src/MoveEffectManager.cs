using UnityEngine;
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
		int x = Random.Range(0, 9), y = Random.Range(0, 9);
		hen.SetEggBearPos(new Vector2((x - 4) * gp.UnitScale, (y - 4) * gp.UnitScale));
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
