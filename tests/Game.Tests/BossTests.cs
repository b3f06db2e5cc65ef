// Boss levels: the boss on its floors, hurt and blocked hits, blood pips, skills, death and the level's end.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test loads a boss level, drives it with moves, waits and direct hits, then reads the boss's
/// SkeletonAnimation, the floor flags and the blood pips.
/// </summary>
public class BossTests : Session
{
	static M_GamePlay G { get { return M_GamePlay.Instance; } }
	static BossManager Boss { get { return LevelManager.Instance.m_bossManager; } }


	/// <summary>
	/// Counts the pips whose child named full shows its image, that is the boss's blood left.
	/// </summary>
	static int Blood()
	{
		int n = 0;
		foreach (BloodManager b in G.m_Bloods) if (b.transform.FindChild("full").GetComponent<Image>().enabled) n++;
		return n;
	}

	/// <summary>
	/// Off the 9 by 9 board gives -1, which no cell's colour equals, so runs stop at the edge.
	/// </summary>
	static int Color(int[,] c, int x, int y) { return x < 0 || y < 0 || x > 8 || y > 8 ? -1 : c[x, y]; }

	// True when the cell's colour runs three or more along a line that takes a hurt position.
	static bool HurtRun(int[,] c, int x, int y, int dx, int dy)
	{
		// a counts same-coloured cells behind (x, y) and b those ahead, so the run is a + b + 1
		// long and a + b < 2 means fewer than three; for example, the same colour at x-1 and x+1
		// gives a = 1 and b = 1, a run of 3 checked from k = -1 to 1.
		int a = 0, b = 0;
		while (Color(c, x - (a + 1) * dx, y - (a + 1) * dy) == c[x, y]) a++;
		while (Color(c, x + (b + 1) * dx, y + (b + 1) * dy) == c[x, y]) b++;
		if (c[x, y] <= 0 || a + b < 2) return false;
		for (int k = -a; k <= b; k++) if (G.FloorPool[x + k * dx, y + k * dy].isBossHurtPosition) return true;
		return false;
	}

	// A move of the board whose match takes a hurt position, else the first move.
	static string HurtSwap()
	{
		foreach (Vector2[] m in G.m_SortExchange)
		{
			// A colour grid of the board, with 0 for empty cells, unmatchable items and FiveMarch
			// items, so they never form a run.
			int[,] c = new int[9, 9];
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
				{
					ItemManager im = G.ItemPool[x, y] == null ? null : G.ItemPool[x, y].GetComponent<ItemManager>();
					c[x, y] = im != null && im.IsMatchItem && im.ItemType != M_ItemType.FiveMarch ? (int)im.m_Color : 0;
				}
			// The move is played on the copy only; any new run must pass through one of the two
			// swapped cells, so only their rows and columns are checked.
			int x0 = (int)m[0].x, y0 = (int)m[0].y, x1 = (int)m[1].x, y1 = (int)m[1].y, t = c[x0, y0];
			c[x0, y0] = c[x1, y1];
			c[x1, y1] = t;
			if (HurtRun(c, x0, y0, 1, 0) || HurtRun(c, x0, y0, 0, 1) || HurtRun(c, x1, y1, 1, 0) || HurtRun(c, x1, y1, 0, 1))
				return "swap " + x0 + " " + y0 + " " + x1 + " " + y1;
		}
		// No move reaches a hurt position, so the first move is used.
		Vector2[] f = (Vector2[])G.m_SortExchange[0];
		return "swap " + f[0].x + " " + f[0].y + " " + f[1].x + " " + f[1].y;
	}

	[Fact]
	public void BossLevelIsWonByHurtingTheBossToDeath()
	{
		string o = Level(30);
		Assert.Equal("ZJ_1", Boss.GetComponent<SkeletonAnimation>().skeleton.Skin);
		Assert.True(G.FloorPool[4, 8].isBossPosition && G.FloorPool[4, 6].isBossHurtPosition && !G.FloorPool[2, 6].isBossHurtPosition);
		Assert.Equal(4, Blood());
		GameObject boss = Boss.gameObject;
		// At most 25 moves, each followed by 3 s of waiting, to bring the blood to 0.
		for (int i = 0; i < 25 && !LevelManager.Instance.IsBossDead; i++)
		{
			// moved is read before the move, so the position checks run only in the iteration
			// where the Move skill first appears in the log.
			bool moved = o.Contains("boss skill Move");
			o += Run(HurtSwap(), "wait 3");
			if (moved || !o.Contains("boss skill Move")) continue;
			// the skill moves it to the place the data gives
			Assert.True(G.FloorPool[4, 1].isBossPosition && !G.FloorPool[4, 8].isBossPosition && G.FloorPool[4, 3].isBossHurtPosition);
			Assert.Equal(G.transform.TransformPoint(new Vector3(-80, -400, 0)), Boss.transform.position);
		}
		Assert.Contains("boss hurt, blood 0", o);
		Assert.Equal(0, Blood());
		Assert.Contains("Level complete", o);
		// the last boss of its map: boss_siwang, then it is gone
		Assert.True(boss == null);
	}

