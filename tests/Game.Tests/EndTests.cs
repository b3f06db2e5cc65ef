// The end of a level: win with harvest and victory popup, lose with buy-moves and fail popup, challenge, exit.
using UnityEngine;
using Xunit;

public class EndTests : Session
{
	/// <summary>
	/// Re-reads M_GamePlay.Instance on each access instead of caching it, so every use gets
	/// whatever Instance returns at that moment.
	/// </summary>
	static M_GamePlay G { get { return M_GamePlay.Instance; } }


	// Plays the board's first move whenever play waits for one, until done (at most 100 s).
	string Play(System.Func<bool> done)
	{
		string o = "";
		// Each round ends with a 0.5 s wait, so 200 rounds make the 100 s cap. done is checked
		// before each round, so a level that is already over returns "" and runs no command.
		for (int i = 0; i < 200 && !done(); i++)
		{
			// Swaps only while the state is playing and at least one move is listed. Entry 0 is
			// cast to Vector2[], and its first two points give the from and to cells as x y pairs.
			if (G.m_gameState == M_GameState.playing && G.m_SortExchange.Count > 0)
			{
				Vector2[] m = (Vector2[])G.m_SortExchange[0];
				o += Run("swap " + m[0].x + " " + m[0].y + " " + m[1].x + " " + m[1].y);
			}
			o += Run("wait 0.5");
		}
		return o;
	}

	string Lose()
	{
		// After isGameOver it waits a second and dumps the scene with "show", so callers can find
		// the popup paths in the returned text.
		return Play(() => LevelManager.Instance.isGameOver) + Run("wait 1", "show");
	}

	// Runs until the harvest is over and the popup opens (at most 60 s).
	string Harvest()
	{
		string o = "";
		// Stops as soon as the state reaches levelComplete, with at most 60 one-second waits; the
		// extra 2 s gives the popup time to open.
		for (int i = 0; i < 60 && G.m_gameState != M_GameState.levelComplete; i++) o += Run("wait 1");
		return o + Run("wait 2");
	}

	// The level's goals cut to 3 items each (the board is random), then played to the win.
	string Win()
	{
		int[] counts = LevelManager.Instance.m_CollectCounts;
		for (int i = 0; i < counts.Length; i++) counts[i] = 3;
		// Stops at isLevelEnd, before the harvest; callers follow with Harvest to reach the popup.
		return Play(() => LevelManager.Instance.isLevelEnd);
	}

	[Fact]
	public void WinHarvestsTheStepsLeftAndTheMapOpensTheNextLevel()
	{
		// LastLevel 2 makes level 2 the newest level, so this win should raise it to 3, as checked
		// below.
		PlayerPrefs.SetInt("LastLevel", 2);
		Level(2);
		string o = Win();
		// Steps must be left when the goals are met, or the harvest has nothing to spend and the
		// zero check below would prove nothing.
		Assert.True(LevelManager.Instance.getSteps() > 0, o);
		o += Harvest() + Run("show");
		Assert.Contains("HarvestBoom", o);
		Assert.Contains("PopupCanvas_Victory(Clone)/Scaler/Scaler/Background_Level/Text_Level: Level 2", o);
		Assert.Equal(0, LevelManager.Instance.getSteps());
		int stars = LevelManager.Instance.m_UIHeadManager.lightStar;
		// Host.Find throws ArgumentException when no object has the name, so this asserts that no
		// harvest hero is left.
		Assert.Throws<System.ArgumentException>(() => Host.Find("HarvestHero(Clone)"));
		// One EvaluateAnim child under Stars_lighting is expected for each lit star.
		Assert.Equal(stars, Host.Find("Stars_lighting").GetComponentsInChildren<EvaluateAnim>().Length);
		Assert.Contains("= 3", Run("pref LastLevel"));
		Assert.Contains("= " + stars, Run("pref LevelStar2"));
		Assert.Contains("= " + LevelManager.Instance.m_scoreInLevel, Run("pref Score2"));
		// The 10 s wait covers the scene load back to the map.
		o = Run("click Button_Next", "wait 10", "show");
		Assert.Contains("scene: MapSence loaded", o);
		Assert.Contains("Popup_Start(Clone)/Scaler/Scaler/Background_Level/Text_Level: Level 3", o);
	}

