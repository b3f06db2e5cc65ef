/*
 * Handles a won level. Awake registers the static instance, sets the Next text and hides the hero
 * and the Next and Replay buttons. Start writes m_level + 1 as the win level, logs the win, slides
 * the popup in, fades out the music, plays the end sound and starts two coroutines. coHeroColor
 * ties the hero's fade to the canvas alpha and listens for hero Spine events. coEndProcess picks a
 * gift pack from the owned stars, lights stars, and then reveals Next, and after short random
 * delays Replay and Close. Every button is guarded by _isLocked and hands off to a loading canvas;
 * the gift box is shown by the hero's "UI" event and hidden when its "TC" animation ends.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using Spine;
using UnityEngine.EventSystems;

public class PopupManager_Victory : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it always refers to the most recently awakened victory popup.
    /// </summary>
    public static PopupManager_Victory _inst;

    private GameObject Star1;
    private GameObject Star2;
    private GameObject Star3;

    private Transform Part_Level;
    private Transform m_transform;

    private int m_level;

    private AsyncOperation async;

    private bool _isLocked;

    [SerializeField] private Vector3 _starOffset;
    [SerializeField] private Vector3 _starScale;
    [SerializeField] private AudioClip _sndVictory;
    [SerializeField] private MeshRenderer _heroRender;
    [SerializeField] private GameObject _btnNext;
    [SerializeField] private GameObject _btnReplay;
    [SerializeField] private GameObject _btnClose;
    [SerializeField] private Text Text_Level;
    [SerializeField] private Text Text_Next;
    [SerializeField] private SkeletonAnimation _skGiftBox;
    [SerializeField] private SkeletonAnimation _skHero;
    [SerializeField] private Image _curtain;

    private AdsGiftPack resGift;
    private float oriA;

    void Awake()
    {
        _inst = this;

        Common_Expand.SetFont(this);
        Text_Next.text = LanguageManager.GetInstance().GetGameText(LanguageText.Level_Next);
        _heroRender.gameObject.SetActive(false);
        _btnNext.gameObject.SetActive(false);
        _btnReplay.gameObject.SetActive(false);
    }

    #region Unity interface methods
    private void Start()
    {
        m_level = M_GameData.getMapLevel();
        M_GameData.SetWinLevel(m_level + 1);

        Glb<Aux_UnityAndroid>.Inst.umengLevel(m_level, Aux_UnityAndroid.eUmengLevelState.Win);

        initCanvas();
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);

        Glb<CommonCode.SndMgr>.Inst.stopBgm(fOut: true);

        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiLevelEnd.loaded);

        // Both coroutines start in the same frame; coHeroColor waits one frame before touching the
        // canvas.
        StartCoroutine(coHeroColor());
        StartCoroutine(coEndProcess());

        M_GameData.SetLevelEnd(m_level, false);
    }
    #endregion

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        // The current track entry's text is compared against animation names such as "TC".
        string currentAniName = state.GetCurrent(trackIndex).ToString();

        switch (currentAniName)
        {
            // "TC" is started by ClickToOpenGift; when it finishes, the gift box is hidden.
            case "TC":
                _skGiftBox.gameObject.SetActive(false);
                break;
            default:
                break;
        }



    }

    void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        string eventName = e.ToString();
        switch (eventName)
        {
            // The hero's "UI" event shows the gift box, subscribes these same handlers to the
            // box's animation state, and queues "XH" looping on track 0.
            case "UI":
                _skGiftBox.gameObject.SetActive(true);
                _skGiftBox.state.Event += state_Event;
                _skGiftBox.state.End += state_End;
                _skGiftBox.state.AddAnimation(0, "XH", true, 0f);
                break;
            case "wupin_RC":
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Gift packs are cumulative star thresholds. Example: pack _level values 5, 10, 15 and ownStar
    /// 12 give totals 5 then 15; since 12 &lt; 15 the second pack is chosen and giftStartBase = 15
    /// - 10 = 5.
    /// </summary>
    private IEnumerator coEndProcess(bool skipStar = false)
    {
        int ownStar = M_GameData.rwOwnStar;
        AdsGiftPack[] giftList = Vals.Inst._adsGiftPacks;

        int giftStartBase = 0;

        resGift = null;

        int packTotal = 0;
        for (int i = 0; i < giftList.Length; i++)
        {
            AdsGiftPack gif = giftList[i];
            packTotal += gif._level;
            if (ownStar < packTotal)
            {
                resGift = gif;
                giftStartBase = packTotal - gif._level;
                break;
            }
        }

        // Once past every pack, a synthetic 20-star pack is used. Example: packTotal 30 and
        // ownStar 55 give _cha = 25 % 20 = 5 and giftStartBase 50. With an empty list, packTotal
        // stays 0.
        if (resGift == null)
        {
            resGift = new AdsGiftPack();
            int _cha = (ownStar - packTotal)%20;
            resGift._level = 20;
            giftStartBase = ownStar - _cha;
        }

        // Start calls this without arguments, so on that path stars are always lit before the
        // buttons appear.
        if (!skipStar)
        {
            int starCount = LevelManager.Instance.m_UIHeadManager.lightStar;
            yield return lightingAStar(starCount);
            Glb<CommonCode.SndMgr>.Inst.playSnd(_sndVictory);
        }

        // Next appears as soon as the stars are done, and its handler is attached only here.
        _btnNext.SetActive(true);
        _btnNext.onGui().click += ui_btnNext;

        // The tweens only act as timers: each drives the captured timer from 0 to 1 over a random
        // 0–0.2 s (Replay) or 0–0.1 s (Close), and only their OnComplete callbacks have an effect.
        float timer = 0f;
        DOTween.To(() =>
        {
            return timer;
        }, x =>
        {
            timer = x;
        }, 1f, UnityEngine.Random.Range(0f, 0.2f)).OnComplete(()=>
        {
            _btnReplay.SetActive(true);
            _btnReplay.onGui().click += ui_btnReplay;
        });

        timer = 0f;
        DOTween.To(() =>
        {
            return timer;
        }, x =>
        {
            timer = x;
        }, 1f, UnityEngine.Random.Range(0f, 0.1f)).OnComplete(() =>
        {
            _btnClose.SetActive(true);
            _btnClose.onGui().click += ui_btnClose;
        });


    }

    private IEnumerator coHeroColor()
    {
        yield return null;
        CanvasGroup canvasGrp = transform.FindChild("Scaler").GetComponent<CanvasGroup>();

        _heroRender.gameObject.SetActive(true);
        _skHero.state.Event += state_Event;
        // Starting from Color.clear keeps the hero invisible until the loop applies the first
        // alpha.
        _heroRender.material.SetColor("_cColor", Color.clear);

        Color color = Color.white;
        while (true)
        {
            float alpha = canvasGrp.alpha;
            color.r = alpha;
            color.g = alpha;
            color.b = alpha;
            color.a = alpha;

            _heroRender.material.SetColor("_cColor", color);

            yield return null;
        }
    }

    #region 初始化 initCanvas

    private void initCanvas()
    {
        m_transform       = transform.FindChild("Scaler").FindChild("Scaler");

        Part_Level        = m_transform.FindChild("Background_Level");
        Star1             = Part_Level.FindChild("Stars_lighting").FindChild("Star1").gameObject;
        Star2             = Part_Level.FindChild("Stars_lighting").FindChild("Star2").gameObject;
        Star3             = Part_Level.FindChild("Stars_lighting").FindChild("Star3").gameObject;

        // The slot images stay disabled; lit stars are spawned as children of these slots.
        Star1.GetComponent<Image>().enabled = false;
        Star2.GetComponent<Image>().enabled = false;
        Star3.GetComponent<Image>().enabled = false;

        InitLevelInfo();
    }

    /// <summary>
    /// Waits 0.5 s, then spawns one star every 0.1 s. n of 0 spawns none, and any n above 3 keeps
    /// reusing Star3 after the third star.
    /// </summary>
    private IEnumerator lightingAStar(int n)
    {
        yield return new WaitForSeconds(0.5f);

        GameObject target = Star1;
        for (int i = 0; i < n; i++)
        {
            if (i == 1)
            {
                target = Star2;
            }
            else if (i == 2)
            {
                target = Star3;
            }

            GameObject m_star = ScoreManager.Instance.LightingAVictoryStar(Vector2.zero, target.transform.localRotation);
            m_star.GetComponent<EvaluateAnim>().setVictoryStar();

            // Parenting comes first so the inspector offset and scale apply relative to the star
            // slot.
            m_star.transform.parent = target.transform;
            m_star.transform.localPosition = _starOffset;
            m_star.transform.localScale = _starScale;

            yield return new WaitForSeconds(0.1f);
        }
    }

    private void InitLevelInfo()
    {
        Text_Level.text = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Level) + " " + m_level;
    }

    #endregion

    #region Button Events
    public void ui_btnClose(GameObject sender, PointerEventData e)
    {
        if (_isLocked)
            return;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        _isLocked = true;
        loadLevel();
    }

    public void ui_btnNext(GameObject sender, PointerEventData e)
    {
        if (_isLocked)
            return;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        // The next-level flag is set only while the last level reached is within the total level
        // count; otherwise Next behaves like Close.
        if (M_GameData.getLastLevel() <= Vals.Inst._totalLevelCount)
        {
            M_GameData.setMapLevel_Next(m_level);

            M_GameData.setTurnNextLevel(true);
        }
        _isLocked = true;
        loadLevel();
    }

    public void ui_btnReplay(GameObject sender, PointerEventData e)
    {
        if (_isLocked)
            return;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        _isLocked = true;
        // Replay uses the replay loading source with isReplay true, so LoadLevelSence(true)
        // reloads LevelSence.
        replay();
        _isLocked = true;
    }

    private void replay()
    {
        GameObject m_loading = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        m_loading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromVictory_Replay, true, M_Functions.RandomLoading);
        m_loading.GetComponent<LoadingManager>().m_popupManager_Victory = this;
    }

    private void loadLevel()
    {
        GameObject m_loading = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        m_loading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromVictory, M_Functions.RandomLoading);
        m_loading.GetComponent<LoadingManager>().m_popupManager_Victory = this;
    }
    #endregion

    public void LoadLevelSence(bool isReplay = false)
    {
        StartCoroutine(loadSence(isReplay));
    }

    IEnumerator loadSence(bool isReplay)
    {
        string Name = "MapSence";
        if (isReplay == true)
            Name = "LevelSence";
        async = Application.LoadLevelAsync(Name);
        yield return async;
    }

    private void OnDestroy()
    {
        // Shares the static counter and threshold with the fail popup.
        if (M_GameData.getLastLevel() < 10)
            return;
        Vals._playTimes++;
        if (Vals._playTimes == 3)
        {
            if (M_GameData.GetIsPlayAds())
            {
                Glb<Aux_UnityAndroid>.Inst.showAdInter("main", null);
            }
            Vals._playTimes = 0;

        }
    }

    public void ClickToOpenGift()
    {
        // isTimeLock with this key throttles repeated clicks on the gift box.
        if (Common_Expand.isTimeLock("isClickToOpenGift"))
            return;
        // Plays "TC" once on track 0; state_End then hides the box.
        _skGiftBox.state.SetAnimation(0, "TC", false);
    }
}
