// Blockers: each family in its level through the program, then their rules.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads a numbered level with Level and plays it through Run commands and direct calls
/// on the singletons. It then checks floors, items and collect goals on the 9 by 9 board, indexed
/// (column, row).
/// </summary>
public class BlockerTests : Session
{
	static M_GamePlay G { get { return M_GamePlay.Instance; } }
	/// <summary>
	/// Floor square at column x, row y; both run 0..8.
	/// </summary>
	static SquareManager F(int x, int y) { return G.FloorPool[x, y]; }
	/// <summary>
	/// Null for an empty cell, else the ItemManager of the object in that cell.
	/// </summary>
	static ItemManager I(int x, int y) { return G.ItemPool[x, y] == null ? null : G.ItemPool[x, y].GetComponent<ItemManager>(); }
	/// <summary>
	/// What is still to collect of goal i; the tests watch it fall as blockers are taken.
	/// </summary>
	static int Goal(int i) { return LevelManager.Instance.m_CollectCounts[i]; }
	/// <summary>
	/// Moves left; a refused swap leaves it unchanged, as the first test shows.
	/// </summary>
	static int Steps { get { return LevelManager.Instance.getSteps(); } }

	// Each level's first move: 5,2 <-> 5,3 matches row 3, columns 3..5, right under the blocker(s) at (3..5, 4).
	string Match() { return Run("swap 5 2 5 3") + Settle(); }

	/// <summary>
	/// Waits half a second, then keeps waiting in half-second steps, at most 30 more (15 s), until
	/// the game is back in the playing state; if it never gets there the log is still returned and
	/// only the test's own asserts catch it.
	/// </summary>
	string Settle()
	{
		string log = Run("wait 0.5");
		for (int i = 0; i < 30 && G.m_gameState != M_GameState.playing; i++) log += Run("wait 0.5");
		return log;
	}

	[Fact]
	public void StonesStepDownAndFrozenFloorsCrack()
	{
		Level(17);
		// A swap into the blocker at (4,4) must be refused: the count is still 20 here, and only
		// the real match takes it to 19.
		Run("swap 4 3 4 4");
		Assert.Equal(20, Steps);
		Match();
		Assert.Equal(19, Steps);
		Assert.Equal(M_SquareState.Block1, F(3, 4).SquareState);
		Assert.Equal(M_SquareState.Block2, F(4, 4).SquareState);
		Assert.Equal(M_ItemType.Stone, I(4, 4).ItemType);
		Assert.Equal(M_SquareState.Normal, F(5, 4).SquareState);
		Assert.Equal(M_ItemType.Normal, I(5, 4).ItemType);
		// The frozen layer lies under the matched row itself: (3,3) keeps one layer while (5,3) is
		// cleared.
		Assert.Equal(M_SquareState.Frozen1, F(3, 3).SquareState_Down);
		Assert.Equal(M_SquareState.Normal, F(5, 3).SquareState_Down);
		// Exactly two stone managers still hold a stone, and both sit at local height 0 once the
		// board has settled.
		Assert.Equal(2, G.GetComponentsInChildren<StoneManager>().Count(s => s.m_itemManager.ItemType == M_ItemType.Stone && s.transform.localPosition.y == 0));
	}