	[Fact]
	public void LoseReviveLoseAgainAndRetry()
	{
		// The goals are left as they are, so Lose plays level 3 until the steps run out.
		Level(3);
		string o = Lose();
		Assert.Contains("Game Over!", o);
		Assert.Contains("BuyMoves(Clone)", o);
		o = Run("click Button_Video", "wait 1", "show");
		Assert.Contains("ad: showAdVideo", o);
		Assert.Contains("steps 5  state playing", o);
		// A second loss, then closing the buy-moves popup records the fail and opens the fail
		// popup; LoseTime3 should now read 1.
		o = Lose() + Run("click Button_Close", "wait 2", "show");
		Assert.Contains("umengLevel 3 Fail", o);
		Assert.Contains("PopupCanvas_Fail(Clone)/Scaler/Scaler/Background_Level/Text_Level: Level 3", o);
		Assert.Contains("= 1", Run("pref LoseTime3"));
		o = Run("click TryAgain", "wait 2", "show");
		Assert.Contains("Popup_Start(Clone)/Scaler/Scaler/Background_Level/Text_Level: Level 3", o);
		o = Run("click Play", "wait 6", "show");
		Assert.Contains("scene: LevelSence loaded", o);
		Assert.Contains("score 0  steps 3  state playing", o);
	}

	[Fact]
	public void ChallengeWinOpensItsPopupAndGoesBackToTheMap()
	{
		// The 4 s wait lets start-up reach the map, and setMapLevel(2) picks the level that the
		// challenge button loads.
		Run("wait 4");
		M_GameData.setMapLevel(2);
		Assert.Contains("scene: LevelSence loaded", Run("click Button_Challenge", "wait 6"));
		Assert.True(M_GameData.isChallengeMod);
		string o = Win() + Harvest() + Run("wait 3", "show");
		Assert.Contains("PopupCanvas_Victory_Challenge(Clone)/Scaler/Scaler/Background_Level/Score/Text_Level: Level 2", o);
		Assert.Contains("Winner/Text_Winner: 3", o);
		Assert.DoesNotContain("PopupCanvas_Victory(Clone)", o);
		o = Run("click OK", "wait 4");
		Assert.Contains("scene: MapSence loaded", o);
	}

	[Fact]
	public void ExitLevelGoesToTheMap()
	{
		Level(3);
		Lose();
		// Closing the fail popup and pressing TryAgain opens the start popup, whose close button
		// goes back to the map.
		Run("click Button_Close", "wait 2", "click TryAgain", "wait 2");
		Assert.Contains("scene: MapSence loaded", Run("click Button_Close", "wait 4"));
	}

	[Fact]
	public void ReplayKeepsTheBestAndCountsTheInterstitial()
	{
		// The stored stars, score and LastLevel are set higher than this replay can give, so the
		// asserts show that none of them is lowered.
		PlayerPrefs.SetInt("LastLevel", 12);
		PlayerPrefs.SetInt("LevelStar2", 3);
		PlayerPrefs.SetInt("Score2", 999999);
		// Starting the counter at 2 makes this play show the interstitial, after which the counter
		// reads 0.
		Vals._playTimes = 2;
		Level(2);
		Win();
		string o = Harvest() + Run("pref LevelStar2", "pref Score2", "pref LastLevel", "click Button_Close", "wait 4");
		Assert.Contains("LevelStar2 = 3", o);
		Assert.Contains("Score2 = 999999", o);
		Assert.Contains("LastLevel = 12", o);
		Assert.Contains("ad: showAdInter main", o);
		Assert.Equal(0, Vals._playTimes);
	}

	[Fact]
	public void RevivesRunOutAndRetryNeedsALife()
	{
		// LoseTime3 starts at 4, so the one fail recorded in this test makes it 5.
		PlayerPrefs.SetInt("LoseTime3", 4);
		Level(3);
		Assert.False(Build.Get<bool>(G, "isCreazyCrashMod"));
		Lose();
		Run("click Button_Video");
		Lose();
		Run("click Button_Video");
		string o = Lose();
		// Both revives are used up, so the third loss skips BuyMoves and opens the fail popup
		// straight away.
		Assert.Equal(2, LevelManager.Instance.ReviveTime);
		Assert.DoesNotContain("BuyMoves(Clone)", o);
		Assert.Contains("PopupCanvas_Fail(Clone)", o);
		Assert.Contains("= 5", Run("pref LoseTime3"));
		// With no hearts, TryAgain opens GetMore instead of Start; with one heart it restarts, and
		// isCreazyCrashMod is then on.
		PlayerPrefs.SetInt("Heart", 0);
		o = Run("click TryAgain", "wait 2", "show");
		Assert.Contains("Popup_GetMore(Clone)", o);
		Assert.DoesNotContain("Popup_Start(Clone)", o);
		PlayerPrefs.SetInt("Heart", 1);
		Run("click TryAgain", "wait 2", "click Play", "wait 6");
		Assert.True(Build.Get<bool>(G, "isCreazyCrashMod"));
	}
}
