/*
 * Runs one match-three level on a 9x9 grid: it holds the prefabs, the per-cell floor and item
 * pools, and a large set of per-turn flags, and steps through a state machine in Update keyed on
 * m_gameState. Start caches the manager singletons, scales the background, starts floor setup and
 * leaves the board in the start state until isReadyToStart lets Update call initItems. After that,
 * a turn moves through waitToCheck, checkAndChange, waitToCreateNew and waitToPlay, and ends in
 * playing, where input, hints, harvest and game over are handled. waitTime is one countdown shared
 * by these states, so any code that hands off to a timed state sets it first. waitToPlay runs the
 * between-turn board events, each guarded by a flag, before play resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG;
using DG.Tweening;
using System;
using CommonCode;

public partial class M_GamePlay : MonoBehaviour {
	//瓷砖预设集合
	public GameObject[] m_Floors;
	//普通元件预设集合
	public GameObject[] m_MultyItems;
	//特殊元件预设集合
	public GameObject[] m_SpecialItems;
	//石块预设集合
	public GameObject[] m_Blocks;

	///发光特效的预设
	public GameObject m_lightning;
	public GameObject m_LightningHarvest;

	///工具预设
	public GameObject m_Tool;

	///弹出控件的预设
	public GameObject m_PopupCanvas_Victory;
	public GameObject m_PopupCanvas_Fail;
	public GameObject m_PopupCanvas_Start;
	//加载提示文字
	public GameObject LoadingCanvas;
	//购买步数
	public GameObject BuyMoves;
	public GameObject m_Flag;
	[SerializeField]
	private GameObject m_harvestFx;

	//五消工具的动画模块
	private ToolAnimation m_Tool_Anim;
	//根据屏幕尺寸确定的元件大小
	public float SlideUnit;

#region Parameters Define

	/// <summary>
	/// Counts down in the playing state once no steps and no flyItems remain. When it crosses 0.1
	/// the state drops to waitToCreateNew one time; once it is below zero EndLevel is called. From
	/// the default 0.5 this takes about half a second.
	/// </summary>
	[HideInInspector]
	public float gameoverWaitTime = 0.5f;
	/// <summary>
	/// Pixel size of one cell. Grid index (x, y) maps to local position ((x - 4), (y - 4)) *
	/// UnitScale, so cell (4,4) is the origin and column 0 sits at -640 with the default 160. The
	/// reverse is round(pos / UnitScale + 4).
	/// </summary>
	[HideInInspector]
	public float UnitScale = 160;
	/// <summary>
	/// Shared seconds countdown read by waitToCheck, waitToCreateNew and waitToPlay. For example,
	/// it is set to 1.3 after ice creams blast, 2.64 after hens lay eggs and 2 after clowns fly.
	/// </summary>
	[HideInInspector]
	public float waitTime = 0.05f;

#endregion

#region PoolDefine

	/// <summary>
	/// 瓷砖池
	/// </summary>
	[HideInInspector]
	public SquareManager[,] FloorPool = new SquareManager[9, 9];

	/// <summary>
	/// 元件池
	/// </summary>
	[HideInInspector]
	public GameObject[,] ItemPool = new GameObject[9, 9];

	[HideInInspector]
	public int[,] ItemIndex = new int[9, 9];

#endregion

#region Condition Define

	/// <summary>
	/// The first time the waitToPlay countdown ends, only the guide check runs. The board events
	/// below are deferred to the next expiry, which comes on the next frame, or after 1.4 s when
	/// the guide is started.
	/// </summary>
	[HideInInspector]
	public bool isFirstCheck = true;
	[HideInInspector]
	public bool isFirstSwap = true;
	//工具使用后，进入5消状态
	[HideInInspector]
	public M_Tool_Type m_tool_Type;
	[HideInInspector]
	public bool isMultyExchange;

	//换位后是否调用Pending命令的参数
	[HideInInspector]
	public bool isPendingSpace;
	/// <summary>
	/// Consumed in the playing state only while isClick is true: CheckTags runs once and the flag
	/// is cleared before input is read.
	/// </summary>
	[HideInInspector]
	public bool isCheckTags;

	//换位马赫波前小怪的标记
	[HideInInspector]
	public bool isExchangeMarch;

	//是否允许换位成功
	[HideInInspector]
	public bool isSwapItem;
	//点击汤圆是否需要收获
	[HideInInspector]
	public bool isHarvest;
	//准备收获：移动元件到下方
	[HideInInspector]
	public bool isPrepareHarvest;
	//是否可以开始收获
	[HideInInspector]
	public bool isReadyToHarvest;

	/// <summary>
	/// 允许方阵爆炸
	/// </summary>
	[HideInInspector]
	public bool isSquareMarchCheck;
	/// <summary>
	/// Once set, the bless/grass power decrement in waitToPlay is skipped. The harvest branch at
	/// the end of Update clears it.
	/// </summary>
	[HideInInspector]
	public bool isChangeBless;
	/// <summary>
	/// Start sets this, and the scorched pass in waitToPlay clears it. As a result, the 30% scorch
	/// roll runs one time per setting.
	/// </summary>
	[HideInInspector]
	public bool isScoreched;
	//标记定身魔法草可以长出新药
	[HideInInspector]
	public bool isGrassGrow;
	/// <summary>
	/// The grow pass in waitToPlay runs only while this is false, and it sets the flag as it
	/// starts.
	/// </summary>
	[HideInInspector]
	public bool isGrow = true;
	//炸弹盒改变火力
	[HideInInspector]
	public bool isChangeBombPower = true;
	/// <summary>
	/// While true, the playing state returns at once, so no input, hint or game-over check happens.
	/// </summary>
	[HideInInspector]
	public bool isBombing;
	/** 通知游戏管理者去检查Combos */
	[HideInInspector]
	public bool isReadyToEvaluateCombos;

	/// <summary>
	/// Per-slot fall speeds. Each frame, Update adds acceleration * deltaTime * 60 to the slot at
	/// DropSpeedIndex and caps it at maxDropSpeed. At 60 fps that is 40 per frame, so a slot
	/// starting at 300 reaches 2400 after about 53 frames. No slot is touched once the index
	/// reaches 10.
	/// </summary>
	private float[] DropSpeeds = new float[10];
	private float minDropSpeed = 300;
	private float maxDropSpeed = 2400;
	private float acceleration = 40;
	private float dropTimeStandard = 0.12f;
	private float dropTimeUnit = 0.12f;
	private int DropSpeedIndex = 0;
	private float LastSpeedChangeTime = 0;