	[Fact]
	public void HitsAwayFromTheBossMissAndASecondHitInAMoveIsBlocked()
	{
		Level(30);
		// (0,0) is away from the boss and misses, (4,6) is a hurt position and hurts, and (2,8), a
		// second hit in the same move, is blocked, with nothing yet on track 8.
		G.ExplodeItemAt(0, 0);
		G.ExplodeItemAt(4, 6);
		G.ExplodeItemAt(2, 8);
		Assert.Contains("boss blocks", Output.ToString());
		Assert.Null(Boss.GetComponent<SkeletonAnimation>().state.GetCurrent(8));
		Run("wait 1");
		// One pip of four is gone after the single hurt.
		Assert.Equal(3, Blood());
		// With no move since, the hit at (5,7) is blocked as well: the blood stays 3 and track 8
		// now plays boss_fangyu.
		G.ExplodeItemAt(5, 7);
		Assert.Equal(3, Blood());
		Assert.Equal("boss_fangyu", Boss.GetComponent<SkeletonAnimation>().state.GetCurrent(8).ToString());
	}

	[Fact]
	public void StoneSkillOnItsSkillPipThenThePipFillsAgainPlain()
	{
		Level(10);
		// Pip 2 shows its own image while pip 1 does not, marking pip 2 as the skill pip.
		BloodManager pip = G.m_Bloods[2];
		Assert.True(pip.GetComponent<Image>().enabled && !G.m_Bloods[1].GetComponent<Image>().enabled);
		G.ExplodeItemAt(4, 5);
		string o = Run("wait 0.7");
		Assert.Contains("boss skill Stone", o);
		Assert.Equal("boss_jineng", Boss.GetComponent<SkeletonAnimation>().state.GetCurrent(3).ToString());
		int stones = 0;
		foreach (SquareManager f in G.FloorPool) if (f.SquareState == M_SquareState.Block1 && !f.isBossHurtPosition) stones++;
		// The skill places three Block1 floors outside the hurt positions.
		Assert.Equal(3, stones);
		Assert.Equal(2, Blood());
		// 1.5 s later the pip is full again but plain: not damaged and with its own image off.
		Run("wait 1.5");
		Assert.Equal(3, Blood());
		Assert.False(pip.isDamaged || pip.GetComponent<Image>().enabled);
	}

	[Fact]
	public void SkinFollowsTheMapWithFiveAndSixSwappedAndMapEightTurnsInItsFog()
	{
		Level(30);
		GameObject boss = Boss.gameObject;
		string skins = "";
		foreach (int map in new[] { 2, 5, 6, 8 })
		{
			// map * 30 - 29 gives the first level of each map (31, 121, 151 and 211); the expected
			// skins show that Boss reads each new clone.
			M_GameData.setMapLevel(map * 30 - 29);
			Object.Instantiate(boss);
			Run("wait 0.1");
			skins += Boss.GetComponent<SkeletonAnimation>().skeleton.Skin + " ";
		}
		// Maps 5 and 6 take each other's skins.
		Assert.Equal("ZJ_2 ZJ_6 ZJ_5 ZJ_1 ", skins);
		// On map 8 the skill keeps the old skin while the fog is up and turns to ZJ_8 once it is
		// gone; Host.Find throws when nothing has the name.
		Boss.LaunchSkill();
		Run("wait 0.3");
		Assert.Equal("ZJ_1", Boss.GetComponent<SkeletonAnimation>().skeleton.Skin);
		Assert.NotNull(Host.Find("BossFog(Clone)"));
		Run("wait 1.2");
		Assert.Equal("ZJ_8", Boss.GetComponent<SkeletonAnimation>().skeleton.Skin);
		Assert.Throws<System.ArgumentException>(() => Host.Find("BossFog(Clone)"));
	}

	[Fact]
	public void OnlyTheLastBossOfAMapDiesOutright()
	{
		// BossLevelIsWonByHurtingTheBossToDeath relies on level 30 holding the last boss of its
		// map.
		Assert.False(M_GamePlay.IsLastBossInMap(10));
		Assert.True(M_GamePlay.IsLastBossInMap(30));
	}
}
