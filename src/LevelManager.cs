/*
 * Awake reads the current map level's JSON into fields that board code reads: steps, star scores,
 * goals with their counts, the two 9x9 layers, column tops, an optional fixed start and mode
 * flags. During play UseStep, AddScore and Collect change these counts, and each refreshes the
 * head UI through m_UIHeadManager. EndLevel decides win or loss once and sets the flag that
 * M_GamePlay acts on. LoadPieces, StartGuide, CheckGuidePos and Revive work on the same fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

/// <summary>
/// The level's data (Resources/Levels/N.json), steps, score, stars and goals, and the end of the level.
/// </summary>
public partial class LevelManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the LevelManager that woke last; other scripts reach the level through it.
	/// </summary>
	public static LevelManager Instance;

	//升星分数
	[HideInInspector] public int[] m_stars = new int[3];
	[HideInInspector] public M_GameMod m_GameMod;
	/// <summary>The level file as read; parts read it for their own keys.</summary>
	public JsonData m_Data;
	[HideInInspector] public int m_ColorCount = 6;
	//收集目标及剩余数量
	[HideInInspector] public Collections[] m_Collections = new Collections[0];
	[HideInInspector] public int[] m_CollectCounts = new int[0];
	//9x9 上下层及石块
	[HideInInspector] public M_SquareState[,] m_Upper = new M_SquareState[9, 9];
	[HideInInspector] public M_SquareState[,] m_Lower = new M_SquareState[9, 9];
	[HideInInspector] public int[] ColumnTopLine = new int[9];
	//可选的固定开局（字母为颜色，'.' 随机）
	[HideInInspector] public string[] m_ItemRows;
	[HideInInspector] public List<int[]> m_StartSpecials = new List<int[]>();

	[HideInInspector] public int m_scoreInLevel;
	[HideInInspector] public bool isGameOver;
	[HideInInspector] public bool isLevelEnd;
	[HideInInspector] public bool IsBossDead;
	[HideInInspector] public bool isGuiding;
	[HideInInspector] public bool isMod_BombBox, isMod_Guide, isMod_MagicGrass, isMod_Scorched, isModBless;
	[HideInInspector] public bool rNeedColletBook;
	[HideInInspector] public int ReviveTime;
	[HideInInspector] public BossManager m_bossManager;
	[HideInInspector] public Vector3 m_HeroCollectPos;
	[HideInInspector] public float m_Rate = 1f;

	public UIHeadManager m_UIHeadManager;
	//剩5步时出现的英雄
	public GameObject m_Hero;
	[SerializeField]
	private Transform _glbScaleTrans;

	private int m_steps;
	/// <summary>
	/// Stays Pos_Unavailable unless the level file has guidePos, and StartGuide then does nothing.
	/// </summary>
	private Vector2 m_GuidePos = M_Functions.Pos_Unavailable;
	private List<StoneManager> m_SantaGifts = new List<StoneManager>();

	//关卡文件中的格子字符
	static readonly Dictionary<char, M_SquareState> UpperKeys = new Dictionary<char, M_SquareState> {
		{'-', M_SquareState.Empty}, {'o', M_SquareState.Normal}, {'1', M_SquareState.Block1}, {'2', M_SquareState.Block2},
		{'3', M_SquareState.Block3}, {'a', M_SquareState.Lock1}, {'b', M_SquareState.Lock2}, {'c', M_SquareState.Lock3},
		{'k', M_SquareState.Book1}, {'l', M_SquareState.Book2}, {'m', M_SquareState.Book3}, {'S', M_SquareState.SantaGift},
		{'D', M_SquareState.DeriveBox}, {'P', M_SquareState.PearlShell}, {'H', M_SquareState.Item_Hen},
		{'I', M_SquareState.IceCream}, {'C', M_SquareState.ColorBomb}, {'G', M_SquareState.CookieDog},
		{'M', M_SquareState.Macaroon}, {'X', M_SquareState.BossBlock},
	};
	/// <summary>
	/// A cell character missing from either map throws KeyNotFoundException in LoadLevel, so every
	/// character a level file uses must be listed here.
	/// </summary>
	static readonly Dictionary<char, M_SquareState> LowerKeys = new Dictionary<char, M_SquareState> {
		{'o', M_SquareState.Normal}, {'1', M_SquareState.Frozen1}, {'2', M_SquareState.Frozen2}, {'3', M_SquareState.Frozen3},
		{'4', M_SquareState.Frozen4}, {'c', M_SquareState.Cookie1}, {'d', M_SquareState.Cookie2},
		{'g', M_SquareState.MagicGrass}, {'s', M_SquareState.ScorchedPlace},
	};

	/// <summary>
	/// Instance is set before the level loads, and Awake runs before any Start, so other scripts
	/// can read the level data in their Start.
	/// </summary>
	void Awake () {
		Instance = this;
		LoadLevel(M_GameData.getMapLevel());
	}

	void Start () {
		RefreshHead();
	}

	public void LoadLevel(int level)
	{
		// If there is no file for this level, asset is null and reading asset.text throws.
		TextAsset asset = Resources.Load("Levels/" + level) as TextAsset;
		JsonData d = m_Data = JsonMapper.ToObject(asset.text);
		m_GameMod = (M_GameMod)(int)d["mode"];
		m_steps = (int)d["steps"];
		// stars must hold at least three scores. EndLevel uses the first one as the pass score for
		// score levels.
		for (int i = 0; i < 3; i++) m_stars[i] = (int)d["stars"][i];
		if (d.ContainsKey("colors")) m_ColorCount = (int)d["colors"];
		// goals is a list of [Collections value, count] pairs. Without it both arrays are empty,
		// and IsGoalDone returns false unless the level is a boss level.
		int n = d.ContainsKey("goals") ? d["goals"].Count : 0;
		m_Collections = new Collections[n];
		m_CollectCounts = new int[n];
		for (int i = 0; i < n; i++) {
			m_Collections[i] = (Collections)(int)d["goals"][i][0];
			m_CollectCounts[i] = (int)d["goals"][i][1];
		}
		rNeedColletBook = Common_Expand.contains<Collections>(m_Collections, Collections.Book);
		// File rows run from top to bottom, so file row 8 - y becomes board row y, with y = 0 at
		// the bottom. For example, the file's first string becomes row 8. Each string needs at
		// least nine characters.
		for (int y = 0; y < 9; y++) {
			string up = (string)d["upper"][8 - y];
			// With no lower key, every lower cell is Normal.
			string low = d.ContainsKey("lower") ? (string)d["lower"][8 - y] : "ooooooooo";
			for (int x = 0; x < 9; x++) {
				m_Upper[x, y] = UpperKeys[up[x]];
				m_Lower[x, y] = LowerKeys[low[x]];
			}
		}
		// ColumnTopLine[x] ends as the highest y in column x whose upper cell is not Empty, or -1
		// if the column has none. For example, a column used in rows 0 to 6 gets 6.
		for (int x = 0; x < 9; x++) {
			ColumnTopLine[x] = -1;
			for (int y = 0; y < 9; y++)
				if (m_Upper[x, y] != M_SquareState.Empty) ColumnTopLine[x] = y;
		}
		m_ItemRows = null;
		// Fixed start rows get the same bottom-up flip as upper. m_ItemRows stays null when the
		// level has none.
		if (d.ContainsKey("items")) {
			m_ItemRows = new string[9];
			for (int y = 0; y < 9; y++) m_ItemRows[y] = (string)d["items"][8 - y];
		}
		// Each special is three ints, appended to m_StartSpecials.
		if (d.ContainsKey("specials"))
			for (int i = 0; i < d["specials"].Count; i++)
				m_StartSpecials.Add(new int[] { (int)d["specials"][i][0], (int)d["specials"][i][1], (int)d["specials"][i][2] });
		isMod_Guide = Flag(d, "guide");
		isMod_BombBox = Flag(d, "bombBox");
		isModBless = Flag(d, "bless");
		isMod_MagicGrass = Flag(d, "magicGrass");
		isMod_Scorched = Flag(d, "scorched");
		LoadPieces(d);
		if (d.ContainsKey("guidePos")) m_GuidePos = new Vector2((int)d["guidePos"][0], (int)d["guidePos"][1]);
	}

	/// <summary>
	/// A missing key counts as false, and a value that is not a boolean throws on the cast.
	/// </summary>
	static bool Flag(JsonData d, string key)
	{
		return d.ContainsKey(key) && (bool)d[key];
	}

	#region Steps, score, goals

	public int getSteps()
	{
		return m_steps;
	}

	public void UseStep()
	{
		// Does nothing at 0 steps. Only the step that leaves exactly 5 spawns the hero, so after a
		// revive it can spawn again.
		if (m_steps <= 0) return;
		m_steps--;
		if (m_steps == 5) {
			GameObject hero = Instantiate(m_Hero, Vector3.zero, Quaternion.identity) as GameObject;
			hero.GetComponent<SkeletonAnimation>().AnimationName = "5moves";
			// UpdatePos runs 0.1 s later through a coroutine on this object. The null check skips
			// it if the hero is gone by then.
			Common_Expand.delayCall(this, delegate {
				if (hero != null) hero.GetComponent<HeroManager>().UpdatePos();
			}, 0.1f);
		}
		RefreshHead();
	}

	public void AddScore(int score)
	{
		m_scoreInLevel += score;
		RefreshHead();
	}

	/// <summary>Counts an exploded item against the goals.</summary>
	public void Collect(M_ItemColor color)
	{
		// Colour and goal are compared as ints, so they must share numbering. Only the first goal
		// with count left drops by one: two goals of one colour with 3 and 2 left become 2 and 2.
		for (int i = 0; i < m_Collections.Length; i++) {
			if ((int)m_Collections[i] == (int)color && m_CollectCounts[i] > 0) {
				m_CollectCounts[i]--;
				RefreshHead();
				return;
			}
		}
	}

	/// <summary>Collect and boss levels end as soon as their goal is met; score levels when the steps run out.</summary>
	public bool IsGoalDone()
	{
		// Boss levels finish only through IsBossDead.
		if (m_GameMod == M_GameMod.Boss) return IsBossDead;
		if (m_Collections.Length == 0) return false;
		foreach (int c in m_CollectCounts)
			if (c > 0) return false;
		return true;
	}

	void RefreshHead()
	{
		// m_UIHeadManager must be set before any count changes, because every change calls this.
		m_UIHeadManager.Refresh(this);
	}

	public void EndLevel(string message, bool isWin)
	{
		// Only the first call counts. Calls after StartPrepareHarvest also do nothing, until
		// Revive clears the flag.
		if (isLevelEnd) return;
		isLevelEnd = true;
		// A loss becomes a win when the goals are done, or on a score level with no goals whose
		// score reached the first star. For example, with stars [1000, ...] a score of 1200 wins.
		if (!isWin && (IsGoalDone() || m_Collections.Length == 0 && m_GameMod == M_GameMod.Score && m_scoreInLevel >= m_stars[0]))
			isWin = true;
		Debug.Log(isWin ? "Level complete, score " + m_scoreInLevel : message + " score " + m_scoreInLevel);
		// A win only flags M_GamePlay to start the harvest. A loss only sets isGameOver, which
		// Revive clears.
		if (isWin)
			M_GamePlay.Instance.isPrepareHarvest = true;
		else
			isGameOver = true;
	}

	#endregion

	public void glbScaleAni(float from, float to, float time)
	{
		// The scale jumps to from at once, then tweens to to over time seconds. DOScale(float)
		// also moves z to to.
		_glbScaleTrans.localScale = new Vector3(from, from, 1.0f);
		_glbScaleTrans.DOScale(to, time);
	}

	#region Harvest, santa gift, goal items

	public void SetHarvestRate()
	{
		// 2 while the harvest rate is on; ResetRate puts it back to 1.
		m_Rate = 2f;
	}

	public void ResetRate()
	{
		m_Rate = 1f;
	}

	/// <summary>Opened santa gifts close again and give their items (their CX_yuanjian event) before play goes on.</summary>
	public bool TryDoPC()
	{
		// Returns false when no gift is queued. Otherwise each live gift runs SantaGiftPCing and
		// the queue empties, so a second call returns false until more gifts are added.
		if (m_SantaGifts.Count == 0) return false;
		foreach (StoneManager gift in m_SantaGifts)
			if (gift != null) gift.SantaGiftPCing();
		m_SantaGifts.Clear();
		return true;
	}

	public void AddPositiveCreate_SantaGift(StoneManager gift)
	{
		// Each gift is kept once, however often it is added.
		if (!m_SantaGifts.Contains(gift)) m_SantaGifts.Add(gift);
	}

	public void PositiveCreate_SantaGift()
	{
		M_GamePlay.Instance.SantaGiftCreate();
	}

	/// <summary>The item prefab of the level's first goal colour, else of colour n.</summary>
	public GameObject CertainItem(int n)
	{
		GameObject[] items = M_GamePlay.Instance.m_MultyItems;
		foreach (Collections c in m_Collections)
			if ((int)c >= 1 && (int)c <= items.Length) return items[(int)c - 1];
		return items[Mathf.Clamp(n - 1, 0, items.Length - 1)];
	}

	#endregion
}