#endregion


	/** 掉落的位置集合，只会在执行检查任务前，计算填入 */
	[HideInInspector]
	public System.Collections.ArrayList m_DropPoses = new System.Collections.ArrayList();
	
	[HideInInspector]
	public MultyExPlosionEffect_5 m_multyExplosionEffect_5;

	private Transform m_transform;
	/// <summary>
	/// Set in Start when the stored lose count for the level reaches
	/// M_Functions.CreazyCrashLoseTime.
	/// </summary>
	private bool isCreazyCrashMod;
	/// <summary>
	/// Guards the balloon (CookieClown) pass in waitToPlay; once set, the pass is skipped.
	/// </summary>
	private bool isCookieClownFlyChecked;
	/// <summary>
	/// Guards the pearl-shell closing pass in waitToPlay in the same way.
	/// </summary>
	private bool isPearlCloseChecked;
	private bool isClick;
	private bool isSlide;
	/// <summary>
	/// While false, the playing state calls checkNextMove every frame; while true, it runs the hint
	/// countdown instead.
	/// </summary>
	private bool isReadyToHint;
	/// <summary>
	/// The start state polls this each frame. initItems runs once when it turns true, and the flag
	/// is then cleared.
	/// </summary>
	private bool isReadyToStart;
	private bool isNewMoveCheck;

#region MagicBomb Parameters Define

	/// <summary>
	/// Lowest (power - 1) seen on a bomb box during the bomb passes. For example, a box at power 3
	/// lowers it from 5 to 2. While it is 1 and items are still flying, the bomb pass is postponed.
	/// </summary>
	private int MinBombStep = 5;

#endregion

#region GameData

	/** 因为物体可瞬间经过数个块，所以会造成爆炸组检查错误及爆炸冻结，利用此表记录已经在表中的元素，避免这种情况 */
	[HideInInspector]
	public System.Collections.ArrayList flyItems = new System.Collections.ArrayList();
	//每个元件移动到新点的移动路径
	private System.Collections.ArrayList m_moveTerms = new System.Collections.ArrayList();

	private List<ColorBombItem> m_ColorBombs = new List<ColorBombItem>();
	private List<ColorBombItem> m_BombStartList = new List<ColorBombItem>();

	//每轮记录马卡龙灵魂元件的坐标（fiveMarChExchange不会触发5消标记）
	private List<MacaroonItem> m_Macaroons = new List<MacaroonItem>();

	/** 能炸到小俜的狗狗的坐标列表 (来源m_wholeMarch) */
	private List<Vector2> CookieDogPoses = new List<Vector2>();
	/// <summary>
	/// Walked from the end in waitToPlay so that destroyed entries, which compare equal to null,
	/// can be removed during the loop.
	/// </summary>
	private List<StoneManager> PearlShells = new List<StoneManager>();
	//记录每轮可移动的气球
	private List<ItemManager> FlyClowns = new List<ItemManager>();
	//记录当前关卡的气球
	private List<ItemManager> CookieClowns = new List<ItemManager>();
	/// <summary>
	/// Filled elsewhere and drained in waitToPlay: each entry blasts, then the list is cleared.
	/// </summary>
	[HideInInspector]
	public List<StoneManager> ActiveIceCreams = new List<StoneManager>();
	/// <summary>
	/// Drained the same way; each hen lays eggs, then the list is cleared.
	/// </summary>
	[HideInInspector]
	public List<StoneManager> ActiveHens = new List<StoneManager>();

	//存储当前关卡中的写字板上的元素及位置信息
	private List<ItemMachineInfo> Level_ItemMachines = new List<ItemMachineInfo>();
	private List<int> ItemMachineAtTop_X = new List<int>();
	private List<Vector2> Level_ItemMachinePoses = new List<Vector2>();
