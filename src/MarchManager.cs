/*
 * Groups the matched cells of a 9x9 colour board, where colour 0 never matches, and names the
 * special item each group makes. FindMarches measures every horizontal and vertical run and every
 * 2x2 square. It joins the cells of each run of three or more, and of each square, into a
 * union-find set, then gathers the matched cells by root. Classify then picks each group's special
 * and the cell it goes on. MakesMatch tests a single cell on its own.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds the match groups of a board of colours (0 = nothing that matches) and the special each makes:
/// five in a line, an L/T cross, four in a row or column, a 2x2 square, or three.
/// </summary>
public class MarchManager : MonoBehaviour {

	public static MarchManager Instance;

	/// <summary>One group of matched cells; Special is Normal for a plain three.</summary>
	public class March {
		public List<Vector2> Cells = new List<Vector2>();
		public M_ItemType Special = M_ItemType.Normal;
		public Vector2 SpecialPos;
	}

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Union-find parents for the 81 cells, indexed y * 9 + x; they are reset at the start of each
	/// FindMarches call.
	/// </summary>
	int[] parent = new int[81];
	/// <summary>
	/// Path halving: each visited cell is pointed at its grandparent.
	/// </summary>
	int Root(int i) { while (parent[i] != i) i = parent[i] = parent[parent[i]]; return i; }
	void Union(int a, int b) { parent[Root(a)] = Root(b); }

	/// <summary>All groups; a group's special goes to pref1 or pref2 when it holds one (the swapped cells).</summary>
	public List<March> FindMarches(int[,] c, Vector2 pref1, Vector2 pref2)
	{
		int[,] hRun = new int[9, 9], vRun = new int[9, 9];
		bool[,] inSquare = new bool[9, 9];
		for (int i = 0; i < 81; i++) parent[i] = i;
		for (int y = 0; y < 9; y++) {
			for (int x = 0; x < 9; x++) {
				if (c[x, y] == 0) continue;
				//横向、纵向连线
				if (x == 0 || c[x - 1, y] != c[x, y]) {
					int n = 1;
					while (x + n < 9 && c[x + n, y] == c[x, y]) n++;
					for (int k = 0; k < n; k++) hRun[x + k, y] = n;
					if (n >= 3) for (int k = 1; k < n; k++) Union(y * 9 + x, y * 9 + x + k);
				}
				if (y == 0 || c[x, y - 1] != c[x, y]) {
					int n = 1;
					while (y + n < 9 && c[x, y + n] == c[x, y]) n++;
					for (int k = 0; k < n; k++) vRun[x, y + k] = n;
					if (n >= 3) for (int k = 1; k < n; k++) Union(y * 9 + x, (y + k) * 9 + x);
				}
				//方阵
				if (x < 8 && y < 8 && c[x + 1, y] == c[x, y] && c[x, y + 1] == c[x, y] && c[x + 1, y + 1] == c[x, y]) {
					inSquare[x, y] = inSquare[x + 1, y] = inSquare[x, y + 1] = inSquare[x + 1, y + 1] = true;
					Union(y * 9 + x, y * 9 + x + 1);
					Union(y * 9 + x, (y + 1) * 9 + x);
					Union(y * 9 + x, (y + 1) * 9 + x + 1);
				}
			}
		}
		Dictionary<int, March> groups = new Dictionary<int, March>();
		List<March> result = new List<March>();
		for (int y = 0; y < 9; y++) {
			for (int x = 0; x < 9; x++) {
				// A run of two that touches no square is left out.
				if (c[x, y] == 0 || (hRun[x, y] < 3 && vRun[x, y] < 3 && !inSquare[x, y])) continue;
				int r = Root(y * 9 + x);
				March m;
				if (!groups.TryGetValue(r, out m)) {
					m = new March();
					groups[r] = m;
					result.Add(m);
				}
				m.Cells.Add(new Vector2(x, y));
			}
		}
		foreach (March m in result)
			Classify(m, hRun, vRun, inSquare, pref1, pref2);
		return result;
	}

	void Classify(March m, int[,] hRun, int[,] vRun, bool[,] inSquare, Vector2 pref1, Vector2 pref2)
	{
		int maxH = 0, maxV = 0;
		Vector2 cross = M_Functions.Pos_Unavailable, square = M_Functions.Pos_Unavailable;
		List<Vector2> lineCells = new List<Vector2>();
		foreach (Vector2 p in m.Cells) {
			int h = hRun[(int)p.x, (int)p.y], v = vRun[(int)p.x, (int)p.y];
			if (h >= 3 && v >= 3) cross = p;
			if (inSquare[(int)p.x, (int)p.y] && square == M_Functions.Pos_Unavailable) square = p;
			if (h >= 3) maxH = Mathf.Max(maxH, h);
			if (v >= 3) maxV = Mathf.Max(maxV, v);
			if (h >= 3 || v >= 3) lineCells.Add(p);
		}
		int max = Mathf.Max(maxH, maxV);
		// Precedence: five beats cross, cross beats four, four beats square; a plain run of three
		// stays Normal.
		if (max >= 5) m.Special = M_ItemType.FiveMarch;
		else if (cross != M_Functions.Pos_Unavailable) m.Special = M_ItemType.CrossMarch;
		else if (max == 4) m.Special = maxH == 4 ? M_ItemType.FourMarch_Row : M_ItemType.FourMarch_Column;
		else if (square != M_Functions.Pos_Unavailable) m.Special = M_ItemType.SquareMarch;
		// Cells are listed row by row, so a four at x = 2..5 that holds neither swapped cell gets
		// lineCells.Count / 2 = 2, its special at x = 4.
		if (m.Special == M_ItemType.Normal) return;
		//特殊元件的位置：交换的格子，或者交叉点、连线中间、方阵左下
		if (m.Cells.Contains(pref1)) m.SpecialPos = pref1;
		else if (m.Cells.Contains(pref2)) m.SpecialPos = pref2;
		else if (m.Special == M_ItemType.CrossMarch) m.SpecialPos = cross;
		else if (m.Special == M_ItemType.SquareMarch) m.SpecialPos = square;
		else m.SpecialPos = lineCells[lineCells.Count / 2];
	}

	/// <summary>True when the cell (x, y) is part of a line of three or a 2x2 square.</summary>
	public bool MakesMatch(int[,] c, int x, int y)
	{
		int k = c[x, y];
		if (k == 0) return false;
		// Same-colour neighbours are counted outward; two on one axis plus the cell itself make
		// three.
		int l = 0, r = 0, d = 0, u = 0;
		while (x - l - 1 >= 0 && c[x - l - 1, y] == k) l++;
		while (x + r + 1 < 9 && c[x + r + 1, y] == k) r++;
		while (y - d - 1 >= 0 && c[x, y - d - 1] == k) d++;
		while (y + u + 1 < 9 && c[x, y + u + 1] == k) u++;
		if (l + r >= 2 || d + u >= 2) return true;
		// Tries the four 2x2 squares that have (x, y) as a corner; keeping sx and sy under 8 keeps
		// each square on the board.
		for (int dx = -1; dx <= 0; dx++)
			for (int dy = -1; dy <= 0; dy++) {
				int sx = x + dx, sy = y + dy;
				if (sx >= 0 && sy >= 0 && sx < 8 && sy < 8 && c[sx, sy] == k && c[sx + 1, sy] == k && c[sx, sy + 1] == k && c[sx + 1, sy + 1] == k)
					return true;
			}
		return false;
	}
}
