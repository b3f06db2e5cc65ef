using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The blockers' part of M_GamePlay: blocks and pieces set on the board, hits from matches and explosions on
/// blocks, locks and floors, the santa gift's items, the hens' flight and the bomb box going off.
/// </summary>
public partial class M_GamePlay {

	//落在身上的母鸡 -> 被砸的元件
	private Dictionary<StoneManager, GameObject> HenPreys = new Dictionary<StoneManager, GameObject>();

	/// <summary>Which m_Blocks prefab stands on a floor of this state (-1: none); 7 and 8 are the bomb box and cookie clown.</summary>
	static int BlockIndex(M_SquareState state)
	{
		switch (state) {
		case M_SquareState.Block1: case M_SquareState.Block2: case M_SquareState.Block3: return 0;
		case M_SquareState.Book1: case M_SquareState.Book2: case M_SquareState.Book3: return 1;
		case M_SquareState.SantaGift: return 2;
		case M_SquareState.DeriveBox: return 3;
		case M_SquareState.PearlShell: return 4;
		case M_SquareState.Item_Hen: return 5;
		case M_SquareState.IceCream: return 6;
		default: return -1;
		}
	}

	void CreateBlock(int x, int y, M_SquareState state, bool isStart)
	{
		int block = BlockIndex(state);
		if (block < 0) return;
		StoneManager stone = CreateItem(m_Blocks[block], x, y, CellPos(x, y)).GetComponent<StoneManager>();
		stone.SetStone(state, isStart);
		if (state == M_SquareState.PearlShell) PearlShells.Add(stone);
	}

	/// <summary>The level's bomb boxes and cookie clowns, and its grow floors.</summary>
	void CreatePieces()
	{
		foreach (int[] p in m_leveManager.m_Pieces) {
			ItemManager im = CreateItem(m_Blocks[p[2] == (int)M_ItemType.BombBox ? 7 : 8], p[0], p[1], CellPos(p[0], p[1])).GetComponent<ItemManager>();
			if (im.ItemType == M_ItemType.BombBox) im.m_Power = p[3];
			else CookieClowns.Add(im);
		}
		foreach (Vector2 p in m_leveManager.m_GrowCells) FloorPool[(int)p.x, (int)p.y].setModGrow();
		M_GameData.isModGrow = m_leveManager.m_GrowCells.Count > 0;
	}

	/// <summary>A match: its floors shine (the multy shine where it makes a special) and the blocks next to it take a hit.</summary>
	void MatchHits(List<MarchManager.March> marches, M_ItemColor[] colors)
	{
		HashSet<Vector2> hits = new HashSet<Vector2>();
		for (int k = 0; k < marches.Count; k++) {
			foreach (Vector2 p in marches[k].Cells) {
				SquareManager f = FloorPool[(int)p.x, (int)p.y];
				if (marches[k].Special != M_ItemType.Normal) f.MultyCreateShine();
				else f.FloorShine(colors[k]);
				hits.Add(p + Vector2.up);
				hits.Add(p + Vector2.down);
				hits.Add(p + Vector2.left);
				hits.Add(p + Vector2.right);
			}
		}
		foreach (Vector2 p in hits) HitBlock((int)p.x, (int)p.y);
	}

	/// <summary>An explosion's cells: each block or piece in them takes a hit.</summary>
	void HitBlocks(IEnumerable<Vector2> cells)
	{
		foreach (Vector2 p in cells) HitBlock((int)p.x, (int)p.y);
	}

	/// <summary>One hit on the block or piece in the cell; items that match are not hit here.</summary>
	void HitBlock(int x, int y)
	{
		ItemManager im = InBoard(x, y) ? Im(x, y) : null;
		if (im == null || im.IsMatchItem || im.isExploding) return;
		SquareManager f = FloorPool[x, y];
		StoneManager sm = im.GetComponent<StoneManager>();
		switch (im.ItemType) {
		case M_ItemType.Scoreched:
		case M_ItemType.BombBox:
			ExplodeItem(x, y, 0);
			break;
		case M_ItemType.Stone:
			//石块退场，剩下的层以新石块入场
			ItemPool[x, y] = null;
			sm.ClearBlock((int)f.SquareState - (int)M_SquareState.Block1);
			f.cleanBlock();
			CreateBlock(x, y, f.SquareState, true);
			break;
		case M_ItemType.Book:
			bool isLast = sm.BookPower == 0;
			sm.ClearBlock(0);
			f.cleanBlock();
			if (isLast) {
				ItemPool[x, y] = null;
				if (m_leveManager.rNeedColletBook) {
					m_leveManager.Collect(im.m_Color);
					im.transform.DOScale(Vector3.zero, 0.4f).OnComplete(delegate { Destroy(im.gameObject); });
				}
			}
			break;
		case M_ItemType.SantaGift:
			sm.ClearBlock(0);
			break;
		case M_ItemType.DeriveBox:
			ItemPool[x, y] = null;
			sm.ClearBlock(0);
			f.setState_Upper(M_SquareState.Normal);
			m_leveManager.Collect(im.m_Color);
			break;
		case M_ItemType.PearlShell:
			sm.ClearBlock(0);
			if (sm.isPearlCollected) {
				ItemPool[x, y] = null;
				f.cleanBlock();
			}
			break;
		case M_ItemType.Item_Hen:
		case M_ItemType.IceCream:
			List<StoneManager> active = im.ItemType == M_ItemType.Item_Hen ? ActiveHens : ActiveIceCreams;
			if (active.Contains(sm)) break;
			sm.ClearBlock(0);
			active.Add(sm);
			m_leveManager.Collect(im.m_Color);
			break;
		}
	}