#endregion

#region GameSounds

	/** 每次交换后计算的Combo数，可传给音效 */
	[HideInInspector]
	public int soundCombo;
	/** 交换步骤中需要爆炸的组数，直接传给CreateNewItems //也可以被CheckTags，DoCheckMarch之类的方法直接统计加减 */
	[HideInInspector]
	public int explosionCount;
	/// <summary>
	/// Selects which branch of Update runs each frame.
	/// </summary>
	[HideInInspector]
	public M_GameState m_gameState;
#endregion

	private M_GameState lastState = M_GameState.justWait;
	/// <summary>
	/// While true, checkAndChange does not call checkMatch.
	/// </summary>
	private bool isDoExplosion;

	/// <summary>
	/// Singletons cached in Start rather than looked up every frame.
	/// </summary>
	private MarchManager m_marchManager;
	private MoveEffectManager m_moveEffectManager;
	private LevelManager m_leveManager;

#region Five March Parameters Define

	/// <summary>
	/// waitToFiveMarchExplosion waits until this is zero or below. It then moves to waitToCreateNew
	/// with waitTime 0.1.
	/// </summary>
	private int fiveMarchCount = 100;
	/// <summary>
	/// When set, an expired waitToCreateNew countdown starts doFiveMarchMultyExplosionList instead
	/// of CreateNewItems.
	/// </summary>
	private bool isInFiveMarchExplosion;
	[HideInInspector]
	public M_ItemColor m_FiveMarchColor;
	[HideInInspector]
	public Vector2 m_BossCenter;
	/// <summary>
	/// While false, the playing state calls CheckeEmpty every frame.
	/// </summary>
	[HideInInspector]
	public bool isCheckedPlaying;

	#endregion

#region Offical Swap Define

	[SerializeField]
	private AnimationCurve
		Curve_Shine_ItemSwap,
		Curve_SwapItem_Advance_Move_Down,
		Curve_SwapItem_Advance_Scale_Down,
		Curve_SwapItem_Advance_Rotate_Down,
		Curve_SwapItem_Advance_Scale_Up,
		Curve_SwapItem_Scale_Up,
		Curve_SwapItem_Scale_Down,
		Curve_SwapItem_Move_Up,
		Curve_SwapItem_Move_Down
	;
	/// <summary>
	/// Scaled once in Start to the screen aspect.
	/// </summary>
	[SerializeField]
	private Transform background;

	[SerializeField]
	private GameObject Prefab_ItemMachine;
	[HideInInspector]
	public GameObject currentItem;
	private GameObject targetItem;
	private GameObject m_toolTarget;
	[HideInInspector]
	public bool isToolMarch;
	[HideInInspector]
	public ToolAnimation m_FirtFingerAnim;

	[HideInInspector]
	public M_ItemType m_typeCur;
	[HideInInspector]
	public M_ItemType m_typeTar;
	public float timeStamp;
	private bool IsBossBeenHurt;
	private bool isExhangeSuccess;

	private Vector2
	currentPositionByPexil = Vector2.zero;
	[HideInInspector]
	public Vector2 
	currentPositionByIndex = Vector2.zero;
	private Vector2
	targetPositionByPexil = Vector2.zero;
	[HideInInspector]
	public Vector2 
	targetPositionByIndex = Vector2.zero;
	private Vector2
	m_toolTargetPos = new Vector2();
	[HideInInspector]
	public System.Collections.ArrayList m_toolDestryItem = new System.Collections.ArrayList();
	private Transform moveEffect;
