using UnityEngine;
using DG.Tweening;

/// <summary>
/// One item on the board: colour, type, cell, its sprite layer, the hint pulse and its explosion.
/// </summary>
public class ItemManager : MonoBehaviour {

	public M_ItemColor m_Color;
	public M_ItemType ItemType;
	//盘面坐标
	public int X;
	public int Y;
	//炸弹盒/祝福的火力
	public int m_Power = 1;
	[SerializeField]
	private SpriteRenderer m_sprite;

	[HideInInspector]
	public bool isExploding;
	private bool isHint;
	private float hintTime;

	/// <summary>Colours and specials that take part in matches and swaps.</summary>
	public bool IsMatchItem {
		get { return ItemType <= M_ItemType.SquareMarch && !isExploding; }
	}

	public bool IsSpecial {
		get { return ItemType >= M_ItemType.FiveMarch && ItemType <= M_ItemType.SquareMarch; }
	}

	void Update () {
		if (isHint) {
			hintTime += Time.deltaTime;
			transform.localScale = Vector3.one * (1f + 0.12f * Mathf.Abs(Mathf.Sin(hintTime * 4f)));
		}
	}

	public void SetItemLayer(int layer)
	{
		if (m_sprite != null)
			m_sprite.sortingOrder = layer;
	}

	public void SetHint(bool hint)
	{
		if (isHint == hint) return;
		isHint = hint;
		hintTime = 0;
		if (!hint && !isExploding)
			transform.localScale = Vector3.one;
	}

	/// <summary>A short bounce when the item lands; n raises the strength.</summary>
	public void Punch(int n)
	{
		if (isExploding) return;
		transform.localScale = Vector3.one * (1.1f + 0.05f * n);
		transform.DOScale(Vector3.one, 0.15f).SetEase(Ease.OutBack);
	}

	/// <summary>Shrinks away, then tells the board one explosion is over and goes.</summary>
	public void Explode(float delay)
	{
		if (isExploding) return;
		isExploding = true;
		isHint = false;
		M_GamePlay.Instance.explosionCount++;
		Common_Expand.delayCall(this, delegate {
			Destroy(PoolMaster.GetInstance().SpawnItem(PoolType.ItemDeadEffect, transform.position, Quaternion.identity).gameObject, 0.5f);
			transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).OnComplete(delegate {
				M_GamePlay.Instance.explosionCount--;
				Destroy(gameObject);
			});
		}, delay);
	}

	// 以下由障碍物玩法使用
	public void tryChangePower(int n)
	{
		m_Power = Mathf.Max(1, m_Power + n);
	}

	/// <summary>One move less on the bomb box; at nothing it goes off.</summary>
	public void ChangeBombPower()
	{
		m_Power--;
		Debug.Log("bomb box " + X + "," + Y + ": " + m_Power);
		if (m_Power < 1) M_GamePlay.Instance.BombBoxBlast(this);
	}

	/// <summary>Burnt by the scorched floor: no longer matches or moves; a hit takes it.</summary>
	public void BeScoreched()
	{
		ItemType = M_ItemType.Scoreched;
		m_Color = M_ItemColor.Color_specail_Scoreched;
		if (m_sprite != null) m_sprite.color = Color.black;
	}

	public bool IsCookieClownReadyFly()
	{
		return ItemType == M_ItemType.CookieClown && !isExploding;
	}

	/// <summary>Rises one cell; reaching its column's top line it is collected.</summary>
	public void CookieClownFly()
	{
		SetItemLayer(100);
		if (Y + 1 < LevelManager.Instance.ColumnTopLine[X]) return;
		Common_Expand.delayCall(this, delegate {
			M_GamePlay.Instance.ItemPool[X, Y] = null;
			LevelManager.Instance.Collect(m_Color);
			Explode(0);
		}, 1.7f);
	}
}