	/// <summary>An item about to go: a lock takes the hit instead (true); else the floor under it steps down and its extra power counts.</summary>
	bool ItemHit(int x, int y, ItemManager im)
	{
		SquareManager f = FloorPool[x, y];
		if (f.isLock) {
			f.cleanLock();
			return true;
		}
		switch (f.SquareState_Down) {
		case M_SquareState.Frozen4: f.setState_Bottom(M_SquareState.Frozen3); break;
		case M_SquareState.Frozen3: f.setState_Bottom(M_SquareState.Frozen2); break;
		case M_SquareState.Frozen2: f.setState_Bottom(M_SquareState.Frozen1); break;
		case M_SquareState.Cookie2: f.setState_Bottom(M_SquareState.Cookie1); break;
		case M_SquareState.Cookie1:
			m_leveManager.Collect((M_ItemColor)Collections.Cookie);
			f.setState_Bottom(M_SquareState.Normal);
			break;
		case M_SquareState.Frozen1:
		case M_SquareState.ScorchedPlace:
			f.setState_Bottom(M_SquareState.Normal);
			break;
		}
		for (int k = 1; k < im.m_Power; k++) m_leveManager.Collect(im.m_Color);
		return false;
	}

	/// <summary>An item dropped to a cell the pool does not hold yet (a cookie clown's place) takes it.</summary>
	void PoolAt(GameObject item, Vector3 pos)
	{
		int x, y;
		CellOf(pos, out x, out y);
		if (!InBoard(x, y) || ItemPool[x, y] != null) return;
		ItemPool[x, y] = item;
		item.GetComponent<ItemManager>().X = x;
		item.GetComponent<ItemManager>().Y = y;
	}

	/// <summary>The santa gift's drop (its CX_yuanjian event): a striped item in place of an ordinary one; then the board is checked.</summary>
	public void SantaGiftCreate()
	{
		List<Vector2> cells = NormalCells();
		if (cells.Count > 0) {
			Vector2 p = cells[Random.Range(0, cells.Count)];
			int px = (int)p.x, py = (int)p.y;
			M_ItemType type = Random.Range(0, 2) == 0 ? M_ItemType.FourMarch_Row : M_ItemType.FourMarch_Column;
			Debug.Log("santa gift gives " + type + " at " + px + "," + py);
			CreateSpecial(px, py, type, Im(px, py).m_Color);
			FloorPool[px, py].MultyCreateShine();
		}
		if (m_gameState == M_GameState.justWait) {
			m_gameState = M_GameState.waitToCheck;
			waitTime = 0.3f;
		}
	}

	/// <summary>The hen takes off: an egg (a new item) stays in its cell and it picks an ordinary item to land on; returns where.</summary>
	public Vector2 HenTakeOff(StoneManager hen)
	{
		ItemManager im = hen.m_itemManager;
		List<Vector2> cells = NormalCells();
		if (cells.Count == 0) return CellPos(im.X, im.Y);
		Vector2 p = cells[Random.Range(0, cells.Count)];
		ItemManager prey = Im((int)p.x, (int)p.y);
		FloorPool[im.X, im.Y].setState_Upper(M_SquareState.Normal);
		ItemPool[im.X, im.Y] = null;
		CreateColorItem(RandomColor(), im.X, im.Y, CellPos(im.X, im.Y)).GetComponent<ItemManager>().Punch(1);
		im.X = (int)p.x;
		im.Y = (int)p.y;
		ItemPool[im.X, im.Y] = hen.gameObject;
		FloorPool[im.X, im.Y].setState_Upper(M_SquareState.Item_Hen);
		HenPreys[hen] = prey.gameObject;
		return CellPos(im.X, im.Y);
	}

	/// <summary>The hen lands (its YJxiaoshi event): the item it picked goes.</summary>
	public void HenLand(StoneManager hen)
	{
		GameObject prey;
		if (!HenPreys.TryGetValue(hen, out prey)) return;
		HenPreys.Remove(hen);
		if (prey == null) return;
		ItemManager im = prey.GetComponent<ItemManager>();
		m_leveManager.AddScore(ItemScore);
		m_leveManager.Collect(im.m_Color);
		im.Explode(0);
	}

	/// <summary>A bomb box's count reached nothing: it goes off and the level is lost.</summary>
	public void BombBoxBlast(ItemManager box)
	{
		isBombing = true;
		Debug.Log("bomb box went off at " + box.X + "," + box.Y);
		box.Explode(0);
		Common_Expand.delayCall(this, delegate {
			isBombing = false;
			m_leveManager.EndLevel("Bomb box went off", false);
		}, 1f);
	}
}
