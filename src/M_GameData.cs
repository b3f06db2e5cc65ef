using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Save data over PlayerPrefs: levels, stars, lives and the map's flags.
/// </summary>
public static class M_GameData {

	public static bool isChallengeMod = false;
	public static bool isModGrow = false;

	const string kMapLevel = "MapLevel", kLastLevel = "LastLevel", kLevelState = "LevelState", kLevelStar = "LevelStar",
		kLoseTime = "LoseTime", kHeart = "Heart", kHeartTime = "HeartTime", kUnlimitedEnd = "LifeUnlimitedEnd",
		kOpenNewLevel = "OpenNewLevel", kTurnNextLevel = "TurnNextLevel", kLastLevelLocked = "LastLevelLocked",
		kLoadingIndex = "LoadingIndex", kAudioOpen = "AudioOpen", kNoAds = "NoAds", kFabulous = "FabulousLevel", kGuide = "Guide";

	static bool getBool(string key, bool def) { return PlayerPrefs.GetInt(key, def ? 1 : 0) == 1; }
	static void setBool(string key, bool val) { PlayerPrefs.SetInt(key, val ? 1 : 0); }
	static long getTicks(string key) { long t; return long.TryParse(PlayerPrefs.GetString(key, "0"), out t) ? t : 0; }
	static void setTicks(string key, long t) { PlayerPrefs.SetString(key, t.ToString()); }

	/// <summary>Writes the starting values on the first run (or after the save was cleared).</summary>
	public static void CheckPreitem() {
		if (PlayerPrefs.HasKey(kLastLevel))
			return;
		PlayerPrefs.SetInt(kLastLevel, 1);
		PlayerPrefs.SetInt(kHeart, M_Functions.MaxHeartCount);
		setLevelState(1, M_LevelState.NORMAL_P);
	}

	#region levels
	/// <summary>The level being played.</summary>
	public static int getMapLevel() { return PlayerPrefs.GetInt(kMapLevel, 1); }
	public static void setMapLevel(int level) { PlayerPrefs.SetInt(kMapLevel, level); }
	public static void setMapLevel_Next(int level) { setMapLevel(level + 1); }

	/// <summary>The highest open level.</summary>
	public static int getLastLevel() { return PlayerPrefs.GetInt(kLastLevel, 1); }

	/// <summary>Map of the map scene, from 0 (M_FightMaps): the one scene holds every level from level 1.</summary>
	public static int getMapIndex() { return 0; }

	/// <summary>Number of levels in the maps before this one.</summary>
	public static int getPreLevelInMap(int mapIndex) { return mapIndex * M_Functions.LevelsPerMap; }

	/// <summary>States of the map's levels, in order.</summary>
	public static ArrayList ReadMapLevels(M_FightMaps map) {
		ArrayList list = new ArrayList();
		int first = getPreLevelInMap((int)map) + 1;
		int last = Mathf.Min(first + M_Functions.LevelsPerMap - 1, Vals.Inst._totalLevelCount);
		for (int i = first; i <= last; i++)
			list.Add(getLevelState(i));
		return list;
	}

	/// <summary>Saved by LevelInMap as levels open; until then level 1 is open, every 20th level from 10 is a boss
	/// (as in the level data), the rest are closed.</summary>
	public static M_LevelState getLevelState(int level) {
		M_LevelState def = level == 1 ? M_LevelState.NORMAL_P : level % 20 == 10 ? M_LevelState.BOSS_N : M_LevelState.NORMAL_N;
		return (M_LevelState)PlayerPrefs.GetInt(kLevelState + level, (int)def);
	}
	public static void setLevelState(int level, M_LevelState state) { PlayerPrefs.SetInt(kLevelState + level, (int)state); }

	public static int getLevelStar(int level) { return PlayerPrefs.GetInt(kLevelStar + level, 0); }
	public static void setLevelStar(int level, int star) { PlayerPrefs.SetInt(kLevelStar + level, star); }

	/// <summary>Stars over all levels.</summary>
	public static int rwOwnStar {
		get {
			int n = 0;
			for (int i = 1; i <= Vals.Inst._totalLevelCount; i++)
				n += getLevelStar(i);
			return n;
		}
	}

	/// <summary>Level after the one just won (0 after a loss). Winning the last open level opens the next,
	/// locked until a life is spent on it.</summary>
	public static void SetWinLevel(int level) {
		if (level != getLastLevel() + 1)
			return;
		PlayerPrefs.SetInt(kLastLevel, level);
		setIsOpenNewLevel(true);
		SetLastlevelLocked(level <= Vals.Inst._totalLevelCount);
	}