	[Fact]
	public void LocksHoldTheirItemAndCookiesCount()
	{
		Level(18);
		// At the start the first goal equals the number of cookie floors, whether one or two
		// layers thick.
		Assert.Equal(Goal(0), G.FloorPool.Cast<SquareManager>().Count(f => f.SquareState_Down == M_SquareState.Cookie1 || f.SquareState_Down == M_SquareState.Cookie2));
		Assert.Contains("R@", Run("show"));
		// Kept so the test can show the lock holds the very same object through the match and
		// after the lock breaks.
		ItemManager locked = I(4, 3);
		// Both swaps take the locked cell, so neither may spend a step.
		Run("swap 4 3 4 2", "swap 3 3 4 3");
		Assert.Equal(20, Steps);
		Assert.Null(G.ItemPool[0, 8]);
		Assert.True(F(4, 8).isBlocked);
		Match();
		Assert.Same(locked, I(4, 3));
		Assert.Equal(M_SquareState.Lock1, F(4, 3).SquareState);
		// The match beside the lock weakens it to Lock1 and takes one layer from the cookie under
		// (5,3), leaving 4 of the goal.
		Assert.Equal(M_SquareState.Cookie1, F(5, 3).SquareState_Down);
		Assert.Equal(4, Goal(0));
		// A direct hit breaks the last lock stage; the item stays in place but can now be moved.
		G.ExplodeItemAt(4, 3);
		Assert.Equal(M_SquareState.Normal, F(4, 3).SquareState);
		Assert.Same(locked, I(4, 3));
		Assert.True(F(4, 3).CanMove);
	}

	[Fact]
	public void BooksStepDownAndAreCollectedOnlyWhenTheLevelNeedsThem()
	{
		Level(19);
		Match();
		Assert.Equal(2, Goal(0));
		Assert.Equal(M_SquareState.Book2, F(4, 4).SquareState);
		// Only the book at (4,4), hit by the match, gains a power of 1; the stone manager at (5,4)
		// stays at 0.
		Assert.Equal(1, I(4, 4).GetComponent<StoneManager>().BookPower);
		Assert.Equal(M_SquareState.Normal, F(5, 4).SquareState);
		Assert.Equal(0, I(5, 4).GetComponent<StoneManager>().BookPower);
		// Written with != so that Unity's operator is used: a destroyed component compares as
		// null, which Assert.Null would not see.
		Assert.False(I(3, 4).GetComponent<StoneManager>() != null);
	}

	[Fact]
	public void BooksFadeAwayWhenTheLevelDoesNotCollectThem()
	{
		// Level 17 does not collect books, so a book struck twice fades instead of counting.
		Level(17);
		GameObject book = G.ItemPool[1, 6];
		// The first hit leaves the same book object in its cell and sets the floor back to Normal.
		G.ExplodeItemAt(1, 6);
		Run("wait 0.1");
		Assert.Same(book, G.ItemPool[1, 6]);
		Assert.Equal(M_SquareState.Normal, F(1, 6).SquareState);
		G.ExplodeItemAt(1, 6);
		// The second hit frees the cell at once, but the object itself lives on until its fade
		// ends.
		Assert.Null(G.ItemPool[1, 6]);
		Run("wait 1");
		// book == null uses Unity's operator, which is true once the object is destroyed.
		Assert.True(book == null);
	}

	// Two hits in one frame count once; the gift gives only in the round after its third stage.
	[Fact]
	public void SantaGiftNeedsThreeHitsInThreeFrames()
	{
		Level(20);
		G.ExplodeItemAt(4, 4);
		G.ExplodeItemAt(4, 4);
		// The two hits above fall in one frame and count as one stage; the wait lets a frame pass
		// so that the next hit counts.
		Run("wait 0.1");
		G.ExplodeItemAt(4, 4);
		// After two counted stages the round gives nothing.
		Assert.DoesNotContain("santa gift gives", Round());
		G.ExplodeItemAt(4, 4);
		// The fourth hit is the third stage, and the gift gives in the round that follows, with
		// the level still playing afterwards.
		Assert.Contains("santa gift gives", Round());
		Assert.Equal(M_ItemType.SantaGift, I(4, 4).ItemType);
		Assert.Equal(M_GameState.playing, G.m_gameState);
	}

	string Round()
	{
		// Starts the round by hand: waitTime below zero and the state set to waitToPlay, then a
		// short wait and a settle; the returned log holds the round's messages.
		G.waitTime = -1;
		G.m_gameState = M_GameState.waitToPlay;
		return Run("wait 0.1") + Settle();
	}

