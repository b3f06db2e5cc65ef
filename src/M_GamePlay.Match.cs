/*
 * The board of a 9×9 match game. It converts between cell indices and local positions, builds the
 * floors and the starting items, turns a press-and-drag into a swap, finds matches, and fires
 * specials through a breadth-first explosion. It then refills by moving items down or spawning
 * them above column tops, and finds moves for hints or a reshuffle. Control passes through
 * m_gameState and waitTime: a swap sets waitToCheck, checkMatch explodes and sets waitToCreateNew,
 * and CreateNewItems refills and sets waitToCheck again, until a round with no match sets
 * waitToPlay. ItemPool and FloorPool are [x, y] grids with y growing upward, and ItemPool is
 * changed before items are animated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The board's part of M_GamePlay: floors and items, input and swaps, matches, specials, explosions,
/// drops and refills, moves and hints.
/// </summary>
public partial class M_GamePlay {

	/// <summary>
	/// Score per item; ExplodeItem multiplies it by the cascade round (soundCombo, at least 1), so
	/// an item cleared in the third round of a move scores 60.
	/// </summary>
	const int ItemScore = 20;
	/// <summary>
	/// Seconds for one swap: SwapMove advances its curve time by deltaTime / swapTime.
	/// </summary>
	private float swapTime = 0.2f;
	/// <summary>
	/// The drop slot of the latest refill; CreateNewItems cycles it through 1 .. DropSpeeds.Length
	/// - 1, so slot 0 is not taken by a refill wave.
	/// </summary>
	private int dropWave;

	#region Board helpers

	Vector3 CellPos(float x, float y)
	{
		// Cell (4, 4) sits at the origin; for example cell (0, 8) is at (-4, 4) times UnitScale.
		// Float input lets the boss centre sit between cells.
		return new Vector3((x - 4) * UnitScale, (y - 4) * UnitScale, 0);
	}

	void CellOf(Vector3 local, out int x, out int y)
	{
		// Rounds to the nearest cell; the result can fall outside 0..8, so callers check InBoard.
		x = Mathf.RoundToInt(local.x / UnitScale) + 4;
		y = Mathf.RoundToInt(local.y / UnitScale) + 4;
	}

	bool InBoard(int x, int y)
	{
		return x >= 0 && y >= 0 && x < 9 && y < 9;
	}

	ItemManager Im(int x, int y)
	{
		return ItemPool[x, y] == null ? null : ItemPool[x, y].GetComponent<ItemManager>();
	}

	//能接住下落元件的格子
	bool IsReceiver(int x, int y)
	{
		SquareManager f = FloorPool[x, y];
		// A receiver must exist, be a real floor and not be blocked.
		return f != null && !f.isEmpty && !f.isBlocked;
	}

	//能移动（交换、下落）的元件
	bool IsMovable(int x, int y)
	{
		ItemManager im = Im(x, y);
		// Items still in flight are excluded, so a falling item can be neither swapped nor moved
		// again by the refill.
		return im != null && im.IsMatchItem && FloorPool[x, y].CanMove && !flyItems.Contains(ItemPool[x, y]);
	}

	int ColorOf(ItemManager im)
	{
		// 0 means no colour in the grid: fives, non-matching items and colours outside 1..6 never
		// take part in a match.
		if (im == null || !im.IsMatchItem || im.ItemType == M_ItemType.FiveMarch) return 0;
		int c = (int)im.m_Color;
		return c >= 1 && c <= 6 ? c : 0;
	}

	int[,] ColorGrid()
	{
		int[,] c = new int[9, 9];
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				c[x, y] = ColorOf(Im(x, y));
		return c;
	}

	//可移动的普通元件所在的格子
	List<Vector2> NormalCells()
	{
		List<Vector2> cells = new List<Vector2>();
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (IsMovable(x, y) && Im(x, y).ItemType == M_ItemType.Normal) cells.Add(new Vector2(x, y));
		return cells;
	}

	int RandomColor()
	{
		// Random.Range with ints excludes its upper bound, so colours run 1..n, where n is the
		// level's count clamped to 3..prefab count; m_ColorCount 5 with 6 prefabs gives 1..5.
		return Random.Range(1, Mathf.Clamp(m_leveManager.m_ColorCount, 3, m_MultyItems.Length) + 1);
	}

	GameObject CreateItem(GameObject prefab, int x, int y, Vector3 pos)
	{
		GameObject go = Instantiate(prefab);
		go.transform.SetParent(m_transform, false);
		go.transform.localPosition = pos;
		ItemManager im = go.GetComponent<ItemManager>();
		im.X = x;
		im.Y = y;
		// Registers the object in the pool, replacing any reference already in that cell without
		// destroying it.
		ItemPool[x, y] = go;
		return go;
	}

	GameObject CreateColorItem(int color, int x, int y, Vector3 pos)
	{
		// Colour c uses prefab c - 1, matching the 1-based colours of ColorGrid.
		GameObject go = CreateItem(m_MultyItems[color - 1], x, y, pos);
		go.GetComponent<ItemManager>().m_Color = (M_ItemColor)color;
		return go;
	}

	/// <summary>A special item of the given type and colour in the cell, in place of what was there.</summary>
	GameObject CreateSpecial(int x, int y, M_ItemType type, M_ItemColor color)
	{
		// An item already exploding is not destroyed here; its own explosion finishes while the
		// new special takes its cell.
		if (ItemPool[x, y] != null && !Im(x, y).isExploding) Destroy(ItemPool[x, y]);
		// Special prefabs are indexed by item type minus one.
		GameObject go = CreateItem(m_SpecialItems[(int)type - 1], x, y, CellPos(x, y));
		ItemManager im = go.GetComponent<ItemManager>();
		im.ItemType = type;
		im.m_Color = type == M_ItemType.FiveMarch ? M_ItemColor.Color_Multy : color;
		im.Punch(1);
		return go;
	}

	#endregion

	#region Start of the level

	/// <summary>Floors and blocks from the level data; ready to start once the loading overlay is gone.</summary>
	IEnumerator initFloor()
	{
		// Every drop slot starts at the minimum speed.
		for (int k = 0; k < DropSpeeds.Length; k++) DropSpeeds[k] = minDropSpeed;
		for (int x = 0; x < 9; x++) {
			for (int y = 0; y < 9; y++) {
				GameObject floor = Instantiate(m_Floors[(x + y) % m_Floors.Length]);
				floor.transform.SetParent(m_transform, false);
				// Floors are pushed 10 units back in z so items draw in front of them.
				floor.transform.localPosition = CellPos(x, y) + Vector3.forward * 10;
				SquareManager sq = floor.GetComponent<SquareManager>();
				FloorPool[x, y] = sq;
				M_SquareState up = m_leveManager.m_Upper[x, y];
				sq.setState(up, m_leveManager.m_Lower[x, y]);
				// Empty floors still let falling items pass through them (RefillStep's CanPass
				// check).
				if (up == M_SquareState.Empty) sq.SetSquareCanPass();
				CreateBlock(x, y, up, false);
			}
		}
		CreatePieces();
		InitBoss();
		InitTools();
		SkeletonAnimation loading = LoadingCanvas.transform.FindChild("Scaler").FindChild("Loading").GetComponent<SkeletonAnimation>();
		// The board becomes ready only after the loading overlay's "TC" animation has had time to
		// play.
		yield return new WaitForSeconds(Common_Expand.getDuration(loading.state, "TC"));
		isReadyToStart = true;
	}

	/// <summary>Items on every floor: the level's fixed ones, the rest random with no match and at least one move.</summary>
	void initItems()
	{
		string[] rows = m_leveManager.m_ItemRows;
		int[,] c = new int[9, 9];
		// Up to 100 random layouts are tried until one has a move; after the last try that layout
		// stays even without one.
		for (int tries = 0; tries < 100; tries++) {
			for (int y = 0; y < 9; y++) {
				for (int x = 0; x < 9; x++) {
					c[x, y] = 0;
					// Skipped: empty and boss floors, blocked floors unless the block is a lock,
					// and cells already holding a block or piece.
					if (FloorPool[x, y].isEmpty || FloorPool[x, y].isBossPosition || FloorPool[x, y].isBlocked && !FloorPool[x, y].isLock || ItemPool[x, y] != null) continue;
					// A letter's position in "GYBRVO" plus one is the cell's fixed colour; any
					// other character returns -1 and leaves the cell random.
					int fixedColor = rows == null ? -1 : "GYBRVO".IndexOf(rows[y][x]);
					if (fixedColor >= 0) {
						c[x, y] = fixedColor + 1;
						continue;
					}
					// Up to 20 picks until the colour makes no match; if all 20 match, the last
					// pick stays.
					for (int pick = 0; pick < 20 && (c[x, y] == 0 || m_marchManager.MakesMatch(c, x, y)); pick++)
						c[x, y] = RandomColor();
				}
			}
			// A fixed layout is accepted on the first pass; FindMoves with no list only tests the
			// colour grid.
			if (rows != null || FindMoves(c, null)) break;
		}
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (c[x, y] > 0) CreateColorItem(c[x, y], x, y, CellPos(x, y)).GetComponent<ItemManager>().Punch(0);
		foreach (int[] s in m_leveManager.m_StartSpecials)
			CreateSpecial(s[0], s[1], (M_ItemType)s[2], Im(s[0], s[1]) != null ? Im(s[0], s[1]).m_Color : M_ItemColor.Color_G);
		isCheckTags = true;
		isClick = true;
		isReadyToHint = false;
		m_gameState = M_GameState.waitToPlay;
		waitTime = 0.3f;
	}

	#endregion

	#region Input and swap

	void GetInput()
	{
		// With no steps left, input is ignored entirely.
		if (m_leveManager.getSteps() < 1) return;
		Vector3 local = m_transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		if (Input.GetMouseButtonDown(0)) {
			// During the guide, a press outside the guided position is dropped.
			if (m_leveManager.isGuiding && !m_leveManager.CheckGuidePos(m_transform.TransformPoint(local))) return;
			stopHintAnimation();
			isReadyToHint = false;
			int x, y;
			CellOf(local, out x, out y);
			// Only a movable item can be picked; a press off the board or on a block leaves
			// nothing to drag.
			currentItem = InBoard(x, y) && IsMovable(x, y) ? ItemPool[x, y] : null;
			currentPositionByIndex = new Vector2(x, y);
			StartPos = local;
			return;
		}
		if (currentItem == null || !(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))) return;
		Vector2 d = (Vector2)local - StartPos;
		// A drag shorter than 0.4 of a cell is not a swap, and releasing there cancels the pick.
		if (Mathf.Max(Mathf.Abs(d.x), Mathf.Abs(d.y)) < UnitScale * 0.4f) {
			if (Input.GetMouseButtonUp(0)) currentItem = null;
			return;
		}
		// The larger axis of the drag picks the direction; a drag of (0.3, -0.9) cells gives (0,
		// -1).
		moveDirection = Mathf.Abs(d.x) > Mathf.Abs(d.y) ? new Vector2(Mathf.Sign(d.x), 0) : new Vector2(0, Mathf.Sign(d.y));
		Vector2 tar = currentPositionByIndex + moveDirection;
		// Cleared before the swap so one drag makes at most one swap.
		currentItem = null;
		if (InBoard((int)tar.x, (int)tar.y) && IsMovable((int)tar.x, (int)tar.y))
			StartCoroutine(SwapItems(currentPositionByIndex, tar));
	}

	/// <summary>Moves a to b and b to a along the swap curves (advance: the way back of a swap that made nothing).</summary>
	IEnumerator SwapMove(Transform a, Transform b, Vector3 pa, Vector3 pb, bool advance)
	{
		// Layer 101 draws the dragged item over the other during the swap.
		a.GetComponent<ItemManager>().SetItemLayer(101);
		for (float t = 0; ; t += Time.deltaTime / swapTime) {
			// Clamping makes the last frame land exactly on the curves' end.
			float k = Mathf.Min(t, 1f);
			a.localPosition = Vector3.Lerp(pa, pb, (advance ? Curve_SwapItem_Advance_Move_Down : Curve_SwapItem_Move_Up).Evaluate(k));
			b.localPosition = Vector3.Lerp(pb, pa, (advance ? Curve_SwapItem_Advance_Move_Down : Curve_SwapItem_Move_Down).Evaluate(k));
			a.localScale = Vector3.one * (advance ? Curve_SwapItem_Advance_Scale_Up : Curve_SwapItem_Scale_Up).Evaluate(k);
			b.localScale = Vector3.one * (advance ? Curve_SwapItem_Advance_Scale_Down : Curve_SwapItem_Scale_Down).Evaluate(k);
			b.localRotation = Quaternion.Euler(0, 0, advance ? Curve_SwapItem_Advance_Rotate_Down.Evaluate(k) : 0);
			if (k >= 1f) break;
			yield return null;
		}
		a.GetComponent<ItemManager>().SetItemLayer(100);
	}

	IEnumerator SwapItems(Vector2 a, Vector2 b)
	{
		// justWait keeps play frozen while the swap animates.
		m_gameState = M_GameState.justWait;
		soundCombo = 0;
		ScoreManager.Instance.resetCombos();
		int ax = (int)a.x, ay = (int)a.y, bx = (int)b.x, by = (int)b.y;
		GameObject ga = ItemPool[ax, ay], gb = ItemPool[bx, by];
		currentPositionByIndex = a;
		targetPositionByIndex = b;
		yield return StartCoroutine(SwapMove(ga.transform, gb.transform, CellPos(ax, ay), CellPos(bx, by), false));
		// The pool is updated only after the animation, and SetCell snaps both items onto their
		// cells.
		SetCell(ga, bx, by);
		SetCell(gb, ax, ay);
		ItemManager ia = ga.GetComponent<ItemManager>(), ib = gb.GetComponent<ItemManager>();
		// The order matters: a five with any item goes to FiveMarchSwap, so CombineSpecials sees
		// only pairs without a five.
		if (ia.ItemType == M_ItemType.FiveMarch || ib.ItemType == M_ItemType.FiveMarch) {
			FiveMarchSwap(ia.ItemType == M_ItemType.FiveMarch ? ia : ib, ia.ItemType == M_ItemType.FiveMarch ? ib : ia);
		} else if (ia.IsSpecial && ib.IsSpecial) {
			CombineSpecials(ia, ib);
		} else if (m_marchManager.FindMarches(ColorGrid(), a, b).Count > 0) {
			UseStep();
			m_gameState = M_GameState.waitToCheck;
			waitTime = 0;
		} else if (ia.IsSpecial || ib.IsSpecial) {
			//特殊元件换位即爆
			UseStep();
			// The items have traded places, so a special that started at a now stands at b.
			ExplodeCells(new List<Vector2> { ia.IsSpecial ? b : a }, null);
			m_gameState = M_GameState.waitToCreateNew;
			waitTime = 0.1f;
		} else {
			//无消除，换回
			yield return StartCoroutine(SwapMove(ga.transform, gb.transform, CellPos(bx, by), CellPos(ax, ay), true));
			SetCell(ga, ax, ay);
			SetCell(gb, bx, by);
			ga.transform.localRotation = gb.transform.localRotation = Quaternion.identity;
			m_gameState = M_GameState.playing;
		}
	}

	void SetCell(GameObject go, int x, int y)
	{
		ItemPool[x, y] = go;
		ItemManager im = go.GetComponent<ItemManager>();
		im.X = x;
		im.Y = y;
		go.transform.localPosition = CellPos(x, y);
	}

	void UseStep()
	{
		m_leveManager.UseStep();
		gameoverWaitTime = 0.5f;
		CheckTags();
	}

	/// <summary>Arms the once-a-move checks of the blockers for the next wait before play.</summary>
	void CheckTags()
	{
		isChangeBombPower = false;
		isScoreched = true;
		isGrow = false;
		isGrassGrow = true;
		isCookieClownFlyChecked = false;
		isPearlCloseChecked = false;
		IsBossBeenHurt = false;
	}

	#endregion

	#region Matches and explosions

	void checkMatch()
	{
		// The swap cells are cleared after the first check, so cascade matches are not tied to
		// them.
		List<MarchManager.March> marches = m_marchManager.FindMarches(ColorGrid(), currentPositionByIndex, targetPositionByIndex);
		currentPositionByIndex = targetPositionByIndex = M_Functions.Pos_Unavailable;
		// No match ends the cascade: harvest goes on, or the goal is checked and play resumes.
		if (marches.Count == 0) {
			//本轮结束
			isReadyToEvaluateCombos = true;
			soundCombo = 0;
			if (isHarvest) {
				HarvestStep();
				return;
			}
			if (m_leveManager.IsGoalDone())
				m_leveManager.EndLevel("Level complete", true);
			m_gameState = M_GameState.waitToPlay;
			waitTime = 0;
			return;
		}
		// soundCombo counts the rounds of this cascade and multiplies item scores.
		soundCombo++;
		List<Vector2> cells = new List<Vector2>();
		foreach (MarchManager.March m in marches) {
			cells.AddRange(m.Cells);
			ScoreManager.Instance.addCombos();
		}
		M_ItemColor[] colors = new M_ItemColor[marches.Count];
		// Colours are read before ExplodeCells empties the cells.
		for (int k = 0; k < marches.Count; k++) colors[k] = Im((int)marches[k].Cells[0].x, (int)marches[k].Cells[0].y).m_Color;
		ExplodeCells(cells, null);
		MatchHits(marches, colors);
		for (int k = 0; k < marches.Count; k++) {
			MarchManager.March m = marches[k];
			if (m.Special == M_ItemType.Normal) continue;
			Debug.Log("special " + m.Special + " at " + m.SpecialPos.x + "," + m.SpecialPos.y);
			// Specials are made after the explosion has emptied their cells, so the new special is
			// not caught in its own blast.
			CreateSpecial((int)m.SpecialPos.x, (int)m.SpecialPos.y, m.Special, colors[k]);
		}
		m_gameState = M_GameState.waitToCreateNew;
		waitTime = 0.1f;
	}

	/// <summary>The cells a special clears when it goes off.</summary>
	List<Vector2> Pattern(ItemManager im)
	{
		List<Vector2> cells = new List<Vector2>();
		int x = im.X, y = im.Y;
		switch (im.ItemType) {
		// extra 0 and count 1 give only the item's own row; cells off the board are dropped later
		// by ExplodeCells.
		case M_ItemType.FourMarch_Row: AddLines(cells, x, y, 0, 1, false); break;
		case M_ItemType.FourMarch_Column: AddLines(cells, x, y, 0, 1, true); break;
		case M_ItemType.CrossMarch: AddLines(cells, x, y, 0, 1, false); AddLines(cells, x, y, 0, 1, true); break;
		case M_ItemType.SquareMarch: AddArea(cells, x, y, 1); break;
		case M_ItemType.FiveMarch:
			//被波及的五消：清除盘面最多的颜色
			int[] count = new int[7];
			int[,] c = ColorGrid();
			int best = 1;
			// count[0] gathers uncoloured cells and is never compared, as the search starts at
			// colour 1; ties keep the lower colour.
			foreach (int k in c) count[k]++;
			for (int k = 1; k < 7; k++) if (count[k] > count[best]) best = k;
			AddColor(cells, (M_ItemColor)best);
			break;
		}
		return cells;
	}

	//横向(或纵向)的若干行
	void AddLines(List<Vector2> cells, int x, int y, int extra, int count, bool column)
	{
		// Rows run from -extra to count + extra - 1 around the item; extra 1 and count 1 give
		// three rows, y - 1 to y + 1.
		for (int w = -extra; w < count + extra; w++)
			for (int k = 0; k < 9; k++)
				cells.Add(column ? new Vector2(x + w, k) : new Vector2(k, y + w));
	}

	void AddArea(List<Vector2> cells, int x, int y, int r)
	{
		// A square of side 2r + 1; r = 1 gives 3×3 and r = 2 gives 5×5.
		for (int dx = -r; dx <= r; dx++)
			for (int dy = -r; dy <= r; dy++)
				cells.Add(new Vector2(x + dx, y + dy));
	}

	void AddColor(List<Vector2> cells, M_ItemColor color)
	{
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (ColorOf(Im(x, y)) == (int)color) cells.Add(new Vector2(x, y));
	}

	/// <summary>Explodes the cells; a special among them fires its pattern too (except those in noFire).</summary>
	void ExplodeCells(List<Vector2> seeds, List<GameObject> noFire)
	{
		Queue<Vector2> queue = new Queue<Vector2>(seeds);
		// Breadth-first search; done stops a cell from being handled twice, so specials hitting
		// each other cannot loop.
		HashSet<Vector2> done = new HashSet<Vector2>();
		List<Vector2> order = new List<Vector2>();
		while (queue.Count > 0) {
			Vector2 p = queue.Dequeue();
			int x = (int)p.x, y = (int)p.y;
			if (!InBoard(x, y) || done.Contains(p)) continue;
			done.Add(p);
			ItemManager im = Im(x, y);
			// A non-matching item (a block or piece) stays in done without exploding, so HitBlocks
			// still hits it.
			if (im == null || !im.IsMatchItem) continue;
			order.Add(p);
			// noFire lets the two combined specials go without adding their own patterns.
			if (im.IsSpecial && (noFire == null || !noFire.Contains(im.gameObject))) {
				ScoreManager.Instance.addCombos();
				foreach (Vector2 q in Pattern(im)) queue.Enqueue(q);
			}
		}
		Vector2 center = seeds.Count > 0 ? seeds[0] : Vector2.zero;
		foreach (Vector2 p in order)
			ExplodeItem((int)p.x, (int)p.y, 0.02f * Vector2.Distance(p, center));
		HitBlocks(done);
	}

	/// <summary>Takes the item off the board: score, goal, explosion.</summary>
	void ExplodeItem(int x, int y, float delay)
	{
		ItemManager im = Im(x, y);
		// A lock takes the hit instead, and the item stays in the pool.
		if (im == null || im.isExploding || ItemHit(x, y, im)) return;
		ItemPool[x, y] = null;
		HitBoss(x, y);
		m_leveManager.AddScore(ItemScore * Mathf.Max(1, soundCombo));
		m_leveManager.Collect(im.m_Color);
		im.Explode(delay);
	}

	public void ExplodeItemAt(int x, int y)
	{
		if (InBoard(x, y)) ExplodeCells(new List<Vector2> { new Vector2(x, y) }, null);
	}

	/// <summary>Two specials swapped together: one bigger blast at the target cell.</summary>
	void CombineSpecials(ItemManager a, ItemManager b)
	{
		UseStep();
		List<Vector2> cells = new List<Vector2> { new Vector2(a.X, a.Y), new Vector2(b.X, b.Y) };
		// After the swap, a stands on the target cell, so the blast is centred there.
		int x = a.X, y = a.Y;
		bool aSquare = a.ItemType == M_ItemType.SquareMarch, bSquare = b.ItemType == M_ItemType.SquareMarch;
		// Two squares give a 5×5 area; a square or cross with anything gives three rows and three
		// columns; two line specials give one row and one column.
		if (aSquare && bSquare)
			AddArea(cells, x, y, 2);
		else if (aSquare || bSquare || a.ItemType == M_ItemType.CrossMarch || b.ItemType == M_ItemType.CrossMarch) {
			AddLines(cells, x, y, 1, 1, false);
			AddLines(cells, x, y, 1, 1, true);
		} else {
			AddLines(cells, x, y, 0, 1, false);
			AddLines(cells, x, y, 0, 1, true);
		}
		Debug.Log("combine " + a.ItemType + " + " + b.ItemType + " at " + x + "," + y);
		ExplodeCells(cells, new List<GameObject> { a.gameObject, b.gameObject });
		m_gameState = M_GameState.waitToCreateNew;
		waitTime = 0.1f;
	}

	/// <summary>A five swapped: with a colour it clears that colour, with a special it turns that colour into it, with a five the board.</summary>
	void FiveMarchSwap(ItemManager five, ItemManager other)
	{
		UseStep();
		m_FiveMarchMultyExploList.Clear();
		// The five's own cell comes first, so the lightning starts from it.
		m_FiveMarchMultyExploList.Add(new Vector2(five.X, five.Y));
		List<Vector2> cells = new List<Vector2>();
		// Five with five clears every cell of the board.
		if (other.ItemType == M_ItemType.FiveMarch) {
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					cells.Add(new Vector2(x, y));
		} else {
			m_FiveMarchColor = other.m_Color;
			AddColor(cells, m_FiveMarchColor);
			if (other.IsSpecial) {
				// Every non-special item of that colour becomes the same special; each fires its
				// pattern when the list reaches it.
				foreach (Vector2 p in cells)
					if (!Im((int)p.x, (int)p.y).IsSpecial) CreateSpecial((int)p.x, (int)p.y, other.ItemType, m_FiveMarchColor);
			}
		}
		Debug.Log("five with " + other.ItemType + " " + other.m_Color);
		foreach (Vector2 p in cells)
			if (p != new Vector2(five.X, five.Y)) m_FiveMarchMultyExploList.Add(p);
		// The cells are only listed here; doFiveMarchMultyExplosionList fires them one by one.
		isInFiveMarchExplosion = true;
		m_gameState = M_GameState.waitToCreateNew;
		waitTime = 0.1f;
	}

	/// <summary>Fires the five's list one by one with its lightning; explosionCount holds 1 for it until done.</summary>
	IEnumerator doFiveMarchMultyExplosionList()
	{
		isInFiveMarchExplosion = false;
		// Each bolt is placed halfway between the five and its target.
		Vector3 from = m_FiveMarchMultyExploList.Count > 0 ? CellPos(((Vector2)m_FiveMarchMultyExploList[0]).x, ((Vector2)m_FiveMarchMultyExploList[0]).y) : Vector3.zero;
		// A copy is iterated, since the yield lets other code run while the list is in use.
		foreach (Vector2 p in m_FiveMarchMultyExploList.ToArray()) {
			ItemManager im = Im((int)p.x, (int)p.y);
			if (im == null || im.isExploding) continue;
			if (m_lightning != null) {
				GameObject light = Instantiate(m_lightning, m_transform.TransformPoint((from + CellPos(p.x, p.y)) / 2), Quaternion.identity) as GameObject;
				Destroy(light, 0.3f);
			}
			// A five in the list goes alone, with no colour pattern; other cells go through
			// ExplodeCells so their specials fire.
			if (im.ItemType == M_ItemType.FiveMarch)
				ExplodeItem(im.X, im.Y, 0);
			else
				ExplodeCells(new List<Vector2> { p }, null);
			yield return new WaitForSeconds(0.05f);
		}
		m_FiveMarchMultyExploList.Clear();
		explosionCount--;
	}

	#endregion

	#region Drops and refill

	/// <summary>One step of the refill: moves one item down (or diagonally past a block), or spawns one at a column's top. False when nothing can move.</summary>
	bool RefillStep(bool apply, Dictionary<GameObject, List<Vector3>> paths, int[] spawned)
	{
		// A diagonal move is tried only when no straight drop or spawn is possible anywhere on the
		// board.
		for (int diagonal = 0; diagonal < 2; diagonal++) {
			// Scanning from the bottom row fills lower cells first; each call makes one move and
			// returns.
			for (int y = 0; y < 9; y++) {
				for (int x = 0; x < 9; x++) {
					if (!IsReceiver(x, y) || ItemPool[x, y] != null) continue;
					int sx = x, sy = y + 1;
					if (diagonal == 0) {
						while (sy <= m_leveManager.ColumnTopLine[x] && FloorPool[x, sy].isEmpty && FloorPool[x, sy].CanPass) sy++;
						if (sy > m_leveManager.ColumnTopLine[x]) {
							if (!apply) return true;
							// Spawns in one column stack above the top line: with a top line of 8,
							// the first starts at y 9 and the second at y 10.
							Vector3 start = CellPos(x, m_leveManager.ColumnTopLine[x] + 1 + spawned[x]++);
							GameObject go = CreateColorItem(RandomColor(), x, y, start);
							paths[go] = new List<Vector3> { CellPos(x, y) };
							return true;
						}
					} else {
						//上方被挡住：从斜上方补位
						sx = InBoard(x - 1, sy) && IsMovable(x - 1, sy) ? x - 1 : x + 1;
					}
					if (!InBoard(sx, sy) || !IsMovable(sx, sy)) continue;
					// With apply false the call only reports that a move exists.
					if (!apply) return true;
					GameObject item = ItemPool[sx, sy];
					ItemPool[sx, sy] = null;
					ItemPool[x, y] = item;
					ItemManager im = item.GetComponent<ItemManager>();
					im.X = x;
					im.Y = y;
					// The path collects every cell the item passes, so one drop animation covers
					// several moves.
					if (!paths.ContainsKey(item)) paths[item] = new List<Vector3>();
					paths[item].Add(CellPos(x, y));
					return true;
				}
			}
		}
		return false;
	}

	IEnumerator CreateNewItems()
	{
		//每一波下落占用一个加速槽
		dropWave = dropWave % (DropSpeeds.Length - 1) + 1;
		DropSpeedIndex = dropWave;
		DropSpeeds[dropWave] = minDropSpeed;
		Dictionary<GameObject, List<Vector3>> paths = new Dictionary<GameObject, List<Vector3>>();
		int[] spawned = new int[9];
		// Every pool change is made before any item starts to move.
		while (RefillStep(true, paths, spawned)) { }
		foreach (KeyValuePair<GameObject, List<Vector3>> p in paths)
			DropItemDown2(p.Key, p.Value.ToArray(), dropWave);
		while (flyItems.Count > 0) yield return null;
		m_gameState = M_GameState.waitToCheck;
		waitTime = 0.05f;
	}

	/// <summary>Drops the item along the path (board positions) at the accelerating speed of its drop slot.</summary>
	public void DropItemDown2(GameObject item, Vector3[] path, int slot)
	{
		flyItems.Add(item);
		// Puts the item in the pool at its last cell, only if that cell is on the board and still
		// free.
		PoolAt(item, path[path.Length - 1]);
		StartCoroutine(DropAlong(item, path, Mathf.Clamp(slot, 0, DropSpeeds.Length - 1)));
	}

	IEnumerator DropAlong(GameObject item, Vector3[] path, int slot)
	{
		Transform t = item.transform;
		foreach (Vector3 target in path) {
			// A destroyed item stops its drop.
			while (item != null) {
				Vector3 d = target - t.localPosition;
				float step = DropSpeeds[slot] * m_leveManager.m_Rate * Time.deltaTime;
				// The item snaps to the target once within one frame's step, so it never
				// overshoots.
				if (d.magnitude <= step) {
					t.localPosition = target;
					break;
				}
				t.localPosition += d / d.magnitude * step;
				yield return null;
			}
		}
		flyItems.Remove(item);
		if (item != null) item.GetComponent<ItemManager>().Punch(0);
	}

	/// <summary>Sends the board to refill when an empty floor can be filled.</summary>
	void CheckeEmpty()
	{
		// A probe only; the refill itself waits until nothing is flying or exploding.
		if (flyItems.Count == 0 && explosionCount <= 0 && RefillStep(false, null, null)) {
			m_gameState = M_GameState.waitToCreateNew;
			waitTime = 0;
		}
	}

	#endregion

	#region Moves and hints

	/// <summary>True when the board has a move; fills moves (pairs of cells) when given.</summary>
	bool FindMoves(int[,] c, ArrayList moves)
	{
		bool found = false;
		for (int x = 0; x < 9; x++) {
			for (int y = 0; y < 9; y++) {
				// When listing hints, colourless movable cells are kept so that specials count as
				// moves.
				if (c[x, y] == 0 && (moves == null || !IsMovable(x, y))) continue;
				for (int dir = 0; dir < 2; dir++) {
					// Only the right and upper neighbours are tested, so each pair is checked
					// once.
					int tx = x + (dir == 0 ? 1 : 0), ty = y + (dir == 1 ? 1 : 0);
					if (!InBoard(tx, ty)) continue;
					bool ok;
					if (moves != null) {
						if (!IsMovable(x, y) || !IsMovable(tx, ty)) continue;
						// Any special next to another movable item is a move.
						ok = Im(x, y).IsSpecial || Im(tx, ty).IsSpecial;
					} else {
						if (c[tx, ty] == 0 || FloorPool[x, y].isBlocked || FloorPool[tx, ty].isBlocked) continue;
						ok = false;
					}
					// The colours are swapped in the grid, tested and swapped back, so the grid is
					// left as it was.
					if (!ok && c[x, y] != 0 && c[tx, ty] != 0) {
						int k = c[x, y];
						c[x, y] = c[tx, ty];
						c[tx, ty] = k;
						ok = m_marchManager.MakesMatch(c, x, y) || m_marchManager.MakesMatch(c, tx, ty);
						c[tx, ty] = c[x, y];
						c[x, y] = k;
					}
					if (!ok) continue;
					found = true;
					if (moves == null) return true;
					moves.Add(new Vector2[] { new Vector2(x, y), new Vector2(tx, ty) });
				}
			}
		}
		return found;
	}

	void checkNextMove()
	{
		if (flyItems.Count > 0 || explosionCount > 0) return;
		m_SortExchange.Clear();
		// A board with no move is reshuffled before hints start.
		if (!FindMoves(ColorGrid(), m_SortExchange)) {
			ResetItems();
			return;
		}
		isReadyToHint = true;
		waitHintTime = HintTime;
		HintIntervalTime = 0;
	}

	/// <summary>No move left: the ordinary items change places until there is a move and no match.</summary>
	void ResetItems()
	{
		Debug.Log("no move left: reshuffle");
		// Only ordinary movable items are reshuffled; specials and blocks keep their cells.
		List<Vector2> cells = NormalCells();
		List<GameObject> items = new List<GameObject>();
		foreach (Vector2 p in cells) items.Add(ItemPool[(int)p.x, (int)p.y]);
		//逐格放入不成消除的元件，直到有可走的一步
		for (int tries = 0; tries < 50; tries++) {
			List<GameObject> pool = new List<GameObject>(items);
			int[,] c = ColorGrid();
			// These cells are cleared so each placement is tested only against items already
			// placed.
			foreach (Vector2 p in cells) c[(int)p.x, (int)p.y] = 0;
			for (int k = 0; k < cells.Count; k++) {
				// The search starts at a random item and walks the pool for one that makes no
				// match; if every item matches, the last one tried is placed.
				int x = (int)cells[k].x, y = (int)cells[k].y, start = Random.Range(0, pool.Count), pick = start;
				for (int n = 0; n < pool.Count; n++) {
					pick = (start + n) % pool.Count;
					c[x, y] = ColorOf(pool[pick].GetComponent<ItemManager>());
					if (!m_marchManager.MakesMatch(c, x, y)) break;
				}
				c[x, y] = ColorOf(pool[pick].GetComponent<ItemManager>());
				items[k] = pool[pick];
				pool.RemoveAt(pick);
			}
			// The shuffle is accepted once it has no match and has a move; after 50 tries the last
			// shuffle stays.
			if (m_marchManager.FindMarches(c, M_Functions.Pos_Unavailable, M_Functions.Pos_Unavailable).Count == 0 && FindMoves(c, null)) break;
		}
		// The pool is updated at once, and the items then slide to their new cells over 0.4 s.
		for (int k = 0; k < cells.Count; k++) ItemPool[(int)cells[k].x, (int)cells[k].y] = items[k];
		for (int k = 0; k < cells.Count; k++) {
			ItemManager im = items[k].GetComponent<ItemManager>();
			im.X = (int)cells[k].x;
			im.Y = (int)cells[k].y;
			// DOMove works in world space, hence TransformPoint.
			items[k].transform.DOMove(m_transform.TransformPoint(CellPos(im.X, im.Y)), 0.4f).SetEase(Ease.InOutQuad);
		}
		isReadyToHint = false;
		m_gameState = M_GameState.waitToCheck;
		waitTime = 0.5f;
	}

	void hintNextMove()
	{
		if (m_SortExchange.Count == 0) return;
		Vector2[] move = (Vector2[])m_SortExchange[0];
		foreach (Vector2 p in move)
			if (Im((int)p.x, (int)p.y) != null) Im((int)p.x, (int)p.y).SetHint(true);
		HintIntervalTime = HintTime;
		Debug.Log("hint " + move[0].x + "," + move[0].y + " -> " + move[1].x + "," + move[1].y);
	}

	void stopHintAnimation()
	{
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (Im(x, y) != null) Im(x, y).SetHint(false);
	}

	#endregion

	#region Ice cream

	/// <summary>The ice cream's blast takes the items next to it.</summary>
	public void IceCreamBlast(Transform iceCream)
	{
		Vector3 local = m_transform.InverseTransformPoint(iceCream.position);
		int x, y;
		CellOf(local, out x, out y);
		// Neighbours off the board are dropped by ExplodeCells.
		ExplodeCells(new List<Vector2> { new Vector2(x + 1, y), new Vector2(x - 1, y), new Vector2(x, y + 1), new Vector2(x, y - 1) }, null);
	}

	#endregion
}
