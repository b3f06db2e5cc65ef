/*
 * Checks shared services one at a time: language tables and fonts, guide text, sounds, the loading
 * overlay, the challenge flag and combo ratings. Parts extends Session with helpers for these
 * checks. Said returns only the output printed while its action runs, in the same way as Run, Has
 * looks for a root object by name, Part reaches a component under a root's Scaler child, and Anim
 * gets the Spine animation state under an object. Several tests set shared static flags or
 * PlayerPrefs, and the one that switches the language restores the flags in a finally block.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public abstract class Parts : Session
{
	protected string Said(Action a)
	{
		int from = Output.GetStringBuilder().Length;
		a();
		return Output.ToString().Substring(from);
	}

	protected static bool Has(string name) { return Engine.Roots.Any(g => g.name == name); }
	/// <summary>
	/// Expects the root to have a child named Scaler that holds the named child with a T component.
	/// </summary>
	protected static T Part<T>(GameObject root, string name) { return root.transform.FindChild("Scaler").FindChild(name).GetComponent<T>(); }
	protected static Spine.AnimationState Anim(GameObject go) { return go.GetComponentInChildren<SkeletonAnimation>().state; }
}

public class ServicesTests : Parts
{
	[Fact]
	public void Languages_TableAndFontFollowTheVersionFlag()
	{
		LanguageManager en = LanguageManager.GetInstance();
		Assert.Equal("Please wait", en.GetGameText(LanguageText.PleaseWait));
		Assert.Equal("Font/Arial", en.GetGameFont().name);
		// The finally restores IsVersion_CN and English even when an assert fails, so later tests
		// start from the defaults.
		try
		{
			M_Functions.IsVersion_CN = true;
			Host.Start(true);
			Assert.Contains("Text_Loading: 请稍候....", Run("wait 0.5", "show"));
			Assert.Equal(LanguageIndex.Chinese, M_Functions.m_GameLanguage);
			GameObject loading = Host.Find("LoadingCanvas(Clone)");
			Assert.Equal("Font/SimHei", Part<Text>(loading, "Text_Loading").font.name);
			Assert.Equal("ZW", loading.GetComponentInChildren<SkeletonAnimation>().skeleton.Skin);
		}
		finally { M_Functions.IsVersion_CN = false; M_Functions.m_GameLanguage = LanguageIndex.English; }
	}

	[Fact]
	public void GuideText_PerIndexElseLevelWideElseEmpty()
	{
		LanguageManager lm = LanguageManager.GetInstance();
		Assert.Equal("Reach the goals before your moves run out.", lm.GetGuideText(1, 2));
		Assert.Equal("Match four in a line to make a striped item.", lm.GetGuideText(3, 1));
		// Index 3 of level 1 logs an error and returns "", while level 2 index 1 returns ""
		// without an error line.
		Assert.Contains("log error: ", Said(() => Assert.Equal("", lm.GetGuideText(1, 3))));
		Assert.Equal("", lm.GetGuideText(2, 1));
	}

	int Loops(LevelSounds s) { return s.GetComponentsInChildren<AudioSource>().Count(a => a.isPlaying && a.loop); }

	[Fact]
	public void Sounds_OneShotsTaggedLoopsAudioOffAndMapMusic()
	{
		Run("wait 3");
		LevelSounds s = LevelSounds.Instance;
		string loop = M_Functions.M_AudioName.SpecialItemDrop_Start;
		Assert.Equal("sound: Sounds/Audios/UI_PushButton\n", Said(() => s.PlayAudio("UI_PushButton")));
		// Plays three looping sources tagged "drop"; stopping "other" leaves all three, and each
		// StopTagAudio("drop") followed by a short wait lowers the count by one: 2, 1, 0.
		string said = Said(() => { for (int i = 0; i < 3; i++) s.PlayAudio(loop, "drop"); });
		Assert.Equal(3, said.Split('\n').Count(l => l == "sound: Sounds/Audios/" + loop + " loop"));
		Assert.Equal(3, Loops(s));
		s.StopTagAudio("other");
		for (int left = 2; left >= 0; left--)
		{
			s.StopTagAudio("drop");
			Run("wait 0.05");
			Assert.Equal(left, Loops(s));
		}
		// With AudioOpen 0 nothing prints and no child source is made.
		PlayerPrefs.SetInt("AudioOpen", 0);
		Assert.Equal("", Said(() => { s.PlayAudio("UI_PushButton"); s.PlayAudio(loop, "drop"); }));
		Assert.Equal(0, s.transform.childCount);
		PlayerPrefs.SetInt("AudioOpen", 1);
		Assert.Contains("sound: Sounds/Musics/map_bg loop", Said(Host.Find("SoundsManager").GetComponent<SoundsManager>().PlayMapMusic_Bg));
	}

	[Fact]
	public void LoadingOverlay_TitleToMap()
	{
		GameObject title = Host.Find("LoadingCanvas(Clone)");
		Text text = Part<Text>(title, "Text_Loading");
		Run("wait 0.3");
		Assert.Equal("RC", Anim(title).GetCurrent(0).ToString());
		string dots = "", last = null;
		// Engine.Tick runs after each body, and on each change the text length minus 11 is
		// appended: lengths 15, 16, 17, 18, 15 give "45674".
		for (int i = 0; i < 36; i++, Engine.Tick())
			if (text.text != last) dots += (last = text.text).Length - 11;
		Assert.Equal("45674", dots);
		Assert.Equal(1f, text.color.a);
		Assert.Equal(1f, Part<Image>(title, "Img_LoadingShadow").color.a);
		Run("wait 0.4");
		// After 0.7 s in all, the animation is cleared but the scene is still Title; 0.2 s later
		// it is MapSence.
		Assert.Null(Anim(title).GetCurrent(0));
		Assert.Equal("Title", Engine.SceneName);
		Run("wait 0.2");
		Assert.Equal("MapSence", Engine.SceneName);
		GameObject map = Host.Find("LoadingCanvas(Clone)");
		Assert.Equal("TC", Anim(map).GetCurrent(0).ToString());
		Run("wait 0.4");
		Assert.InRange(Part<Image>(map, "Img_Loading").color.a, 0.3f, 0.7f);
		Run("wait 0.45");
		Assert.False(Has("LoadingCanvas(Clone)"));
	}

	[Fact]
	public void LoadingFromMap_ClearsChallengeMode()
	{
		M_GameData.isChallengeMod = true;
		Level(2);
		Assert.Equal("LevelSence", Engine.SceneName);
		Assert.False(M_GameData.isChallengeMod);
	}

	[Fact]
	public void Combos_RatingFrom15_BigRatingFrom20()
	{
		Level(2);
		ScoreManager sm = ScoreManager.Instance;
		// Each case resets the combos first, so counts don't carry over: 14 gives no rating, 15
		// gives type 1 and 20 gives type 2.
		foreach (var (n, type) in new[] { (14, 0), (15, 1), (20, 2) })
		{
			sm.resetCombos();
			for (int i = 0; i < n; i++) sm.addCombos();
			string said = Said(sm.evaluateCombos);
			GameObject rating = Engine.Roots.FirstOrDefault(g => g.name.StartsWith("Evaluate"));
			Assert.Equal(type == 0 ? "" : "sound: Sounds/Audios/Voice_Judge" + type + "\n", said);
			if (type == 0) { Assert.Null(rating); continue; }
			Assert.Equal("Evaluate " + type + "(Clone)", rating.name);
			Assert.True(rating.transform.position == new Vector3(0, 300, 0));
			Run("wait 1.3");
			Assert.False(Has(rating.name));
		}
	}
}