	[Fact]
	public void DeriveBoxGoesAndCounts()
	{
		Level(22);
		Match();
		Assert.Equal(M_ItemType.Normal, I(4, 4).ItemType);
		// The count of DeriveBox items left equals the goal, as does the count of stone managers,
		// so the box hit at (4,4) is gone and counted with none left over.
		Assert.Equal(Goal(0), G.ItemPool.Cast<GameObject>().Count(o => o != null && o.GetComponent<ItemManager>().ItemType == M_ItemType.DeriveBox));
		Assert.Equal(Goal(0), G.GetComponentsInChildren<StoneManager>().Length);
	}

	// With level 22's seed the box at (4,4) breathes again 2.9 s after the start: a hit just before must still explode in full.
	[Fact]
	public void DeriveBoxStopsBreathingOnceHit()
	{
		Level(22);
		StoneManager box = I(4, 4).GetComponent<StoneManager>();
		// 2.7 s in is just before the 2.9 s breath; at 3.1 s the box must still be exploding, and
		// by 3.3 s it is destroyed.
		Run("wait 2.7");
		G.ExplodeItemAt(4, 4);
		Run("wait 0.4");
		Assert.False(box == null);
		Run("wait 0.2");
		Assert.True(box == null);
	}

	[Fact]
	public void PearlShellOpensThenGivesItsPearl()
	{
		Level(23);
		Match();
		StoneManager shell = I(4, 4).GetComponent<StoneManager>();
		Assert.False(shell.isPearlCollected);
		// Once the first match has opened the shell, the match from this swap takes the pearl,
		// brings the goal to 0 and completes the level.
		string log = Run("swap 4 1 4 0") + Settle();
		Assert.True(shell.isPearlCollected);
		Assert.Equal(0, Goal(0));
		Assert.Contains("Level complete", log);
	}

	[Fact]
	public void PearlShellClosesAfterARoundWithoutAHit()
	{
		Level(23);
		StoneManager shell = I(4, 4).GetComponent<StoneManager>();
		G.ExplodeItemAt(4, 4);
		// The first close after a hit does not close the shell and the second does, so the hit
		// after the wait only reopens it; with one close after the next hit, the hit that follows
		// takes the pearl and clears the floor.
		shell.ClosePearlShell();
		shell.ClosePearlShell();
		Run("wait 1");
		G.ExplodeItemAt(4, 4);
		Assert.False(shell.isPearlCollected);
		shell.ClosePearlShell();
		G.ExplodeItemAt(4, 4);
		Run("wait 1");
		Assert.True(shell.isPearlCollected);
		Assert.Equal(0, Goal(0));
		Assert.Equal(M_SquareState.Normal, F(4, 4).SquareState);
	}

	[Fact]
	public void HenLaysAnEggAndLandsOnAnItem()
	{
		Level(24);
		// Held before the match because the hen leaves (4,4); its ItemManager then tells where it
		// landed.
		StoneManager hen = I(4, 4).GetComponent<StoneManager>();
		Match();
		Assert.Equal(1, Goal(0));
		Assert.Equal(M_ItemType.Normal, I(4, 4).ItemType);
		Assert.Equal(M_SquareState.Normal, F(4, 4).SquareState);
		ItemManager at = hen.m_itemManager;
		Assert.Same(hen.gameObject, G.ItemPool[at.X, at.Y]);
		Assert.Equal(M_SquareState.Item_Hen, F(at.X, at.Y).SquareState);
		// Cells are 160 units apart, with (4,4) at the board's own position: a hen on (6,2) must
		// stand at (+320, -320) from it, within one unit.
		Assert.True(Vector3.Distance(G.transform.position + new Vector3((at.X - 4) * 160, (at.Y - 4) * 160, 0), hen.transform.position) < 1);
	}

