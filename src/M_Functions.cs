/*
 * Holds game-wide switches and tunables, string constants for Spine animation names, event count
 * names, sound file names and loading tips, plus a few small helpers. The switches are plain
 * statics, so a value set by any script is seen everywhere, while the readonly and const values
 * cannot change at run time. RefreshGrassRate is the only helper that touches game state, and it
 * does so only while an M_GamePlay instance exists.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// Game-wide constants, switches and small helpers.
/// </summary>
public static class M_Functions {

	/// <summary>
	/// Not readonly: these switches can be reassigned at run time, and every reader sees the new
	/// value.
	/// </summary>
	public static bool IsTestMod = false;
	public static bool IsVersion_CN = false;
	public static bool IsScreenshotMod = false;
	public static bool isAdsSelfShow = false;
	/// <summary>
	/// Starts as English and can be reassigned, unlike the readonly values below.
	/// </summary>
	public static LanguageIndex m_GameLanguage = LanguageIndex.English;

	/// <summary>Seconds to refill one life.</summary>
	public static readonly float HeartCdTime = 1800f;
	public static readonly int MaxHeartCount = 5;
	/// <summary>
	/// When the player gives up in BuyMoves, LevelManager.ReviveTime is set to this value. Each
	/// Revive adds one.
	/// </summary>
	public static readonly int MaxReviveTime = 2;
	/// <summary>Losses on one level after which the level starts in crazy-crash mode.</summary>
	public static readonly int CreazyCrashLoseTime = 5;
	/// <summary>Levels per map: one map is one 30-level segment of the map scene.</summary>
	internal const int LevelsPerMap = 30;
	/// <summary>
	/// Far off the 9x9 board, so it marks "no position". LevelManager sets m_GuidePos to it and
	/// compares against it.
	/// </summary>
	public static readonly Vector2 Pos_Unavailable = new Vector2(-1000f, -1000f);

	public static readonly string APPURL = "market://details?id=com.example.match3";
	public static readonly string Success = "success";

	public static readonly string Event_Count_Fabulous_Show = "Fabulous_Show";
	public static readonly string Event_Count_Fabulous_Click = "Fabulous_Click";
	public static readonly string Event_Count_PlayGameAfterAdsSelf = "PlayGameAfterAdsSelf";
	public static readonly string Event_Count_StartALevel = "StartALevel";

	#region Spine animation names (the skeleton files name these)
	// map level stone (normal and boss skeletons)
	public static readonly string Level_Normal_P_in = "normal_p_in";
	/// <summary>
	/// These values must match the animation names in the skeleton data exactly, case included.
	/// </summary>
	public static readonly string Level_Normal_P_out = "normal_p_out";
	public static readonly string Level_Normal_N_out = "normal_n_out";
	public static readonly string Level_Normal_unlock = "normal_unlock";
	/// <summary>
	/// Unlike the normal set, the boss set has a loop clip for both the P and N states, and an in
	/// clip for N.
	/// </summary>
	public static readonly string Level_BOSS_P_in = "boss_p_in";
	public static readonly string Level_BOSS_P_loop = "boss_p_loop";
	public static readonly string Level_BOSS_P_out = "boss_p_out";
	public static readonly string Level_BOSS_N_in = "boss_n_in";
	public static readonly string Level_BOSS_N_loop = "boss_n_loop";
	public static readonly string Level_BOSS_N_out = "boss_n_out";
	public static readonly string Level_BOSS_unlock = "boss_unlock";
	// stars on the map
	public static readonly string Star_Shining_in_map = "star_in";
	public static readonly string Star_Shining_loop_map = "star_loop";
	// tools
	public static readonly string Tool_Hammer_Launch = "hammer_launch";
	public static readonly string Tool_Hammer_Supply = "hammer_supply";
	public static readonly string Tool_Hammer_Loop_Normal = "hammer_loop_normal";
	public static readonly string Tool_Hammer_Loop_Empty = "hammer_loop_empty";
	public static readonly string Tool_Hammer_Loop_Active = "hammer_loop_active";
	public static readonly string Tool_Hammer_Loop_Guide = "hammer_loop_guide";
	public static readonly string Tool_FlyBroom_Launch = "flybroom_launch";
	public static readonly string Tool_FlyBroom_Supply = "flybroom_supply";
	public static readonly string Tool_FlyBroom_Loop_Normal = "flybroom_loop_normal";
	public static readonly string Tool_FlyBroom_Loop_Empty = "flybroom_loop_empty";
	public static readonly string Tool_FlyBroom_Loop_Active = "flybroom_loop_active";
	public static readonly string Tool_FlyBroom_Loop_Guide = "flybroom_loop_guide";
	public static readonly string Tool_MagicCap_Launch_In = "magiccap_launch_in";
	public static readonly string Tool_MagicCap_Launch_Loop = "magiccap_launch_loop";
	public static readonly string Tool_MagicCap_Launch_Out = "magiccap_launch_out";
	public static readonly string Tool_MagicCap_Supply = "magiccap_supply";
	public static readonly string Tool_MagicCap_Loop_Normal = "magiccap_loop_normal";
	public static readonly string Tool_MagicCap_Loop_Empty = "magiccap_loop_empty";
	public static readonly string Tool_MagicCap_Loop_Active = "magiccap_loop_active";
	public static readonly string Tool_MagicCap_Loop_Guide = "magiccap_loop_guide";
	public static readonly string Tool_Hand_Launch_In = "hand_launch_in";
	public static readonly string Tool_Hand_Move_In = "hand_move_in";
	public static readonly string Tool_Hand_Move_Loop = "hand_move_loop";
	public static readonly string Tool_Hand_Move_Out = "hand_move_out";
	public static readonly string Tool_Hand_Supply = "hand_supply";
	public static readonly string Tool_Hand_Loop_Normal = "hand_loop_normal";
	public static readonly string Tool_Hand_Loop_Empty = "hand_loop_empty";
	public static readonly string Tool_Hand_Loop_Active = "hand_loop_active";
	public static readonly string Tool_Hand_Loop_Guide = "hand_loop_guide";
	public static readonly string Tool_Mirror_Launch_Top = "mirror_launch_top";
	public static readonly string Tool_Mirror_Launch_Middle = "mirror_launch_middle";
	public static readonly string Tool_Mirror_Launch_Bottom = "mirror_launch_bottom";
	public static readonly string Tool_Mirror_Supply = "mirror_supply";
	public static readonly string Tool_Mirror_Loop_Normal = "mirror_loop_normal";
	public static readonly string Tool_Mirror_Loop_Empty = "mirror_loop_empty";
	public static readonly string Tool_Mirror_Loop_Active = "mirror_loop_active";
	public static readonly string Tool_Mirror_Loop_Guide = "mirror_loop_guide";
	#endregion

	// Tips for the loading overlay, one per loading index (RandomLoading).
	public static readonly string Loading_GuideText_0 = "Match four in a line to make a striped item.";
	public static readonly string Loading_GuideText_1 = "Match five in a line to make a colour bomb.";
	public static readonly string Loading_GuideText_2 = "An L or T shape makes an item that blasts a cross.";
	public static readonly string Loading_GuideText_3 = "Four in a square make a special item too.";
	public static readonly string Loading_GuideText_4 = "Swap two special items to combine their powers.";
	public static readonly string Loading_GuideText_5 = "Matches beside ice break it.";
	public static readonly string Loading_GuideText_6 = "Each match hurts the boss.";
	public static readonly string Loading_GuideText_7 = "Tools help when you are stuck.";
	public static readonly string Loading_GuideText_8 = "Cascades score more points.";
	public static readonly string Loading_GuideText_9 = "Moves left at the end turn into bonus points.";
	public static readonly string Loading_GuideText_10 = "Reach the goals before your moves run out.";
	public static readonly string Loading_GuideText_11 = "Lives refill over time.";
	public static readonly string Loading_GuideText_default = "Loading...";

	/// <summary>
	/// By declaration order, Boss_LossBlood is 0 and Boss_AddBlood is 1.
	/// </summary>
	public enum AniamtionAction {
		Boss_LossBlood,
		Boss_AddBlood,
	}

	/// <summary>Sound file names under Resources/Sounds/Audios.</summary>
	public static class M_AudioName {
		/// <summary>
		/// Each value must equal the clip's file name in that folder, without the extension.
		/// </summary>
		public const string UI_PushButton = "UI_PushButton";
		public const string LevelFail = "LevelFail";
		public const string Voice_Lose = "Voice_Lose";
		public const string Voice_VictoryTag = "Voice_VictoryTag";
		public const string Voice_Judge = "Voice_Judge";
		public const string LightStar = "LightStar";
		public const string HarvestBoom = "HarvestBoom";
		public const string Item_Icecream_Blast = "Item_Icecream_Blast";
		public const string SpecialItemDrop_Start = "SpecialItemDrop_Start";
	}

	/// <summary>Loading tip index, 0 to 11.</summary>
	public static int RandomLoading {
		// With int bounds, Random.Range leaves out the upper bound, so this returns 0 to 11 for
		// the twelve tips. Adding a tip means raising the 12.
		get { return Random.Range(0, 12); }
	}

	public static int BoolToInt(bool b) {
		return b ? 1 : 0;
	}

	/// <summary>1234567 gives "1,234,567".</summary>
	public static string commafy(int n) {
		// N0 with the invariant culture always groups by commas with no decimals, whatever the
		// device language. Negatives keep their sign: -1500 gives "-1,500".
		return n.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>Map number from 1: levels 1-30 are map 1, 31-60 map 2, ...</summary>
	public static int GetMapIndexFromLevel(int level) {
		// Levels below 1 count as level 1, and integer division does the grouping. Level 30 gives
		// 29 / 30 + 1 = 1, level 31 gives 30 / 30 + 1 = 2, and level 61 gives 3.
		return (Mathf.Max(level, 1) - 1) / LevelsPerMap + 1;
	}

	/// <summary>0 to n-1.</summary>
	public static int RandomInt(int n) {
		// Leaves out n, so an n of 0 or 1 gives 0.
		return Random.Range(0, n);
	}

	/// <summary>Called as a level starts: arms the magic grass to grow on the level's first turn.</summary>
	public static void RefreshGrassRate() {
		// Only sets isGrassGrow to true. Nothing happens when no M_GamePlay exists, for example
		// outside the level scene.
		if (M_GamePlay.Instance != null)
			M_GamePlay.Instance.isGrassGrow = true;
	}
}