#endregion

	private System.Collections.ArrayList m_ExchangeItems = new System.Collections.ArrayList();
	private System.Collections.ArrayList m_ExchangePoses = new System.Collections.ArrayList();

	//游戏开始时，用加载动画跳过第一次搜索3消
	private bool isFirstHand = true;
	private bool isMarchSucces;
	private bool isUseStep;

	[HideInInspector]
	public System.Collections.ArrayList m_SortExchange = new System.Collections.ArrayList(64);
	private System.Collections.ArrayList m_preLoadPoses = new System.Collections.ArrayList();
	private Vector3 touchSpeed = Vector3.zero;
	private Vector2 moveDirection = Vector2.zero;
	private Vector2 lastPosition = Vector2.zero;
	private Vector2 StartPos = M_Functions.Pos_Unavailable;

	[HideInInspector]
	public int HarvestOrigCount;
	bool isResetAllItems = false;

	[HideInInspector]
	public int FiveMarch2FourMarch;
	[HideInInspector]	public System.Collections.ArrayList m_wholeMarch = new System.Collections.ArrayList();	//所有走法集合
	[HideInInspector]	public System.Collections.ArrayList m_ItemPoint_FiveMarch = new System.Collections.ArrayList();	//五消集合
	[HideInInspector]	public System.Collections.ArrayList m_ItemPoint_CrossMarch = new System.Collections.ArrayList();	//十字型
	[HideInInspector]	public System.Collections.ArrayList m_ItemPoint_FourMarchRow = new System.Collections.ArrayList();//横向4消的奖励步奖励列表
	[HideInInspector]	public System.Collections.ArrayList m_ItemPoint_FourMarchColumn = new System.Collections.ArrayList();	//列向4消的奖励步奖励列表
	[HideInInspector]	public System.Collections.ArrayList m_ItemPoint_SquareMarch = new System.Collections.ArrayList();	//方阵走法位置
	[HideInInspector]	public System.Collections.ArrayList m_ItemPoint_All = new System.Collections.ArrayList();	//所有走法位置包含四消的奖励步位置

	[HideInInspector]	public System.Collections.ArrayList m_AllOrderExplosionPairs = new System.Collections.ArrayList();

	[HideInInspector] // 表示执行交换时判断出的连锁了这次交换中所有的总的爆炸组
	public System.Collections.ArrayList m_MultyExplosionList = new System.Collections.ArrayList();	//连爆列表
	[HideInInspector]	public System.Collections.ArrayList m_MultyExplosionMarch = new System.Collections.ArrayList();

	private System.Collections.ArrayList m_AllExplosionPairList = new System.Collections.ArrayList();

	private System.Collections.ArrayList m_AllExplosionPointInPairs = new System.Collections.ArrayList();

	private bool isFirstHarvest = true;
	private System.Collections.ArrayList m_CheckPoses1050 = new System.Collections.ArrayList();
	//新加的，存储已爆掉的元素位置
	private System.Collections.ArrayList m_ExploedItems = new System.Collections.ArrayList(32);//数组初始容量设置为32个

	[HideInInspector]
	public System.Collections.ArrayList m_FiveMarchMultyExploList = new System.Collections.ArrayList();

	private bool isFiveMarchMultyExplosion;
	/// <summary>
	/// With HintIntervalTime at 0, the first hint shows 3 s after hinting is armed, and then every
	/// 15 s (HintTime * 5). A positive HintIntervalTime holds the hint back, and stopHintAnimation
	/// runs only when it equals exactly 3.
	/// </summary>
	private float HintTime = 3;
	private float waitHintTime = 3;
	private float HintIntervalTime = 0;

	[HideInInspector]
	public bool isDoMagicBottleChean = false;
	private bool isDeadBombing;
	bool isNewTurnMagic = true;
	private System.Collections.ArrayList m_CleanItems = new System.Collections.ArrayList();

	/// <summary>
	/// Publishes this component through the static Instance and resets the menu click counter.
	/// Because Awake runs before Start, other objects' Start methods can read Instance.
	/// </summary>
	private void Awake(){
		Instance = this;
		Vals._menuClickTimes = 0;
	}
	public static M_GamePlay Instance;

	void Start () {
		Glb<Aux_UnityAndroid>.Inst.hideAdNative ();
		isScoreched = true;
		(Instantiate(LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject).GetComponent<LoadingManager>().endLoading();
		m_marchManager = MarchManager.Instance;
		m_moveEffectManager = MoveEffectManager.Instance;
		m_leveManager = LevelManager.Instance;
		m_gameState = M_GameState.start;
		m_transform = transform;
		// Multiplies the existing scale by aspect * 16/9 plus 0.025. For example, 1080x1920 gives
		// 1.7778 * 1080 / 1920 + 0.025 = 1.025.
		background.localScale *= 1.77777777f / Screen.height * Screen.width + 0.025f;
		StartCoroutine(initFloor());
		if(M_GameData.GetLevelLoseTime() >= M_Functions.CreazyCrashLoseTime){
			isCreazyCrashMod = true;
		}
		Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_StartALevel);
		M_Functions.RefreshGrassRate();
	}

	/// <summary>
	/// The loops in Update declare their own i and j, which hide these fields inside those loops.
	/// </summary>
	int i = 0;
	int j = 0;

	void Update () {
		//元件掉落速度的加速
		if (DropSpeedIndex < DropSpeeds.Length) {
			DropSpeeds[DropSpeedIndex] += (acceleration * Time.deltaTime * 60);
			if(DropSpeeds[DropSpeedIndex] > maxDropSpeed){
				DropSpeeds[DropSpeedIndex] = maxDropSpeed;
			}
		}

		//等待游戏动画结束
		if (m_gameState == M_GameState.start)
		{
			if (isReadyToStart)
			{
				initItems();
				isReadyToStart = false;
			}
			return;
		}

		// 等待检查
		if (m_gameState == M_GameState.waitToCheck)
		{
			// When the countdown ends, switches state and calls Update again, so checkAndChange
			// runs in the same frame instead of the next one.
			if (waitTime <= 0) {
				waitTime = 0;
				m_gameState = M_GameState.checkAndChange;
				Update();
			} else {
				waitTime -= Time.deltaTime;
			}
			return;
		}

		// 执行检查
		if (m_gameState == M_GameState.checkAndChange)
		{
			// checkMatch waits until explosions finish and no pending space remains.
			if(isDoExplosion || isPendingSpace)
			{
				return;
			}
			checkMatch();
			return;
		}

		// 生成新元件
		if (m_gameState == M_GameState.waitToCreateNew)
		{
			//等待元件消失完毕
			if (explosionCount <= 0) {
				//防止explosionCount计算多一次!
				if(explosionCount < 0){
					Debug.Log("爆炸数目归零：" + explosionCount + "->" + 0);
				}
				// A negative count is clamped to zero so that later increments start from a true
				// zero.
				explosionCount = 0;
				// The countdown only advances once every explosion has finished.
				waitTime -= Time.deltaTime;

				if(waitTime < 0){
					if(isInFiveMarchExplosion){
						Debug.Log("爆炸数设置为：" + 1);
						// A count of 1 keeps this branch on its reset path until explosionCount
						// falls back to zero.
						explosionCount = 1;
						StartCoroutine(doFiveMarchMultyExplosionList());
					}else{
						// justWait makes Update idle while the CreateNewItems coroutine runs.
						isToolMarch = false;
						isReadyToHint = false;
						m_gameState = M_GameState.justWait;
						StartCoroutine(CreateNewItems());
					}
				}
			}else{
				// Re-armed while explosions remain, so new items are created 0.3 s after the last
				// explosion.
				waitTime = 0.3f;
			}
			return;
		}

		// 等待程序把元件位置都设置好，清空待检

		if (m_gameState == M_GameState.waitToPlay)
		{
			if (waitTime < 0)
			{
				if (isFirstCheck) {
					isFirstCheck = false;
					
					//读条完成后根据情况播放Tutorial。
					int level = M_GameData.getMapLevel();
					if(m_leveManager.isMod_Guide && !M_GameData.isGuideOpened(level))
					{
						Common_Expand.delayCall(this, delegate()
						                        {
							m_leveManager.StartGuide();
						}, 1.2f);
						waitTime = 1.4f;
					}
				}else{
					//读条完毕后，如果还有飞机存在，直接跳过检查
					if(m_leveManager.getSteps() == 0 && flyItems.Count > 0){
						return;
					}

					if(ActiveIceCreams.Count > 0){
						// The first ice cream blasts at once, and the rest are delayed by 0 to 0.3
						// s. The delayed call checks for null because the object may be destroyed
						// before it fires. waitTime 1.3 keeps the state in waitToPlay so the
						// remaining events run afterwards.
						int c = 0;
						foreach(StoneManager m_manager in ActiveIceCreams)
						{
							if(c++ > 0)
							{
								Common_Expand.delayCall(this, delegate()
								                        {
									if(m_manager == null)
									{
										return;
									}
									m_manager.IceCreamBlast();
								}, UnityEngine.Random.Range(0f, 0.3f));
							}
							else
							{
								m_manager.IceCreamBlast();
							}
						}
						waitTime = 1.3f;
						ActiveIceCreams.Clear();
						return;
					}
					if(ActiveHens.Count > 0){
						// The first hen lays eggs with no delay, and the others use a random delay
						// of up to 0.3 s. Moving to waitToCheck lets the board be matched after
						// the eggs land.
						int c = 0;
						foreach(StoneManager m_manager in ActiveHens)
						{
							if(c++ > 0)
							{
								m_manager.BearEggs(UnityEngine.Random.Range(0f,0.3f));
							}
							else
							{
								m_manager.BearEggs(0);
							}
						}
						ActiveHens.Clear();
						waitTime = 1.2f + 1.44f;
						m_gameState = M_GameState.waitToCheck;
						return;
					}

					//读条完毕后，如果要拉杆，那么
					if(m_leveManager.TryDoPC()){
						m_gameState = M_GameState.justWait;
						return;
					}
					
					// The first index is the column and the second the row, as everywhere in
					// ItemPool. Each bomb box is lowered by ChangeBombPower and updates
					// MinBombStep.
					if(m_leveManager.isMod_BombBox && !isChangeBombPower){
						if(MinBombStep == 1 && flyItems.Count > 0){
							return;
						}
						isChangeBombPower = true;
						for(int i =0; i < 9; i++){
							for(int j =0; j < 9; j++){
								if(ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.BombBox){
									int power = ItemPool[i, j].GetComponent<ItemManager>().m_Power ;
									ItemPool[i, j].GetComponent<ItemManager>().ChangeBombPower();
									// A box whose power was 1 or less is removed from the pool,
									// since the change consumes it.
									if(power <= 1){
										ItemPool[i, j] = null;
									}
									if(power - 1 < MinBombStep){
										MinBombStep = power - 1;
									}
								}
							}
						}
					}
					// Each common item standing on a scorched floor has a 30% chance to be
					// scorched.
					if(m_leveManager.isMod_Scorched && isScoreched){
						isScoreched = false;
						for(int i = 0; i < 9; i++){
							for(int j = 0; j < 9; j++){
								if(FloorPool[i, j].SquareState_Down == M_SquareState.ScorchedPlace && ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Common && M_Functions.RandomInt(100) < 30){
									ItemPool[i, j].GetComponent<ItemManager>().BeScoreched();
								}
							}
						}
					}

					// Every item with power above 1, except bomb boxes, loses one power once per
					// isChangeBless cycle.
					if(m_leveManager.isModBless || m_leveManager.isMod_MagicGrass){
						if(!isChangeBless){
							isChangeBless = true;
							for(int i =0; i < 9; i++){
								for(int j =0; j < 9; j++){
									if(ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().m_Power > 1 && ItemPool[i, j].GetComponent<ItemManager>().ItemType != M_ItemType.BombBox){
										ItemPool[i, j].GetComponent<ItemManager>().tryChangePower(-1);
									}
								}
							}
						}
						if(m_leveManager.isModBless || m_leveManager.isMod_MagicGrass){
							// Magic grass adds power only to common items whose colour is one of
							// the level's collection goals.
							if(m_leveManager.isMod_MagicGrass && isGrassGrow){
								isGrassGrow = false;
								for(int i = 0; i < 9; i++){
									for(int j = 0; j < 9; j++){
										if(FloorPool[i, j].SquareState_Down == M_SquareState.MagicGrass && ItemPool[i, j] != null
										   && ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Common
										   && Common_Expand.contains<Collections>(m_leveManager.m_Collections, (Collections)ItemPool[i, j].GetComponent<ItemManager>().m_Color))
										{
												m_moveEffectManager.MagicGrassAddPower(ItemPool[i, j]);
										}
									}
								}
							}
						}
					}

					// Each common, non-goal item on a grow floor has a 25% chance to be replaced
					// in place by CertainItem(2). The state then goes straight to checkAndChange
					// so the new items can match.
					if(M_GameData.isModGrow && !isGrow){
						isGrow = true;

						for(int i =0; i < 9; i++){
							for(int j =0; j < 9; j++){
								if(FloorPool[i, j].isModGrow && ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Common && !Common_Expand.contains<Collections>(m_leveManager.m_Collections, (Collections)ItemPool[i, j].GetComponent<ItemManager>().m_Color)
								   && M_Functions.RandomInt(100) < 25)
								{
									
									GameObject tempItem = Instantiate(m_leveManager.CertainItem(2), ItemPool[i, j].transform.localPosition, Quaternion.identity ) as GameObject;
									tempItem.transform.parent = m_transform;
									Destroy(ItemPool[i, j]);
									ItemPool[i, j] = tempItem;
								}
							}
						}
						m_gameState = M_GameState.checkAndChange;
						return;
					}
					
					//气球掉下
					if(!isCookieClownFlyChecked){
						isCookieClownFlyChecked = true;

						FlyClowns.Clear();
						// Walks backwards to drop destroyed balloons and to collect those ready to
						// fly into FlyClowns.
						for(int i = CookieClowns.Count - 1; i >= 0; i--)
						{
							//如果该元素已经把自己清除掉了那么Manager应该已被销毁
							if(CookieClowns[i] == null)
							{
								CookieClowns.RemoveAt(i);
							}
							else if(CookieClowns[i].IsCookieClownReadyFly())
							{
								FlyClowns.Add(CookieClowns[i]);
							}
						}
						if(FlyClowns.Count > 0)
						{
							//Y坐标由小到大排序
							for(int i = 1, j = FlyClowns.Count; i < j; i++)
							{
								for(int k = i; k > 0; k--)
								{
									if(FlyClowns[k].transform.position.y < FlyClowns[k-1].transform.position.y)
									{
										ItemManager temp = FlyClowns[k];
										FlyClowns[k] = FlyClowns[k-1];
										FlyClowns[k-1] = temp;
									}
								}
							}
							int currentY;
							ItemManager ItemUp;
							List<ItemManager> Ys = new List<ItemManager>();
							List<List<Vector3>> Pathes = new List<List<Vector3>>();
							
							// Processes balloons from the top down. For each one, it climbs
							// through balloons that are also flying until it finds the first other
							// item above. A balloon whose column is blocked, or is topped by a
							// balloon not flying, is dropped. Each found item gets a path of
							// balloon cells in top-down order. For example, balloons at (2,4) and
							// (2,3) under an item at (2,5) give the path [(2,4),(2,3)], so the
							// item ends in the lowest cell.
							for(int i = FlyClowns.Count - 1; i >= 0; i--)
							{
								int currentRow = FlyClowns[i].Y;
								int currentColumn = FlyClowns[i].X;
								currentY = currentRow;
								
								int topline = m_leveManager.ColumnTopLine[currentColumn];
								while(true)
								{
									if(currentY >= topline || !FloorPool[currentColumn, currentY + 1].CanMove)
									{
										FlyClowns.RemoveAt(i);
										break;
									}
									ItemUp = ItemPool[currentColumn, currentY + 1].GetComponent<ItemManager>();
									//如果上方是气球直接进行下一次循环
									if(ItemUp.ItemType == M_ItemType.CookieClown)
									{
										if(!FlyClowns.Contains(ItemUp))
										{
											FlyClowns.RemoveAt(i);
										}
										else
										{
											currentY++;
											continue;
										}
										break;
									}
									//如果上方不是气球且Ys已包含，则将当前气球一并加入至Ys
									if(Ys.Contains(ItemUp))
									{
										Pathes[Ys.FindIndex((ItemManager S) => S == ItemUp)].Add(new Vector3(currentColumn, currentRow));
										break;
									}
									//添加地最下方气球记录至Ys
									List<Vector3> pos = new List<Vector3>();
									pos.Add(new Vector3(currentColumn, currentRow));
									Ys.Add(ItemUp);
									Pathes.Add(pos);
									break;
								}
							}
							print("气球=> 掉落元件数：" + Ys.Count + "/" + Pathes.Count + "  气球数：" + FlyClowns.Count);
							if(Pathes.Count > 0){
								// Balloons are shifted up one cell in ItemPool straight away, from
								// the highest down, so an upper balloon has moved before the one
								// below takes its cell. Their visible move and Y update follow
								// 0.35 to 0.45 s later.
								for(int i = FlyClowns.Count - 1; i >=0;i--)
								{
									ItemManager Item = FlyClowns[i];
									Item.CookieClownFly();
									//ItemPool对应元件上移一列
									int X = Item.X;
									int Y = Item.Y;
									ItemPool[X, Y + 1] = Item.gameObject;
									ItemPool[X, Y] = null;
									Common_Expand.delayCall(this, delegate{
										if(Item == null)
										{
											return;
										}
										//这里仅仅是移动效果，注意不要因为移动影响游戏逻辑
										Item.transform.DOMove((new Vector3(X, Y + 1) - new Vector3(4, 4, 0)) * UnitScale + new Vector3(0, 0, -8 + Y), 1.2f).SetEase(Ease.InQuad);
										Item.Y ++;
									}, UnityEngine.Random.Range(0.35f, 0.45f));
								}
								for(int i = 0, j = Ys.Count; i < j; i++){
									ItemManager Item = Ys[i];
									Vector3[] path = new Vector3[Pathes[i].Count];
									for(int m = 0, x = path.Length; m < x; m++)
									{
										// Converts each path cell to a local pixel position using
										// the same centring as UnitScale.
										path[m] = (Pathes[i][m] - new Vector3(4, 4, 0)) * UnitScale;
									}
									Vector3 finalPos = path[path.Length - 1];
									int x_finalIndex = Mathf.RoundToInt(finalPos.x / UnitScale + 4);
									int y_finalIndex = Mathf.RoundToInt(finalPos.y / UnitScale + 4);
									Common_Expand.delayCall(this, delegate{
										if(Item == null)
										{
											return;
										}
										print("元件：" + Item.transform.position + "=>" + finalPos);
										// Starts the displaced item's drop along its path 1.1 to
										// 1.3 s in, after the balloons have begun rising.
										DropItemDown2(Item.gameObject, path, 0);
									}, UnityEngine.Random.Range(1.1f, 1.3f));
								}
								// Gives the balloons and the falling items 2 s before the board is
								// matched again.
								waitTime = 2f;
								m_gameState = M_GameState.waitToCheck;
								return;
							}
						}
					}
					
					//珍珠壳闭合
					//每句代码之前都应该添加IsNull的判断
					if(!isPearlCloseChecked){
						isPearlCloseChecked = true;
						for (int j = PearlShells.Count - 1; j >= 0; j--)
						{

							if(PearlShells[j] == null)
							{
								PearlShells.RemoveAt(j);
							}
							else
							{
								PearlShells[j].ClosePearlShell();
							}
						}
					}

					//全部检查动作完毕后，游戏正式开始
					m_gameState = M_GameState.playing;
				}
			}else{
				waitTime -= Time.deltaTime;
			}
			return;
		}

		// 五消出来40帧左右查爆炸组没时间教大家
		if (m_gameState == M_GameState.waitToFiveMarchExplosion)
		{
			//等待元件消失完毕
			if (fiveMarchCount <= 0) {
				// The tool animation is stopped and the explosion list is started only for a
				// tool-triggered five-match. Otherwise the state simply moves on to creating new
				// items.
				if(isToolMarch && m_Tool_Anim != null){
					m_Tool_Anim.StopMagicCap();
					StartCoroutine(doFiveMarchMultyExplosionList());
				}
				m_gameState = M_GameState.waitToCreateNew;
				waitTime = 0.1f;
			}

			return;
		}

		// 等待操作
		if (m_gameState == M_GameState.playing)
		{
			if(isBombing){
				return;
			}

			// Hands control to the level manager's harvest preparation and idles in justWait
			// meanwhile.
			if(isPrepareHarvest){
				m_gameState = M_GameState.justWait;
				m_leveManager.StartPrepareHarvest();
				isPrepareHarvest = false;
				return;
			}
			// The harvest branch at the end of Update picks this up on the next frame.
			if(isHarvest)
			{
				m_gameState = M_GameState.harvest;
				isReadyToHarvest = true;
				//收获期间定身魔法草依旧可以收获
				m_leveManager.SetHarvestRate();
				
				return;
			}
			if(m_leveManager.isGameOver)
			{
				// While revives remain, the state idles and the buy-moves popup is shown, unless
				// Common_Expand.isTimeLock reports the key as locked. Once revives are used up,
				// the level is lost.
				if (m_leveManager.ReviveTime < M_Functions.MaxReviveTime)
				{
					m_gameState = M_GameState.justWait;
					if (Common_Expand.isTimeLock("isShowBuyMoves", 1))
					{
						return;
					}
					Instantiate(BuyMoves, Vector2.zero, Quaternion.identity);
					return;
				}
				else
				{
					m_gameState = M_GameState.gameOver;
					//过关失败
					Glb<SndMgr>.Inst.stopBgm(true);
					Instantiate(m_PopupCanvas_Fail, Vector2.zero, Quaternion.identity);
					return;
				}
			}
			// This check does not return, so the rest of this frame's playing work still runs; see
			// gameoverWaitTime.
			if (m_leveManager.getSteps() < 1 && flyItems.Count < 1)
			{
				if (gameoverWaitTime < 0) {
					m_leveManager.EndLevel( "Game Over!", false);
				} else {
					gameoverWaitTime -= Time.deltaTime;
					if(gameoverWaitTime < 0.1f && gameoverWaitTime + Time.deltaTime >= 0.1f){
						m_gameState = M_GameState.waitToCreateNew;
					}
				}
			}

			// 先检查超时奖励模式的结算
			if (isReadyToEvaluateCombos)
			{
				ScoreManager.Instance.evaluateCombos();
				isReadyToEvaluateCombos = false;
			}
			
			if (isClick)
			{
				if(isCheckTags){
					isCheckTags = false;
					CheckTags();
				}
				GetInput();
			}

			if (isReadyToHint)
			{
				waitHintTime -= Time.deltaTime;
				if (waitHintTime < 0) {

					// See the hint timing fields for how often this fires.
					if(HintIntervalTime <= 0){
						hintNextMove();
						waitHintTime = HintTime * 5;
					}else{
						if(HintIntervalTime == 3){
							stopHintAnimation();
						}
						HintIntervalTime -= Time.deltaTime;
					}
				}
			}else{
				checkNextMove();
			}
			//每帧遍历全图，遇到没有“消除动画的空元件就随机弄颗新小怪放上去
			//收获和回收状态不检查，防止空对象错误
			if(!isCheckedPlaying){
				CheckeEmpty();
			}
			return;
		}

		//收获
		if (m_gameState == M_GameState.harvest && isReadyToHarvest)
		{
			m_gameState = M_GameState.waitToCheck;
			waitTime = 0;
			isChangeBless = false;
			return;
		}
	}
	/// <summary>
	/// Coroutine that sets isReadyToHarvest after the given number of seconds.
	/// </summary>
	IEnumerator waitToHarvest(float time){
		yield return new WaitForSeconds(time);
		isReadyToHarvest = true;
	}

}