	[Fact]
	public void IceCreamBlastsItsNeighboursTheNextRound()
	{
		Level(25);
		string log = Match();
		// The ice cream's blast is logged during the match and settle and takes the goal below 2;
		// no ice cream is still pending when play resumes.
		Assert.Contains("Item_Icecream_Blast", log);
		Assert.True(Goal(0) < 2);
		Assert.Equal(M_ItemType.IceCream, I(4, 4).ItemType);
		Assert.Empty(G.ActiveIceCreams);
	}

	[Fact]
	public void BombBoxesCountDownAndGoOff()
	{
		Level(26);
		ItemManager far = I(1, 7);
		Match();
		Assert.Equal(M_ItemType.Normal, I(4, 4).ItemType);
		Assert.Equal(4, far.m_Power);
		// The far box shows 4 after the match; its power is forced to 1 and ChangeBombPower called
		// instead of playing more moves, after which it goes off within 2 s and ends the game.
		far.m_Power = 1;
		far.ChangeBombPower();
		Run("wait 2");
		Assert.Contains("bomb box went off", Output.ToString());
		Assert.True(LevelManager.Instance.isGameOver);
	}

	[Fact]
	public void ScorchedFloorBurnsItemsThatAHitTakesAndGrowFloorsGrowTheGoalColour()
	{
		Level(27);
		// Scorched items start only in row 1: no row from 2 up holds one.
		for (int x = 0; x < 9; x++)
			for (int y = 2; y < 9; y++)
				Assert.NotEqual(M_ItemType.Scoreched, I(x, y).ItemType);
		int k0 = Enumerable.Range(0, 9).First(k => I(k, 1).ItemType == M_ItemType.Scoreched);
		// Swapping the scorched item up is refused, so the count stays 20.
		Run("swap " + k0 + " 1 " + k0 + " 2");
		Assert.Equal(20, Steps);
		G.ExplodeItemAt(k0, 1);
		// A direct hit takes the scorched item and resets the floor layer under it to Normal.
		Assert.Null(I(k0, 1));
		Assert.Equal(M_SquareState.Normal, F(k0, 1).SquareState_Down);
		Settle();
		// Clone copies the array of references, so a cell that later holds another object shows up
		// as a grown item.
		GameObject[,] before = (GameObject[,])G.ItemPool.Clone();
		M_ItemColor[,] colors = new M_ItemColor[9, 9];
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				colors[x, y] = I(x, y).m_Color;
		// The round is started as in Round, but with isGrow cleared and only 0.03 s run, so the
		// board is read while the state is still checkAndChange.
		G.isGrow = false;
		G.waitTime = -1;
		G.m_gameState = M_GameState.waitToPlay;
		Run("wait 0.03");
		int grown = 0;
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (G.ItemPool[x, y] != before[x, y]) {
					grown++;
					// Only rows 6 and 7 may grow, always into Color_G and never from an item that
					// was already that colour.
					Assert.True(y == 6 || y == 7);
					Assert.Equal(M_ItemColor.Color_G, I(x, y).m_Color);
					Assert.NotEqual(M_ItemColor.Color_G, colors[x, y]);
				}
		Assert.True(grown > 0);
		Assert.Equal(M_GameState.checkAndChange, G.m_gameState);
	}

	[Fact]
	public void MagicGrassPowersGoalItemsAndCookieClownsRise()
	{
		Level(28);
		Assert.Equal(2, I(3, 3).m_Power);
		Assert.Equal(1, I(5, 3).m_Power);
		Assert.Equal(M_ItemType.CookieClown, I(6, 7).ItemType);
		Match();
		Assert.Equal(1, Goal(1));
		// After the match the clown has moved from (6,7) to (2,7) in the same row, is still the
		// only one on the board, and the second goal has 1 left.
		Assert.Equal(M_ItemType.CookieClown, I(2, 7).ItemType);
		Assert.True(Goal(0) <= 5);
		Assert.Equal(1, G.ItemPool.Cast<GameObject>().Count(o => o != null && o.GetComponent<ItemManager>().ItemType == M_ItemType.CookieClown));
	}
}
