// Level play through the start program, the match rules, cascades, refills, reshuffle, last step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LevelTests : Session
{
	/// <summary>
	/// In each row no letter is next to itself, and in each column the letter alternates between
	/// Even and Odd, so alternate rows of the two never line up three of a kind.
	/// </summary>
	const string Even = "GYBVGYBVG", Odd = "BVGYBVGYB";
	static M_GamePlay G { get { return M_GamePlay.Instance; } }
	static LevelManager L { get { return LevelManager.Instance; } }
	readonly List<int> waves = new List<int>();

	string Start(int level)
	{
		// Restarts the host, so each Start, even within one test, loads the level on a fresh
		// program.
		Host.Start(true);
		return Level(level);
	}

	// The program's board tokens, row 8 first; Rows: one letter a cell
	static string[][] Board()
	{
		// Takes the first 9 lines and splits each on spaces, dropping empty tokens.
		return Host.Board().Split('\n').Take(9).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
	}

	/// <summary>
	/// Keeps only each token's first character, so a token such as "R%" counts as R.
	/// </summary>
	static string[] Rows() { return Board().Select(r => string.Concat(r.Select(t => t[0]))).ToArray(); }

	/// <summary>
	/// rows[0] is the top row, so it lands at y = rows.Length - 1; "R|R|R|R" fills column 0 from y
	/// 3 down to 0. Any letter outside GYBRVO, such as '.', gives IndexOf -1 + 1 = 0, and cells
	/// past the given rows stay 0.
	/// </summary>
	static int[,] Colours(string[] rows)
	{
		int[,] c = new int[9, 9];
		for (int i = 0; i < rows.Length; i++)
			for (int x = 0; x < rows[i].Length; x++)
				c[x, rows.Length - 1 - i] = "GYBRVO".IndexOf(rows[i][x]) + 1;
		return c;
	}

	static int Matches()
	{
		// Both swap positions are Pos_Unavailable, so this counts the matches on the current
		// board; 0 means the board has no match waiting.
		return MarchManager.Instance.FindMarches(Colours(Rows()), M_Functions.Pos_Unavailable, M_Functions.Pos_Unavailable).Count;
	}

	// Repaints the ordinary items (rows from the top) to set up a case on the running board
	static void Paint(params string[] rows)
	{
		for (int y = 0; y < 9; y++)
			for (int x = 0; x < 9; x++) {
				// Only Normal items are repainted; empty cells and specials keep their state.
				// rows[8 - y] is used because rows run top-first while y = 0 is the bottom.
				GameObject go = G.ItemPool[x, y];
				if (go != null && go.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
					go.GetComponent<ItemManager>().m_Color = (M_ItemColor)("GYBRVO".IndexOf(rows[8 - y][x]) + 1);
			}
	}

	// Runs frames until play resumes; waves gets each round of explosions' score per emptied cell
	string Settle()
	{
		// from marks the log length, so only text printed during settling is returned; score is
		// the baseline for the first wave.
		int from = Output.GetStringBuilder().Length, score = L.m_scoreInLevel;
		waves.Clear();
		for (int i = 0; i < 600 && G.m_gameState != M_GameState.playing; i++) {
			M_GameState s = G.m_gameState;
			Engine.Tick();
			// Records only on the frame where the state switches into waitToCreateNew. The score
			// gained since the last wave is divided by the empty cells: 3 cells for 60 points
			// gives 20.
			if (s == M_GameState.waitToCreateNew || G.m_gameState != M_GameState.waitToCreateNew) continue;
			waves.Add((L.m_scoreInLevel - score) / G.ItemPool.Cast<GameObject>().Count(go => go == null));
			score = L.m_scoreInLevel;
		}
		return Output.ToString().Substring(from);
	}

	static string Mask(Func<int, int, bool> on)
	{
		string s = "";
		// Rows go from y = 8 down to 0, each ending in "|"; Mask((x, y) => true) is nine
		// "xxxxxxxxx|".
		for (int y = 8; y >= 0; y--, s += "|")
			for (int x = 0; x < 9; x++) s += on(x, y) ? "x" : ".";
		return s;
	}

	// The cells the swap empties, seen on the last frame before the refill
	string Blast(string swap)
	{
		Run(swap);
		string m = null;
		for (int i = 0; i < 300; i++) {
			Engine.Tick();
			// The mask is rewritten on every frame in waitToCreateNew and the loop breaks on the
			// first frame after it, so m is the last frame before the refill, or null if that
			// state never came.
			if (G.m_gameState == M_GameState.waitToCreateNew) m = Mask((x, y) => G.ItemPool[x, y] == null);
			else if (m != null) break;
		}
		return m;
	}

	string Hinted()
	{
		// Waits 4 s idle for a "hint a,b -> c,d" line and turns it into the matching swap command.
		Match h = Regex.Match(Run("wait 4"), @"hint (\d),(\d) -> (\d),(\d)");
		Assert.True(h.Success);
		return "swap " + h.Groups[1] + " " + h.Groups[2] + " " + h.Groups[3] + " " + h.Groups[4];
	}

	[Fact]
	public void BoardFromDataSwapMatchesRefillsAndCountsSteps()
	{
		Start(5);
		// Skip(6) leaves the bottom three rows, top-first.
		Assert.Equal(new[] { Even, "BVRYBVGYB", "RRORGYBVG" }, Rows().Skip(6));
		// This swap makes no match: rows 3 and 4 stay the same and the step count stays at 10.
		Run("swap 4 4 4 5", "wait 1");
		Assert.Equal(new[] { Odd, Even }, Rows().Skip(3).Take(2));
		Assert.Equal(10, L.getSteps());
		Assert.Equal(0, L.m_scoreInLevel);
		Run("swap 2 0 3 0");
		Settle();
		Assert.Equal(20, waves[0]);
		Assert.Equal("BVROGYBVG", Rows()[8]);
		Assert.DoesNotContain('.', string.Concat(Rows()));
		Assert.Equal(9, L.getSteps());
	}

	[Fact]
	public void SquareIsMadeAndFiredAndAHintFollowsIdle()
	{
		Start(8);
		Assert.Contains("special SquareMarch at 1,1", Run("swap 2 1 1 1") + Settle());
		Assert.Equal("R%", Board()[8][1]);
		Assert.Equal(Mask((x, y) => x >= 1 && x <= 3 && y <= 1), Blast("swap 1 0 2 0"));
		Settle();
		Assert.Equal(8, L.getSteps());
		Assert.DoesNotContain("hint", Run("wait 2.5"));
		Assert.Contains("hint", Run("wait 1"));
	}

	[Fact]
	public void ADropThatLinesUpAMatchCascadesWithAComboScore()
	{
		Start(1);
		Assert.Equal(0, Matches());
		Paint(Even, Odd, Even, Odd, Even, "BVOYBVGYB", "GYBRGYBVG", "BVRYBVGYB", "OORVGYBVG");
		Run("swap 3 2 2 2");
		Settle();
		//the R column falls by three and lines up O O O in row 0: a second round at double score; no O refills
		Assert.Equal(new[] { 20, 40 }, waves.Take(2));
		Assert.DoesNotContain('O', string.Concat(Rows()));
		Assert.Equal(9, L.getSteps());
	}

	[Fact]
	public void RefillReachesEveryCellUnderTheStones()
	{
		Start(4);
		Assert.Equal(0, Matches());
		Paint(Even, Odd, Even, Odd, "GYBVRYBVG", "BVGYRVGYB", "GYBVGRBVG", Odd, Even);
		// Only the three cells of column 4 from y 2 to 4 are emptied; after settling, no "." cell
		// is left.
		Assert.Equal(Mask((x, y) => x == 4 && y >= 2 && y <= 4), Blast("swap 5 2 4 2"));
		Settle();
		Assert.DoesNotContain(".", Board().SelectMany(r => r));
	}

	[Fact]
	public void ABoardWithNoMoveIsReshuffledOnceIntoAPlayableOne()
	{
		string o = Start(14) + Settle();
		Assert.Single(Regex.Matches(o, "no move left"));
		Func<string, string> sorted = s => new string(s.OrderBy(c => c).ToArray());
		// Sorting compares the letters as a multiset: the reshuffle only moves items, so the board
		// keeps the letters of nine rows of Even and Odd in turn.
		Assert.Equal(sorted(string.Concat(Enumerable.Repeat(Even + Odd, 4)) + Even), sorted(string.Concat(Rows())));
		Assert.Equal(0, Matches());
		Hinted();
	}

	[Fact]
	public void TheLastStepEndsTheLevelAndLocksTheBoard()
	{
		Start(3);
		// Three hinted moves take the steps to 2, 1 and 0 with no Game Over printed.
		for (int step = 2; step >= 0; step--) {
			Assert.DoesNotContain("Game Over", Run(Hinted()) + Settle());
			Assert.Equal(step, L.getSteps());
		}
		//a matching swap is refused once the steps are spent
		Paint(Even, Odd, Even, Odd, Even, Odd, Even, "BVRYBVGYB", "RRBVGYBVG");
		// R falling from (2,1) to (2,0) would make RRR, but with no steps left the swap is refused
		// and row 0 stays the same.
		Assert.Contains("Game Over!", Run("swap 2 1 2 0", "wait 2"));
		Assert.Equal("RRBVGYBVG", Rows()[8]);
		Assert.True(L.isGameOver);
	}

	[Fact]
	public void SwappedSpecialsCombine()
	{
		Start(29);
		// Each Start reloads the level, so every case starts on the same board; where ItemType is
		// set by hand, the same swap is checked again with a different special.
		Assert.Equal(Mask((x, y) => x == 1 || y == 0), Blast("swap 0 0 1 0"));
		Start(29);
		G.ItemPool[0, 0].GetComponent<ItemManager>().ItemType = M_ItemType.CrossMarch;
		Assert.Equal(Mask((x, y) => x <= 2 || y <= 1), Blast("swap 0 0 1 0"));
		Start(11);
		Assert.Equal(Mask((x, y) => x >= 2 && x <= 6 && y <= 2), Blast("swap 3 0 4 0"));
		Start(12);
		string[][] b = Board();
		// The expected cells are those whose token before the swap is "B" or ".5".
		Assert.Equal(Mask((x, y) => b[8 - y][x] == "B" || b[8 - y][x] == ".5"), Blast("swap 4 0 4 1"));
		Start(12);
		G.ItemPool[4, 1].GetComponent<ItemManager>().ItemType = M_ItemType.FiveMarch;
		Assert.Equal(Mask((x, y) => true), Blast("swap 4 0 4 1"));
		Start(13);
		Assert.Equal(Mask((x, y) => true), Blast("swap 4 0 5 0"));
	}

	[Theory]
	[InlineData("GRRRG", "Normal 3")]
	[InlineData("RRR.GGG|GGG.RRR", "Normal 3,Normal 3,Normal 3,Normal 3")]
	[InlineData("..R|RRRR", "FourMarch_Row 4 @1,0")]
	[InlineData("R|R|R|R", "FourMarch_Column 4 @0,2")]
	[InlineData("R|R|RRR|G", "CrossMarch 5 @0,1")]
	[InlineData("RRR|.R.|.R.|G", "CrossMarch 5 @1,3")]
	[InlineData("RRGG|RRGG", "SquareMarch 4 @1,0,SquareMarch 4 @2,0")]
	[InlineData("RR|RR|R.", "SquareMarch 5 @0,1")]
	[InlineData("RRRRR|GG", "FiveMarch 5 @2,1")]
	[InlineData("RR.R|..R.|RGR.", "")]
	public void MatchRulesGroupTheCellsAndPickTheSpecial(string rows, string expect)
	{
		//(1, 0) is the swapped cell: a special made there stays there
		MarchManager mm = new GameObject("m").AddComponent<MarchManager>();
		int[,] c = Colours(rows.Split('|'));
		// (9,9) is off the board. For "..R|RRRR", "RRRR" sits at y 0 and holds the swapped cell
		// (1,0), so the four-match makes FourMarch_Row at 1,0.
		List<MarchManager.March> found = mm.FindMarches(c, new Vector2(1, 0), new Vector2(9, 9));
		Assert.Equal(expect, string.Join(",", found.Select(m => m.Special + " " + m.Cells.Count + (m.Special == M_ItemType.Normal ? "" : " @" + m.SpecialPos.x + "," + m.SpecialPos.y))));
		// MakesMatch must be true for exactly the cells that some found match contains.
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				Assert.Equal(found.Any(m => m.Cells.Contains(new Vector2(x, y))), mm.MakesMatch(c, x, y));
	}
}
