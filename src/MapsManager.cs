/*
 * Builds and runs a vertically scrolling level map. Start reads saved progress and creates one
 * button per level on attach points of stacked background clouds. It puts lock clouds on 30-level
 * segment borders near the player's progress, sizes the scroll content and places the step marker.
 * After a level is won, FabulousClose starts OpenNextLevel, which may play the joker gift jumps
 * and then StepToNextLevel to remove a lock cloud, move the marker and open the level popup.
 * Update turns background and curtain graphics on and off through per-segment MapStyle_Fade
 * ranges. The isGoingNextLevel and _isJokerAni flags block taps and drags while these sequences
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using CommonCode;

public class MapsManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake. The static properties rChangeDis and rCloudsRoot read through it, so they need
	/// Awake to have run first.
	/// </summary>
	public static MapsManager _inst;
	
	[SerializeField]
    private Transform
		_glbScaleTrans = null,
		_viewRootTrans = null;
	
	[SerializeField]
	private ScrollRect _scrollRect = null;
	
	[SerializeField]
	private Transform _cloudsRootTrans = null;
	
	[SerializeField]
	private GameObject _btnLevelPfb = null;
	
	[SerializeField]
	private Map_GiftJoker _giftJoker = null;

	[SerializeField]
	private Transform _cloudEnd = null;
	
	[SerializeField]
	private MapStyle[] _mapStyles = null;
	
	[SerializeField]
	int _randSeed = 66;
	
	[SerializeField]
	float _styleChangeDis = 256.0f;

	[SerializeField]
	private Graphic[]
		_bgList = null,
		_curtainList = null;

	/// <summary>
	/// Levels per segment. Each segment gets one map style index, one sorting-order step, one
	/// possible lock cloud border and one fade range.
	/// </summary>
	static readonly int _cloudSegLen = 30;

	int lastShowBtnIndex = 0; // 当前显示Button的上限（animation Index）

	public static float rChangeDis {
		get { return _inst._styleChangeDis; }
	}

	public static Transform rCloudsRoot {
		get { return _inst._cloudsRootTrans; }
	}
	
	public GameObject m_PopupCanvas;
	public GameObject m_Popup_Fabulous;
	public GameObject Step;
	[SerializeField]
	private Sprite CloudEnd_CN;
	public Transform m_Cloud_Panel;
	public Transform m_Cloud_Pool;

	private GameObject m_loadingImg = null;
	private bool isGoingNextLevel = false;
	[SerializeField]
	private GameObject
		Go_HeartUseEffect = null,
		GetMore = null;
	Map_BtnLevel LastLevelButton = null;
	bool isTurnNext = false;
    Vector3 stepPos = new Vector3(-137, 112);

	int mapIndex;
	int preLevelInMap;
	GameObject m_CollegePickUI;
	GameObject ScreenShot;
	float waitToTurnNext = 5f;

	Color m_PositiveColor_star = new Color(1f, 1f, 1f, 1f);
	Color m_NegativeCilor_star = new Color(0.21568628f, 0.14509805f, 0.7490196f, 0.47843137f);
	Color m_PositiveColor_image = new Color(0.70980394f, 0.0627451f, 0.827451f, 1f);
	Color m_PositiveColor_text = new Color(0.7529412f, 1f, 0f, 1f);
	Color m_NegativeColor_image = new Color(0.08235294f, 0.6f, 0.70980394f, 0.7f);
	Color m_NegativeColor_text = new Color(0.5058824f, 0.8f, 0.72156864f, 0.7f);

	/// <summary>
	/// Parallel lists: ad id i belongs to pack object i, and TryStepToNextLevel removes both at the
	/// same index.
	/// </summary>
	ArrayList m_PackGameObjects = new ArrayList();
	ArrayList m_PackAdsID = new ArrayList();

	List<Map_BgCloud> bgCloudList = new List<Map_BgCloud>();
	List<Transform> _btnLevelTransList;
	RectTransform _viewRectTrans;
	float scrollY;

	/// <summary>
	/// Kept in creation order, bottom to top, so StepToNextLevel always removes entry 0 as the next
	/// lock to open.
	/// </summary>
	List<GameObject> _lockClouds = new List<GameObject>(16);
	/// <summary>
	/// One fade per segment in rising Y. Each fade's lower bound is the previous fade's rBorder.
	/// </summary>
	List<MapStyle_Fade> _fadeList = new List<MapStyle_Fade>(16);
	/// <summary>
	/// Both are rebuilt every Update: the fades active at the current scroll and the graphics they
	/// use.
	/// </summary>
	List<MapStyle_Fade> _runFadeList = new List<MapStyle_Fade>(2);
	HashSet<Graphic> _activeGraphicList = new HashSet<Graphic>();

	void Awake() {
		_inst = this;
		lastShowBtnIndex = Vals.Inst._totalLevelCount;
		// With 90 levels this gives (90/30+1)*2+2 = 10, which is 2 above the highest cloud order
		// (orderLen 8 for segment 0), so the joker draws over every cloud.
		_giftJoker.GetComponent<MeshRenderer>().sortingOrder = ((Vals.Inst._totalLevelCount / _cloudSegLen) + 1) * 2 + 2;
		_giftJoker.gameObject.SetActive(false);
		var aa = Aux_UnityAndroid.Inst;
		Vals._menuClickTimes = 0;

		if (M_Functions.isAdsSelfShow) {
			M_Functions.isAdsSelfShow = false;
			Aux_UnityAndroid.Inst.umengEvent_Count(M_Functions.Event_Count_PlayGameAfterAdsSelf);
		}
	}

	void Start() {
		if (M_Functions.m_GameLanguage == LanguageIndex.Chinese) {
			_cloudEnd.GetComponent<Image>().sprite = CloudEnd_CN;
			_cloudEnd.GetComponent<Image>().SetNativeSize();
		}
		// Wipes all PlayerPrefs before any map data is read below.
		if (Vals.Inst._clearSave) {
			PlayerPrefs.DeleteAll();
		}
		Aux_UnityAndroid.Inst.hideAdNative();
		UIMovement.GetInstance();
		
		M_GameData.CheckPreitem();
		this.mapIndex = M_GameData.getMapIndex();
		ArrayList temp = M_GameData.ReadMapLevels((M_FightMaps)this.mapIndex);
		// Fills _btnLevelTransList, which the joker, step and heart code below index into, so it
		// must run first.
		initBtnLevels();

		// StepToNextLevel animates the step marker only when the new level is more than one past
		// this value.
		preLevelInMap = M_GameData.getPreLevelInMap(this.mapIndex);
		GameObject loading = Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
		loading.GetComponent<LoadingManager>().endLoading();
		ScreenShot = this.transform.FindChild ("Scaler").FindChild ("ScreenShot").gameObject;
		if (M_Functions.IsTestMod) {
			ScreenShot.SetActive (true);
			this.addListener(ScreenShot);
		}
		// When no new level is opening, the joker is shown or destroyed here; otherwise
		// OpenNextLevel handles it.
		if (!M_GameData.getIsOpenNewLevel()) {
			checkAndShowJoker(M_GameData.getLastLevel());
		}
		if(M_GameData.GetIsReadyToShowFabulous()){
			Instantiate(m_Popup_Fabulous, Vector2.zero, Quaternion.identity);
		} else {
			// With no popup to show, the next-level or heart-unlock step runs at once.
			FabulousClose();
		}
		InitHeadImg();
	}

	/// <summary>
	/// Starts the unlock sequence for a newly opened level. Otherwise, if the last level is still
	/// locked, it tries to spend a heart on it.
	/// </summary>
	public void FabulousClose () {
		if (M_GameData.getIsOpenNewLevel()) {
			StartCoroutine(OpenNextLevel());
		} else {
			// 非解封当前关卡，检查是否允许自动解封心计算关卡
			if (M_GameData.GetIsLastLevelLocked()) {
				TryShowHeartUseEffect();
			}
		}
	}

	void initBtnLevels() {
		Common_Expand.onGui(_viewRootTrans.parent.gameObject).dragStart += onScrollDragStart;
		Common_Expand.onGui(_viewRootTrans.parent.gameObject).dragEnd += onScrollDragEnd;
		Common_Expand.onGui(_viewRootTrans.parent.gameObject).drag += onScrollDrag;
		// 每一segment固定背景和抖动X
		UnityEngine.Random.InitState(8);
		int maxIndex = Vals.Inst._totalLevelCount-1;
		// getLastLevel is 1-based, so stayLevel is a 0-based button index. It is clamped when the
		// player is past the final level.
		int stayLevel = M_GameData.getLastLevel() -1; // start with 0 and the last opened level == stay level
		if (stayLevel > maxIndex) {
			stayLevel = maxIndex;
		}
		int endLevel = stayLevel;
		if (M_GameData.getIsOpenNewLevel()) {
			// While a new level is opening, the marker starts one button back and StepToNextLevel
			// moves it forward later.
			stayLevel--;
		}

		bgCloudList = new List<Map_BgCloud>(Vals.Inst._totalLevelCount/3);
		GameObject preBgCloudPfb = null;
		Map_BgCloud curBgCloud = null;
		// slotCap is the highest level index the current cloud can hold. With -1, index 0 always
		// creates the first cloud. Example: a first cloud with 3 attach points gives slotCap 2, so
		// levels 0 to 2 use it and level 3 creates the next cloud with cloudSlotStart 3.
		int slotCap = -1, cloudSlotStart = -1; // 当前云中剩余的站点 -1为首次
		float cloudStartY = 0.0f;
		int orderLen = ((Vals.Inst._totalLevelCount / _cloudSegLen) + 1) * 2;

		bool exDir = UnityEngine.Random.Range(0, 2) == 1;
		List<float> splitLinesY = new List<float>(16);
		// Depends on slotCap, cloudSlotStart and curBgCloud, so it must be called with indexes
		// rising by one, as the button loop does. It returns the attach point for the index.
		Func<int, Transform> fnSlotPool = index => {
			if (index > slotCap) {
				// Styles cycle per segment. For example, index 65 is segment 2 and uses style 2 %
				// _mapStyles.Length.
				int iStyle = (index / _cloudSegLen) % _mapStyles.Length;
				MapStyle mapStyle = _mapStyles[iStyle];
				// Only borders (30, 60, …) less than 30 above the 1-based last level get a split
				// line. With last level 35, borders 30 and 60 qualify and 90 does not, so later
				// fades have no upper bound.
				if (index > 0 && 0 == index % _cloudSegLen && index - M_GameData.getLastLevel() < _cloudSegLen) {
					// Uses the Y the new cloud will get below (cloudStartY + _mapCloudDis), so the
					// lock sits 120 under the first cloud of the new segment.
					float yLock = (cloudStartY + Vals.Inst._mapCloudDis) - 120.0f;
					if (index > stayLevel) {
						GameObject objLock = Instantiate(Vals.Inst._lockClouds.loaded);
						Transform tsfLock = objLock.transform;
						tsfLock.SetParent(_cloudsRootTrans);
						tsfLock.localPosition = new Vector3(0.0f, yLock);
						objLock.name = string.Format("lock_{0}", _lockClouds.Count);
						string skinLock = "BBT";
						// The skin is picked by 1-based segment number. Numbers outside the listed
						// cases keep the initial value.
						switch (index / _cloudSegLen + 1) {
							case 2: skinLock = "BBT"; break;
							case 3: skinLock = "GZ"; break;
							case 4: skinLock = "CD"; break;
							case 5: skinLock = "BG"; break;
							case 6: skinLock = "ZD"; break;
							case 7: skinLock = "ND"; break;
							case 8: skinLock = "BK"; break;
							case 9: skinLock = "FC"; break;
							case 10: skinLock = "DG"; break;
							case 11: skinLock = "BG"; break;
							case 12: skinLock = "CD"; break;
							case 13: skinLock = "BBT"; break;
							case 14: skinLock = "GZ"; break;
							default:
							
								break;
						}
						objLock.GetComponentInChildren<SkeletonAnimation>().initialSkinName = skinLock;
						objLock.GetComponentInChildren<SkeletonAnimation>().Reset();
						_lockClouds.Add(objLock);
					}
					// A split line is added even when no lock is created, so fade ranges stay
					// aligned to segments.
					splitLinesY.Add(yLock-256.0f);
				}

				// Takes the previous prefab out of a copy of the list, so consecutive clouds
				// differ whenever the style has more than one prefab.
				List<GameObject> bgCloudPfbCheckList = new List<GameObject>(mapStyle._bgCloudPfbs);
				bgCloudPfbCheckList.Remove(preBgCloudPfb);
				GameObject pfbBgCloud = preBgCloudPfb = Common_Expand.randGet(bgCloudPfbCheckList);
				GameObject objBgCloud = Instantiate(pfbBgCloud);
				Transform tsfBgCloud = objBgCloud.transform;
				tsfBgCloud.SetParent(_cloudsRootTrans);
				tsfBgCloud.SetAsFirstSibling();
				curBgCloud = objBgCloud.GetComponent<Map_BgCloud>();

				// The new cloud's capacity adds to slotCap; cloudSlotStart marks the first level
				// index on this cloud.
				slotCap += curBgCloud.getAttachPtCount();
				cloudSlotStart = index;
				float cy = cloudStartY + Vals.Inst._mapCloudDis;
				cloudStartY = cy;
				// Clouds rise by a fixed _mapCloudDis. The X offset is random between half and all
				// of _mapCloudRandX, on a random side.
				float dirX = UnityEngine.Random.Range(0, 2) == 1 ? 1.0f : -1.0f;
				tsfBgCloud.localPosition = new Vector3(dirX * UnityEngine.Random.Range(Vals.Inst._mapCloudRandX * 0.5f, Vals.Inst._mapCloudRandX), cy);
				
				curBgCloud.SetStartPos ();
				// Order drops by 2 per segment: with orderLen 8, segment 0 gets 8 and segment 1
				// gets 6, so lower segments draw over higher ones.
				int sortingOrder = orderLen - (index / _cloudSegLen) * 2;
				curBgCloud.initMapStyle(mapStyle, sortingOrder);
				bgCloudList.Add(curBgCloud);
				
				if(mapStyle._exCloudPfbs.Length > 0) {
					GameObject pfbEx = Common_Expand.randGet(mapStyle._exCloudPfbs);
					GameObject objEx = Instantiate(pfbEx);
					Transform tsfEx = objEx.transform;
					tsfEx.SetParent(tsfBgCloud);
					tsfEx.SetAsFirstSibling();
					tsfEx.localPosition = new Vector3(exDir ? mapStyle._exOffsetX.RandVal : -mapStyle._exOffsetX.RandVal, 0.0f, 0.0f);
					// Flipping exDir makes decorations alternate sides from one cloud to the next.
					exDir = !exDir;
				}
			}
			// The slot is relative to the cloud's first level. For example, index 4 on a cloud
			// starting at 3 uses attach point 1.
			return curBgCloud.getAttachPt(index - cloudSlotStart);
		};

		Transform tsfStayCloud = null;
		Transform tsfEndCloud = null;
		int endSegment = endLevel / _cloudSegLen;
		_btnLevelTransList = new List<Transform>(Vals.Inst._totalLevelCount);
		for (int i = 0; i < Vals.Inst._totalLevelCount; i++) {

			GameObject objBtn = Instantiate(_btnLevelPfb);
			Transform tsfBtn = objBtn.transform;
			_btnLevelTransList.Add(tsfBtn);

			Transform tsfSlot = fnSlotPool(i);
			// The new button is parented to the attach point returned for this level and sits at
			// the point's origin.
			tsfBtn.SetParent(tsfSlot);
			(tsfBtn as RectTransform).anchoredPosition = Vector2.zero;

			// tsfEndCloud is the cloud holding the first level of the segment after endLevel's
			// segment, and it sets how far the view may scroll. Example: endLevel 40 with endSegment 1
			// gives i = 59, since (59+1)/30 = 2.
			if (tsfEndCloud == null && (i + 1) / _cloudSegLen > endSegment) {
				tsfEndCloud = tsfSlot.parent; // 出现的下一个防撞区域
			}
			else if (i == endLevel) {
				tsfStayCloud = tsfSlot.parent;
			}

			Map_BtnLevel scrBtn = objBtn.GetComponent<Map_BtnLevel>();
			scrBtn.rwIndex = i;
			if (i == M_GameData.getLastLevel()) {
				LastLevelButton = scrBtn;
			}
			// curBgCloud was updated inside fnSlotPool, so this is the cloud holding this button.
			scrBtn.rwOnCloud = curBgCloud;
			Common_Expand.onGui(objBtn).click += onBtnLevel;
			Common_Expand.onGui(objBtn).drag += onBtnLevelDrag;
			Common_Expand.onGui(objBtn).dragStart += onBtnLevelDragStart;
			Common_Expand.onGui(objBtn).dragEnd += onBtnLevelDragEnd;

			// This is the start of the segment after the last opened level, and buttons from it on
			// are hidden. Last level 35 gives (34/30)*30+30 = 60. Opening level 31 gives
			// (31-1-1)/30*30+30 = 30, so level 31 stays hidden until StepToNextLevel reveals it.
			lastShowBtnIndex = ((M_GameData.getLastLevel() - 1 - M_Functions.BoolToInt (M_GameData.getIsOpenNewLevel())) / _cloudSegLen) * _cloudSegLen + _cloudSegLen;
			if (i >= lastShowBtnIndex && !M_Functions.IsTestMod) {
				objBtn.gameObject.SetActive (false);
			}

		}
		// 描绘style
		int ib=0, isplit = 0;
		// Builds one fade per segment. ib cycles through _bgList and _curtainList, which must be
		// at least as long as _mapStyles. max is a split line plus half of _styleChangeDis, or
		// float.MaxValue once the split lines run out.
		for (int i = 0; i < Vals.Inst._totalLevelCount; ) {
			Graphic a = _bgList[ib];
			Graphic c = _curtainList[ib];
			float min = -1000.0f;
			float max = _styleChangeDis * 0.5f;
			if (isplit < splitLinesY.Count )
				max += splitLinesY [isplit];
			else {
				max = float.MaxValue;
			}
			if (_fadeList.Count > 0) {
				min = _fadeList[_fadeList.Count - 1].rBorder;
			}
            MapStyle_Fade fade = new MapStyle_Fade(a, c, min, max);
            _fadeList.Add(fade);
			if (++ib == _mapStyles.Length) {
				ib = 0;
			}
			++isplit;
			i += _cloudSegLen;
		}
		// Step站点位置(有可能等于_totalLevelCount，但其在count内的站点一定)
		Transform tsfStepStayBtn = _btnLevelTransList[stayLevel];
		Transform tsfStep = Step.transform;
		// Past the final level, the marker sits on the last button.
		if (M_GameData.getLastLevel() > Vals.Inst._totalLevelCount) {
			tsfStep.SetParent(_btnLevelTransList[Vals.Inst._totalLevelCount-1]);
			tsfStep.localPosition = Vector3.zero;
		} else {
			tsfStep.SetParent(tsfStepStayBtn);
			tsfStep.localPosition = Vector3.zero;
			// Makes the marker the last child, so it draws after the button's other children.
			Step.transform.SetAsLastSibling();
		}

		// 根云下移距离, 最大预测位置 = 主体中心位置 + 半高 + 额外偏移
		float heightMin = 2800.0f;
		float heightView = 4000.0f;
		float heightEndLine = 1945.6f;
		float heightShow = curBgCloud.transform.localPosition.y + curBgCloud.getHeightHalf () + 1792.0f;
		if (!M_Functions.IsTestMod) {
			if (tsfEndCloud != null) {
				float tryHeight = tsfEndCloud.localPosition.y + tsfEndCloud.GetComponent<Map_BgCloud>().getHeightHalf() + heightEndLine;
				heightView = Mathf.Min(tryHeight, heightShow);
			} else {
				float tryHeight = tsfStayCloud.localPosition.y + tsfStayCloud.GetComponent<Map_BgCloud>().getHeightHalf() + heightEndLine;
				heightView= Mathf.Min(tryHeight, heightShow );
			}
		} else {
			heightView = heightShow;
		}
		// Adds height for screens taller than 16:9. A 1920x1080 ratio adds 0. A 2340x1080 ratio
		// adds (2.1667/1920*1080-1)*1000 ≈ 218.75.
		heightView += (((float)Screen.height / (float)Screen.width) / 1920.0f * 1080.0f - 1.0f) * 1000.0f;
		if (heightView < heightMin) {
			heightView = heightMin;
		}

        _viewRootTrans.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0f, heightView+30f);

		// curBgCloud is the last, topmost cloud, so the end decoration crowns the map.
		_cloudEnd.SetParent (curBgCloud.transform);
		_cloudEnd.localPosition = new Vector3 (0f, 640);
        _cloudEnd.localScale = new Vector3(1.2f, 1.2f, 1f);
        _cloudEnd.SetAsFirstSibling();
        // A button's parent is its attach point, whose parent is the cloud; summing their local Ys
        // gives the marker's height in the content. The clamp to [1400, heightView-1400] is never
        // empty because heightMin is 2800.
        float stepPosY = tsfStepStayBtn.parent.localPosition.y + tsfStepStayBtn.parent.parent.localPosition.y + Vals.Inst._initStepOffect;
		stepPosY = Mathf.Max(1400.0f, stepPosY);
		stepPosY = Mathf.Min(stepPosY, heightView-1400.0f);
		_viewRootTrans.localPosition = (new Vector2(0.0f, -stepPosY));

		// 恢复云随机
		UnityEngine.Random.InitState(_randSeed);
		foreach(var cloud in bgCloudList) {
			cloud.initRandImg();
		}
		UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
		
	}

	public float getScrollY() {
		return Scroll_Y;
	}

	#region Transaction by Code
    
    /// <summary>
    /// Snaps to from at once, then tweens to to.
    /// </summary>
    public void glbScaleAni(float from, float to, float time) {
        _glbScaleTrans.localScale = new Vector3(from, from, 1.0f);
		_glbScaleTrans.DOScale(to, time);
    }

	/// <summary>
	/// Vertical scrolling stays off until StepToNextLevel turns it back on. Level 2 skips the joker
	/// calls here because coGiftJoker animates the joker instead.
	/// </summary>
	IEnumerator OpenNextLevel() {
		isGoingNextLevel = true;
		this._scrollRect.vertical=false;
		int newLevel = M_GameData.getLastLevel();
		if (newLevel == Vals.Inst._giftStartLevel) {
			showJoker(Vals.Inst._giftStartLevel);
		}
		else if (newLevel != 2) {
			checkAndShowJoker(newLevel);
		}
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(0.4f);
		if (newLevel == 2) {
			yield return coGiftJoker(newLevel);
		}
		StartCoroutine(StepToNextLevel(newLevel));
	}

	bool _isJokerAni = false;

	/// <summary>
	/// Has jumps only for newLevel 2, where endLevel is _giftStartLevel. With _giftStartLevel 6,
	/// indexes 1 to 5 lose the start (1) and the end (5), leaving [2,3,4]. The joker jumps to 2 and
	/// 4, then 40 units above 5.
	/// </summary>
	IEnumerator coGiftJoker(int newLevel) {
		int endLevel = -1;
		if (newLevel == 2) {
			endLevel = Vals.Inst._giftStartLevel;
		}
		this._isJokerAni = true;
		yield return new WaitForSeconds(0.2f);
		this._giftJoker.gameObject.SetActive(true);
		Vector3 startPos = _btnLevelTransList[newLevel-1].position;
		this._giftJoker.rTrans.position = startPos;
		Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._Voice_Haha.loaded);
		this._giftJoker.rState.AddAnimation(0, "RC", false, 0);
		this._giftJoker.rState.AddAnimation(0, "XH", true, 0);
		float duration = Common_Expand.getDuration(this._giftJoker.rState, "RC");

		yield return new WaitForSeconds(duration + 1f);
		List<Transform> btnTransList = new List<Transform>();
		for (int i = newLevel - 1; i < endLevel; i++) {
			Transform btnTrans = _btnLevelTransList[i];
			btnTransList.Add(btnTrans);
		}
		btnTransList.RemoveAt(0);
		Transform theLastStand = _btnLevelTransList[endLevel-1];
		Map_BgCloud theLastCloud = theLastStand.GetComponent<Map_BtnLevel>().rwOnCloud;
		btnTransList.Remove(theLastStand);
		duration = Common_Expand.getDuration(this._giftJoker.rState, "T");
		float targetScale = 1.0f;
		for (int i = 0; i < btnTransList.Count; i += 2) {
			Map_BgCloud jumpCloud = btnTransList[i].GetComponent<Map_BtnLevel>().rwOnCloud;
			// The joker takes each cloud's X scale so its size matches the cloud it lands on.
			targetScale = jumpCloud.transform.localScale.x;
			this._giftJoker.rState.SetAnimation(0, "T", false);
			yield return this._giftJoker.coJumpToPos(btnTransList[i].position, duration, targetScale, jumpCloud.rCurColor);
		}
		targetScale = theLastCloud.transform.localScale.x;
		this._giftJoker.rState.SetAnimation(0, "T", false);
		yield return this._giftJoker.coJumpToPos(theLastStand.position + Vector3.up * 40.0f, duration, targetScale, theLastCloud.rCurColor);
		// Reparenting makes the joker move with its final cloud; z is zeroed after the world-space
		// jump.
		this._giftJoker.rTrans.SetParent(theLastCloud.transform);
		Vector3 Pos = this._giftJoker.GetComponent<RectTransform>().anchoredPosition;
		Pos.z = 0.0f;
		this._giftJoker.GetComponent<RectTransform>().anchoredPosition = Pos;

		this._giftJoker.rState.AddAnimation(0, "XH", true, 0);

		this._giftJoker.wLastStand = theLastCloud;
		this._isJokerAni = false;
	}

	/// <summary>
	/// standLevel is 1-based. The joker stands 40 units above that button and is scaled by the
	/// inverse of the minimum map image scale.
	/// </summary>
	void showJoker(int standLevel) {
		this._giftJoker.gameObject.SetActive(true);
		Transform btnTrans = _btnLevelTransList[standLevel - 1];
		Vector3 pos = btnTrans.position;
		pos.z = 0.0f;
		Map_BgCloud btnCloud = btnTrans.GetComponent<Map_BtnLevel>().rwOnCloud;
		this._giftJoker.rTrans.position = pos;
		this._giftJoker.rTrans.SetParent(btnCloud.transform);
		Vector3 anchoredPos = this._giftJoker.GetComponent<RectTransform>().anchoredPosition;
		anchoredPos.z = 0.0f;
		anchoredPos.y += 40.0f;
		this._giftJoker.GetComponent<RectTransform>().anchoredPosition = anchoredPos;
		this._giftJoker.rTrans.localScale = Vector3.one / Vals.Inst._mapImgScale._min;
		this._giftJoker.rState.SetAnimation(0, "XH", true);
		this._giftJoker.wLastStand = btnCloud;
	}

	void checkAndShowJoker(int newLevel) {
		// Only levels strictly between 1 and _giftStartLevel keep the joker; otherwise its object
		// is destroyed.
		if (newLevel > 1 && newLevel < Vals.Inst._giftStartLevel) {
			showJoker(Vals.Inst._giftStartLevel);
		}
		else {
			UnityEngine.Object.Destroy(_giftJoker.gameObject);
		}
	}

	IEnumerator StepToNextLevel(int newLevel) {
		// 已通关
		if (newLevel > Vals.Inst._totalLevelCount) {
			Step.transform.localPosition = Vector3.zero;
			isGoingNextLevel = false;
			yield break;
		}
		// 解封心计算关卡事件
		if (1 == (newLevel % _cloudSegLen)) {
			// 云撤除动画
			GameObject objLock = _lockClouds[0];
			SkeletonAnimation g = objLock.GetComponentInChildren<SkeletonAnimation> ();
			g.state.SetAnimation(0, "TC", false);
			objLock.GetComponent<Map_LockCloud>().CloudOut();
			yield return new WaitForSeconds(1.8f);
			_lockClouds.RemoveAt(0);
			// The opening flag is still set, so new level 31 gives (31-1-1)/30*30+30 = 30, and
			// buttons 30 to 59 become visible.
			int lastShowBtnIndex = ((M_GameData.getLastLevel() - 1 - M_Functions.BoolToInt (M_GameData.getIsOpenNewLevel())) / _cloudSegLen) * _cloudSegLen + _cloudSegLen;
			for(int i=0;i<_cloudSegLen && lastShowBtnIndex + i < _btnLevelTransList.Count;i++){
				if (_btnLevelTransList [lastShowBtnIndex + i] != null) {
					_btnLevelTransList [lastShowBtnIndex + i].gameObject.SetActive (true);
				}
			}

		}
		bool isStepMove = false;
		if (((newLevel - preLevelInMap) > 1)) {
            // The marker jumps to the previous button, then eases to the new one. It is reparented
            // only when the tween finishes.
            Step.transform.position = _btnLevelTransList[newLevel - 2].position;
            float _duration = 1.3f;
            if (M_GameData.getIsOpenNewLevel())
                _duration = 2f;
            Step.transform.DOMove(_btnLevelTransList[newLevel - 1].position, _duration).SetEase(Ease.OutExpo).OnComplete(() => { Step.transform.SetParent(_btnLevelTransList[newLevel - 1]); });
			isStepMove = true;
			TryShowHeartUseEffect();
		}
        
		yield return new WaitForSeconds(0.25f);

		if (newLevel == Vals.Inst._giftStartLevel) {
			Vector3 jokerPos = this._giftJoker.rTrans.position;
			bool goOn = false;
			Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._Voice_OpenGift.loaded);
			// The loop below waits for the first Spine event of "CF" before going on; "TC" plays
			// when "CF" completes.
			TrackEntry ent = this._giftJoker.rState.SetAnimation(0, "CF", false);
			this._giftJoker.rState.TimeScale = 1.2f;
			ent.Event += delegate(Spine.AnimationState s, int id, Spine.Event e) {
				goOn = true;
			};
			ent.Complete += delegate(Spine.AnimationState s, int id, int c) {
				this._giftJoker.rState.SetAnimation(0, "TC", false);
			};
			while (!goOn) {
				yield return null;
			}
			this.isTurnNext = true;
			Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndThrowGold.loaded);
		}

		// isTurnNext is set by the gift branch above; it opens the popup for newLevel and clears
		// the flags.
		if (isTurnNext) {
			GameObject popup = Instantiate(m_PopupCanvas, Vector2.zero, Quaternion.identity) as GameObject;
			popup.GetComponent<PopupManager>().InitLevel(newLevel);
			M_GameData.setTurnNextLevel(false);
			isTurnNext = false;
			M_GameData.setIsOpenNewLevel (false);
		}
		isGoingNextLevel = false;
		if (isStepMove) {
			yield return new WaitForSeconds (1.75f);
		}
		// Scrolling is re-enabled unless isMapLock2 is set.
		if(!isMapLock2)
			this._scrollRect.vertical=true;
		yield return new WaitForSeconds(1.0f);
		M_GameData.setIsOpenNewLevel(false);
	}

	/// <summary>
	/// With at least one heart, it plays an effect from the heart counter to the last level button,
	/// consumes the heart and unlocks that level. HasHeartUse makes OnDestroy clear the open-level
	/// flag.
	/// </summary>
	public void TryShowHeartUseEffect() {
		// 若满足解封心计算关卡需求，播特效播UI刷新
		if (M_GameData.getHeart() > 0) {
			GameObject go_HeartEffect = Instantiate(Go_HeartUseEffect, Vector2.zero, Quaternion.identity) as GameObject;
			go_HeartEffect.GetComponent<HeartUseEffect>().InitEffect(HeadInMap.Instance._heartTrans.parent.FindChild("Heart_Text").position, _btnLevelTransList[M_GameData.getLastLevel()-1].position);
			M_GameData.setHeartUse(true);
			M_GameData.UpdateHeart();
			M_GameData.SetLastlevelLocked(false);
			HeadInMap.Instance.HeartUseShake();
			HasHeartUse = true;
		}
	}

	void OnDestroy () {
		if (HasHeartUse) {
			M_GameData.setIsOpenNewLevel (false);
		}
	}
	bool HasHeartUse = false;
	#endregion
    
	public void UnlockLastLevel() {
		_btnLevelTransList[M_GameData.getLastLevel() - 1].GetComponent<Map_BtnLevel>().showNewLevel();
		if (M_GameData.getTurnNextLevel()) {
			// The flag is checked again after 0.8 s, so the popup opens only if it is still set.
			Common_Expand.delayCall(this, () => {
				if (M_GameData.getTurnNextLevel()) {
					GameObject popup = Instantiate(m_PopupCanvas, Vector2.zero, Quaternion.identity) as GameObject;
					popup.GetComponent<PopupManager>().InitLevel(M_GameData.getLastLevel());
				}
			}, 0.8f);
		}
	}

	bool isPopupOpened = false;
	// 给PopupManager调用，关闭之后尝试在上一弹窗后step到下一关
	public void TryStepToNextLevel(bool isClaimed, M_VungleAds m_adsID) {
		isPopupOpened = false;
		if (isGoingNextLevel)
			StartCoroutine(StepToNextLevel(M_GameData.getLastLevel()));
		if (isClaimed) {
			for (int i = 0, n = m_PackAdsID.Count; i<n; i++) {
				if((M_VungleAds)m_PackAdsID[i] == m_adsID){
					Debug.Log(m_PackGameObjects[i]);
					((GameObject)m_PackGameObjects[i]).transform.FindChild("Pack").GetComponent<PackInMap>().ClosePack();
                    m_PackGameObjects.RemoveAt(i);
                    m_PackAdsID.RemoveAt(i);
				}
			}
		}
	}

	bool isWaitToUnlockMap = false;

	void Update () {
		// 刷新scrollY.
		if (_viewRectTrans == null) {
			_viewRectTrans = _viewRootTrans as RectTransform;
		}
		// Scroll_Y is the negated content Y, so it grows as the view moves up the map.
		Scroll_Y = -_viewRectTrans.anchoredPosition.y;
		for (int i = 0, n = bgCloudList.Count; i < n; i++) {
			bgCloudList[i].CheckActive();
		}

		scrollY = getScrollY();

		_runFadeList.Clear();
		_activeGraphicList.Clear();
		int iCloudCount = _fadeList.Count;
		for (int i = 0; i < iCloudCount; i++) {
			MapStyle_Fade fade = _fadeList[i];
			if (fade.isActive(scrollY)) {
				_runFadeList.Add(fade);
				_activeGraphicList.Add(fade.rBg);
				_activeGraphicList.Add(fade.rCurtain);
			}
		}
		// A graphic shared by several fades stays on while any active fade uses it. SetActive is
		// called only when the state changes.
		for (int i = 0; i < _bgList.Length; i++) {
			if ( _activeGraphicList.Contains (_bgList [i]) ) {
				if (!_bgList [i].gameObject.activeSelf)
					_bgList [i].gameObject.SetActive (true);
			}
			else if (_bgList [i].gameObject.activeSelf) {
				_bgList [i].gameObject.SetActive (false);
			}
			if ( _activeGraphicList.Contains (_curtainList [i]) ) {
				if (!_curtainList [i].gameObject.activeSelf)
					_curtainList [i].gameObject.SetActive (true);
			}
			else if (_curtainList [i].gameObject.activeSelf) {
				_curtainList [i].gameObject.SetActive (false);
			}
		}

		// Only fades active at this scroll get update, after their graphics are on.
		iCloudCount = _runFadeList.Count;
		for (int i = 0; i < iCloudCount; i++) {
			_runFadeList[i].update(scrollY);
		}
	}

	float Scroll_Y = 0.0f;

	[SerializeField]
	private Image m_HeadImg;

	#region UI交互
	void addListener(GameObject m_obj) {
		EventTriggerListener.Get(m_obj).onClick = this.OnButtonClick;
	}

	bool isMapLock2 = false;

	void OnButtonClick(GameObject go) {
		// Taps are ignored during a step sequence or while isMapLock2 is set. The screenshot
		// button enters screenshot mode on map level 1 and loads scene index 2.
		if (this.isGoingNextLevel && M_GameData.getLastLevel()<=this.preLevelInMap+Vals.Inst._totalLevelCount) {
			return;
		}
		if(isMapLock2){
			return;
		}
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
		if (go == this.ScreenShot) {
			M_Functions.IsScreenshotMod = true;
			M_GameData.setMapLevel (1);
			Application.LoadLevel (2);
		}

	}

	/// <summary>
	/// Retries every second until a player picture is available, with no retry limit.
	/// </summary>
	void InitHeadImg () {
		Sprite imgF = Aux_UnityAndroid.Inst.GetPlayerFacebookPic();
		if (imgF != null) {
			Debug.Log("<<<<<<<<< 有facebook图片资源：" + imgF);
			
			m_HeadImg.sprite = imgF;
		}
		else {
			Common_Expand.delayCall(this, () => {
				InitHeadImg();
			}, 1.0f);
		}
	}

	void changeHeadImg(Sprite NewImg) {
		if(MapSource.Instance != null)
			MapSource.Instance.HeadImgs[0] = NewImg;
		m_HeadImg.sprite = NewImg;
		if(m_loadingImg != null)
			GameObject.Destroy(m_loadingImg);
	}

	/// <summary>
	/// Ignored while dragging, stepping or animating the joker. Outside test mode, levels past the
	/// last opened one are ignored. The locked last level opens GetMore; otherwise a popup opens
	/// for 1-based level rwIndex+1.
	/// </summary>
	public void onBtnLevel(GameObject sender, PointerEventData evtData) {
		if (_inDraging || isGoingNextLevel || _isJokerAni) {
			return;
		}
		Map_BtnLevel scr = sender.GetComponent<Map_BtnLevel>();
		if(!M_Functions.IsTestMod && scr.rwIndex>M_GameData.getLastLevel()-1){
			return;
		}
		if(scr.rwIndex==M_GameData.getLastLevel()-1 && M_GameData.GetIsLastLevelLocked()){
			Instantiate(GetMore,Vector3.zero,Quaternion.identity);
		}
		else{
			Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
			M_GameData.isModGrow = false;
			M_GameData.isChallengeMod = false;
			GameObject popup = Instantiate(m_PopupCanvas, Vector2.zero, Quaternion.identity) as GameObject;
			popup.GetComponent<PopupManager>().InitLevel(scr.rwIndex + 1);
			M_GameData.setIsOpenNewLevel(false);
		}
	}

	/// <summary>
	/// Button drag handlers forward to the scroll handlers, so a drag that starts on a button still
	/// scrolls the map.
	/// </summary>
	void onBtnLevelDrag(GameObject sender, PointerEventData eventData) {
		if (_scrollRect == null) {
			return;
		}
		// 正常滚动  
		if (isGoingNextLevel || _isJokerAni) {
			return;
		}
		onScrollDrag(sender, eventData);
	}

	void onBtnLevelDragStart(GameObject sender, PointerEventData eventData) {
		if (_scrollRect == null) {
			return;
		}
		if (isGoingNextLevel || _isJokerAni) {
			return;
		}
		onScrollDragStart(sender, eventData);
	}

	void onBtnLevelDragEnd(GameObject sender, PointerEventData eventData) {
		if (_scrollRect == null) {
			return;
		}
		if (isGoingNextLevel || _isJokerAni) {
			return;
		}
		onScrollDragEnd(sender, eventData);
	}

	void onScrollDrag(GameObject sender, PointerEventData eventData) {
		if (_scrollRect == null || isGoingNextLevel || _isJokerAni || !_inDraging) {
			return;
		}
		// Position is scaled by the same factor as pressPosition at drag start, so the
		// ScrollRect's drag distance is multiplied by _mapScrollSpeed.
		eventData.position *= Vals.Inst._mapScrollSpeed;
		if (_skipFrame > 0) {
			_skipFrame--;
			return;
		}
		_scrollRect.OnDrag(eventData);
	}

	/// <summary>
	/// Reset to 1 on each drag start, so the first drag event after it is dropped.
	/// </summary>
	int _skipFrame = 1;

	void onScrollDragStart(GameObject sender, PointerEventData eventData) {
		if (_scrollRect == null || isGoingNextLevel || _isJokerAni) {
			return;
		}
		_skipFrame = 1;
		eventData.pressPosition *= Vals.Inst._mapScrollSpeed;
		eventData.position *= Vals.Inst._mapScrollSpeed;
		this._scrollRect.OnBeginDrag(eventData);
		this._inDraging = true;
	}

	void onScrollDragEnd(GameObject sender, PointerEventData eventData) {
		if (_scrollRect == null || isGoingNextLevel || _isJokerAni || !_inDraging) {
			return;
		}
		eventData.position *= Vals.Inst._mapScrollSpeed;
		this._scrollRect.OnEndDrag(eventData);
		this._inDraging = false;
	}

	bool _inDraging = false;

	#endregion
}