	/// <summary>A loss counts against the level; a win clears the count and keeps the best stars.</summary>
	public static void SetLevelEnd(int level, bool lost) {
		PlayerPrefs.SetInt(kLoseTime + level, lost ? PlayerPrefs.GetInt(kLoseTime + level, 0) + 1 : 0);
		if (!lost && LevelManager.Instance != null)
			setLevelStar(level, Mathf.Max(getLevelStar(level), LevelManager.Instance.m_UIHeadManager.lightStar));
	}

	/// <summary>Losses on the level being played.</summary>
	public static int GetLevelLoseTime() { return PlayerPrefs.GetInt(kLoseTime + getMapLevel(), 0); }

	/// <summary>False the first time it is asked for a level: the guide shows once.</summary>
	public static bool isGuideOpened(int level) {
		bool opened = getBool(kGuide + level, false);
		setBool(kGuide + level, true);
		return opened;
	}
	#endregion

	#region map flags
	public static bool getIsOpenNewLevel() { return getBool(kOpenNewLevel, false); }
	public static void setIsOpenNewLevel(bool val) { setBool(kOpenNewLevel, val); }
	public static bool getTurnNextLevel() { return getBool(kTurnNextLevel, false); }
	public static void setTurnNextLevel(bool val) { setBool(kTurnNextLevel, val); }
	public static bool GetIsLastLevelLocked() { return getBool(kLastLevelLocked, false); }
	public static void SetLastlevelLocked(bool val) { setBool(kLastLevelLocked, val); }

	public static int GetLoadingIndex() { return PlayerPrefs.GetInt(kLoadingIndex, 0); }
	public static void SetLoadingIndex(int index) { PlayerPrefs.SetInt(kLoadingIndex, index); }

	public static bool getIsAudioOpen() { return getBool(kAudioOpen, true); }

	/// <summary>Ads show unless the no-ads pack was bought.</summary>
	public static bool GetIsPlayAds() { return !getBool(kNoAds, false); }

	/// <summary>The rate popup is due when a new level opens at or past the saved level (first 8); once
	/// shown it waits 10 more levels.</summary>
	public static bool GetIsReadyToShowFabulous() {
		if (!getIsOpenNewLevel() || getLastLevel() < PlayerPrefs.GetInt(kFabulous, 8))
			return false;
		PlayerPrefs.SetInt(kFabulous, getLastLevel() + 10);
		return true;
	}
	#endregion

	#region lives
	public static int getHeart() { return PlayerPrefs.GetInt(kHeart, M_Functions.MaxHeartCount); }

	/// <summary>Adds the lives refilled since the countdown started (one every HeartCdTime seconds).</summary>
	public static void UpdateHeart() {
		int heart = getHeart();
		long now = DateTime.Now.Ticks, start = getTicks(kHeartTime);
		if (start == 0)
			start = now;
		if (heart < M_Functions.MaxHeartCount) {
			long cd = (long)(M_Functions.HeartCdTime * TimeSpan.TicksPerSecond);
			long gain = Math.Max(0, (now - start) / cd);
			if (gain > 0) {
				heart = (int)Math.Min(M_Functions.MaxHeartCount, heart + gain);
				start += gain * cd;
				PlayerPrefs.SetInt(kHeart, heart);
			}
		}
		setTicks(kHeartTime, heart < M_Functions.MaxHeartCount ? start : now);
	}

	/// <summary>Seconds to the next life.</summary>
	public static float getTimer() {
		double passed = (double)(DateTime.Now.Ticks - getTicks(kHeartTime)) / TimeSpan.TicksPerSecond;
		return Mathf.Clamp(M_Functions.HeartCdTime - (float)passed, 0f, M_Functions.HeartCdTime);
	}

	/// <summary>Spends a life (none while lives are unlimited); spending from full starts the countdown.</summary>
	public static void setHeartUse(bool use) {
		if (!use || IsLifeUnlimited())
			return;
		UpdateHeart();
		int heart = getHeart();
		if (heart <= 0)
			return;
		PlayerPrefs.SetInt(kHeart, heart - 1);
	}

	/// <summary>One more life, up to the maximum.</summary>
	public static void AddHeart() {
		PlayerPrefs.SetInt(kHeart, Mathf.Min(getHeart() + 1, M_Functions.MaxHeartCount));
	}

	public static int GetLifeUnlimitedTimeLeft() {
		return (int)Math.Max(0, (getTicks(kUnlimitedEnd) - DateTime.Now.Ticks) / TimeSpan.TicksPerSecond);
	}
	public static bool IsLifeUnlimited() { return GetLifeUnlimitedTimeLeft() > 0; }

	/// <summary>"m:ss".</summary>
	public static string GetLifeUnlimitedTime() {
		int left = GetLifeUnlimitedTimeLeft();
		return string.Format("{0}:{1:00}", left / 60, left % 60);
	}
	#endregion
}
