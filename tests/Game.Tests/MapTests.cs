/*
 * Loads the map scene over save data written to PlayerPrefs and checks what it builds, shows and
 * does as frames run. Map calls Application.LoadLevel(1), then writes each key/value pair, then
 * waits and dumps the scene, so the values are in place before any frame of the wait runs. Obj,
 * Pos, Alpha, Stone and Timer read single facts from the scene or from the dumped text. Save flags
 * such as OpenNewLevel, LastLevelLocked, TurnNextLevel and MapLevel cover the flows after a win:
 * the marker, the Joker, the rate popup and the lock clouds.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : Session
{
	/// <summary>
	/// base(false) starts the host with testMode false, while the other test classes keep the
	/// default true.
	/// </summary>
	public MapTests() : base(false) { }

	/// <summary>
	/// Gives the clock's ticks minus s seconds as text; a negative s gives a future time, so
	/// Ago(-3000) is 3000 s ahead.
	/// </summary>
	static string Ago(double s) { return (DateTime.Now.Ticks - (long)(s * TimeSpan.TicksPerSecond)).ToString(); }

	/// <summary>Loads the map over the given save data (key, value pairs) and runs it for a while.</summary>
	string Map(float wait, params object[] kv)
	{
		Application.LoadLevel(1);
		for (int i = 0; i < kv.Length; i += 2)
			if (kv[i + 1] is int) PlayerPrefs.SetInt((string)kv[i], (int)kv[i + 1]);
			else PlayerPrefs.SetString((string)kv[i], (string)kv[i + 1]);
		return Run("wait " + wait, "show");
	}

	/// <summary>
	/// Turns Host.Find's ArgumentException into null so that absence can be asserted.
	/// </summary>
	static GameObject Obj(string name) { try { return Host.Find(name); } catch (ArgumentException) { return null; } }
	static Vector3 Pos(string name) { return Host.Find(name).transform.position; }
	static float Alpha(string name) { return Host.Find(name).GetComponent<Graphic>().color.a; }
	static string Stone(int level) { return Host.Find("level_" + level + "/Level/Stone").GetComponent<SkeletonAnimation>().skeletonDataAsset.name; }
	/// <summary>
	/// Parses "Timer: mm:ss" into seconds, so "28:17" gives 1697; with no timer in the text,
	/// int.Parse gets "" and throws.
	/// </summary>
	static int Timer(string show) { Match m = Regex.Match(show, @"Timer: (\d+):(\d+)"); return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value); }

	[Fact]
	public void TitleOpensTheLoadingOverlayAndReachesTheMap()
	{
		string o = Run("wait 2.5", "show", "wait 2");
		// Reads the whole log, since the title loaded before this Run began.
		Assert.Contains("scene: Title loaded", Output.ToString());
		Assert.Contains("scene: MapSence loaded", o);
		Assert.Contains("Head/Heart/Heart_Text: 5", o);
		Assert.Contains("Head/Heart/Timer: Full", o);
		Assert.Contains("/level_1/Level/Text_Level: 1", o);
		Assert.Null(Obj("LoadingCanvas(Clone)"));
	}

	[Fact]
	public void MapIsBuiltFromTheSaveAndDragScrollsWithStyleFades()
	{
		string o = Map(1, "LastLevel", 1);
		Assert.Contains("/level_30/Level/Text_Level: 30", o);
		Assert.Null(Obj("level_31"));
		Assert.Equal("LevelBoss LevelStone LevelBoss", Stone(10) + " " + Stone(29) + " " + Stone(30));
		Assert.NotNull(Obj("lock_0"));
		Assert.Same(Host.Find("level_1").transform, Host.Find("Step").transform.parent);
		RectTransform view = (RectTransform)Host.Find("View").transform;
		// A -400 drag on Scale moves the view from -1400 to -2000, a change of -600.
		Assert.Equal(-1400f, view.anchoredPosition.y, 1);
		Run("drag Scale -400");
		Assert.Equal(-2000f, view.anchoredPosition.y, 1);
		Assert.Equal(1f, Alpha("Curtain0"), 2);
		Assert.Null(Obj("Bg1"));
		Run("drag level_3 -2200", "wait 0.1");
		Assert.Equal(-5300f, view.anchoredPosition.y, 1);
		// Curtain0 at 0.41 and Bg1 and Curtain1 at 0.59 add up to 1, a cross-fade between the two
		// styles.
		Assert.Equal(0.41f, Alpha("Curtain0"), 2);
		Assert.Equal(0.59f, Alpha("Bg1"), 2);
		Assert.Equal(0.59f, Alpha("Curtain1"), 2);
	}

	[Fact]
	public void TappingAnOpenLevelOpensItsPopupAndPlayLoadsTheLevel()
	{
		Map(1, "LastLevel", 4);
		Run("click level_5", "wait 1");
		// level_5 lies past LastLevel 4, so tapping it opens no popup.
		Assert.Null(Obj("Popup_Start(Clone)"));
		string o = Run("click level_1", "wait 1", "show");
		Assert.Contains("Popup_Start(Clone)/Scaler/Scaler/Background_Level/Text_Level: Level 1", o);
		Assert.Contains("Background_Level/Text_Goals: Goals ", o);
		o = Run("click Popup_Start(Clone)/Scaler/Scaler/Background_Level/Play", "wait 4");
		Assert.Contains("scene: LevelSence loaded", o);
		Assert.Equal(1, M_GameData.getMapLevel());
	}

	[Fact]
	public void HeaderShowsLivesCountdownAndUnlimitedTime()
	{
		string o = Map(1, "Heart", 2, "HeartTime", Ago(100));
		Assert.Contains("Heart_Text: 2", o);
		int t = Timer(o);
		Assert.InRange(t, 1695, 1699);
		// Two seconds later the timer reads 1 to 3 s less.
		Assert.InRange(Timer(Run("wait 2", "show")), t - 3, t - 1);
		o = Run("click Heart", "wait 1", "show");
		Assert.Contains("Popup_GetMore(Clone)/Scaler/Scaler/Text_Title: Get more lives", o);
		// With LifeUnlimitedEnd 3000 s ahead, the heart count is hidden, the timer shows the time
		// left and tapping the heart opens nothing.
		o = Map(1, "LifeUnlimitedEnd", Ago(-3000));
		Assert.DoesNotContain("Heart_Text", o);
		Assert.InRange(Timer(o), 2995, 2999);
		Run("click Heart", "wait 1");
		Assert.Null(Obj("Popup_GetMore(Clone)"));
	}

	[Fact]
	public void LockedLastLevelOpensGetMoreUntilALifeUnlocksIt()
	{
		Map(1, "LastLevel", 3, "LastLevelLocked", 1, "Heart", 0, "HeartTime", Ago(1000));
		Run("click level_3", "wait 1");
		Assert.NotNull(Obj("Popup_GetMore(Clone)"));
		Assert.Null(Obj("Popup_Start(Clone)"));
		// Reloading with HeartTime 2400 s ago unlocks level 3 although Heart_Text still reads 0.
		string o = Map(3, "HeartTime", Ago(2400));
		Assert.Contains("Heart_Text: 0", o);
		Assert.InRange(Timer(o), 1190, 1199);
		Assert.False(M_GameData.GetIsLastLevelLocked());
		Assert.NotNull(Obj("level_3/Level"));
		Assert.Contains("Text_Level: Level 3", Run("click level_3", "wait 1", "show"));
	}

	[Fact]
	public void WonLevelOpensTheNextWithMarkerJokerAndPopup()
	{
		string o = Map(1.5f, "LastLevel", 2, "OpenNewLevel", 1, "LastLevelLocked", 1, "LevelStar1", 2, "TurnNextLevel", 1, "MapLevel", 2);
		Assert.Contains("sound: Sounds/Voice_Haha", o);
		Assert.Equal(Pos("level_2"), Pos("Joker"));
		o = Run("wait 5", "show");
		// After 5 s the Joker has moved from level_2 to 40 units above level_6.
		Assert.Equal(Pos("level_6") + Vector3.up * 40f, Pos("Joker"));
		Assert.Same(Host.Find("level_2").transform, Host.Find("Step").transform.parent);
		Assert.NotNull(Obj("level_2/Level/LevelImg"));
		Assert.NotNull(Obj("level_1/Level/Star2"));
		Assert.Null(Obj("level_1/Level/Star3"));
		Assert.Contains("Heart_Text: 4", o);
		Assert.Contains("Text_Level: Level 2", o);
		Assert.False(M_GameData.GetIsLastLevelLocked());
		Assert.False(M_GameData.getTurnNextLevel());
		// This run leaves out TurnNextLevel, and no Popup_Start appears; the hearts read 3.
		o = Map(6, "LastLevel", 3, "OpenNewLevel", 1, "LastLevelLocked", 1, "LevelStar2", 1, "MapLevel", 2);
		Assert.Contains("Heart_Text: 3", o);
		Assert.DoesNotContain("Popup_Start", o);
	}

	[Fact]
	public void RatePopupWhenDueBothButtonsCloseItAndTheMapGoesOn()
	{
		Map(1, "LastLevel", 8, "OpenNewLevel", 1, "LastLevelLocked", 1, "MapLevel", 7);
		Assert.Same(Host.Find("level_7").transform, Host.Find("Step").transform.parent);
		// Two clicks on Fabulous print exactly one url line.
		string o = Run("click Fabulous", "click Fabulous", "wait 3", "show");
		Assert.Single(Regex.Matches(o, "url: " + Regex.Escape(M_Functions.APPURL)));
		Assert.Contains("Heart_Text: 4", o);
		Assert.Null(Obj("Popup_Fabulous(Clone)"));
		Assert.Same(Host.Find("level_8").transform, Host.Find("Step").transform.parent);
		// MapLevel 16 shows no rate popup; the next run with MapLevel 17 is closed with
		// Button_Close, and the marker then moves to level_18.
		Map(1, "LastLevel", 17, "OpenNewLevel", 1, "MapLevel", 16);
		Assert.Null(Obj("Popup_Fabulous(Clone)"));
		Map(1, "LastLevel", 18, "OpenNewLevel", 1, "MapLevel", 17);
		Run("click Button_Close", "wait 3");
		Assert.Null(Obj("Popup_Fabulous(Clone)"));
		Assert.Same(Host.Find("level_18").transform, Host.Find("Step").transform.parent);
	}

	[Fact]
	public void JokerStandsAtTheGiftLevelFromLevel2AndLeavesAfterTheGift()
	{
		foreach (int last in new[] { 1, 2 })
		{
			Map(1, "LastLevel", last);
			// The Joker stands only for LastLevel 2 to 5, 40 units above level_6.
			bool stands = last >= 2 && last < 6;
			Assert.Equal(stands, Obj("Joker") != null);
			if (stands) Assert.Equal(Pos("level_6") + Vector3.up * 40f, Pos("Joker"));
		}
		string o = Map(1.5f, "LastLevel", 6, "OpenNewLevel", 1, "LastLevelLocked", 1, "MapLevel", 5);
		Assert.Contains("sound: Sounds/Voice_OpenGift", o);
		Assert.Contains("sound: Sounds/sndThrowGold", o);
		Assert.Contains("Text_Level: Level 6", o);
		Run("wait 3");
		Assert.Null(Obj("Joker"));
	}

	[Fact]
	public void LockCloudClosesEachSegmentUntilItsFirstLevelOpens()
	{
		Map(1, "LastLevel", 31);
		Assert.Null(Obj("lock_0"));
		Assert.NotNull(Obj("level_31"));
		// When level 31 is newly opened, lock_0 stays until the rate popup is closed.
		Map(1, "LastLevel", 31, "OpenNewLevel", 1, "LastLevelLocked", 1, "TurnNextLevel", 1, "MapLevel", 31);
		Assert.NotNull(Obj("Popup_Fabulous(Clone)"));
		Assert.NotNull(Obj("lock_0"));
		Run("click Button_Close", "wait 2");
		Assert.Null(Obj("lock_0"));
		string o = Run("wait 3", "show");
		Assert.Contains("Heart_Text: 4", o);
		Assert.Contains("Text_Level: Level 31", o);
		Assert.NotNull(Obj("level_40"));
		Assert.Same(Host.Find("level_31").transform, Host.Find("Step").transform.parent);
		Assert.False(M_GameData.GetIsLastLevelLocked());
	}
}
