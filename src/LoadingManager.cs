/*
 * Runs the loading overlay shown between scenes. Either startLoading overload records where the
 * load came from and clears the guide text. It then fades in the loading text and images, starts
 * the dot animation and, one frame later, plays the "RC" intro. When "RC" ends, state_End waits
 * _stayTime, starts the "XH" loop and asks the manager that matches the load source to load the
 * level scene. endLoading plays the "TC" outro, fades everything out and restores the ads on the
 * map, and state_End destroys the overlay when "TC" ends. The manager field for the chosen source
 * has to be set before loading starts.
 */
using DG.Tweening;
using Spine;
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour
{
    private int dotCount;

    private SkeletonAnimation m_animation;

    private Text m_LoadingGuideText;

    /// <summary>
    /// Guide text colour; ChangeSkinAndText gives it the loading text's alpha, which startLoading
    /// has just set to 0.
    /// </summary>
    private Color m_color_GuideText;

    [SerializeField]
    private Text m_LoadText;

    /// <summary>
    /// 进度加载底
    /// </summary>
    [SerializeField]
    private Image _imgLoading;
    /// <summary>
    /// 进度加载框
    /// </summary>
    [SerializeField]
    private Image _imgLoadingShadow;

    /// <summary>
    /// Loading text colour with alpha forced to 0 by startLoading.
    /// </summary>
    private Color m_color;

    private string text_loading = "Loading";

    private string text_dot = "   ";

    private string text_progress = string.Empty;

    private M_LoadingSence m_loadingSence;

    [HideInInspector]
    public PopupManager m_popupManager;
    [HideInInspector]
    public PopupManager_Victory m_popupManager_Victory;
    [HideInInspector]
    public PopupManager_Victory_Challenge m_popupManager_Victory_Challenge;
    [HideInInspector]
    public PopupManager_Fail m_popupManager_Fail;
    [HideInInspector]
    public TilteManager m_titleManager;
    [HideInInspector]
    public ExitLevelManager m_exitLevelManager;
    [HideInInspector]
    public ChallengeManager m_challengeManager;

    /// <summary>
    /// Passed on to the fail and victory-replay loaders. Only the overload with TorF sets it; the
    /// other overload leaves whatever value was there before.
    /// </summary>
    private bool loadingArgument;

    private string m_text = string.Empty;

    private float OutTime = 0.2f;

    private float changeTime = 0.3f;

    /// <summary>
    /// Seconds between the end of "RC" and the scene load call.
    /// </summary>
    [SerializeField]
    private float _stayTime = 1.0f;

    /// <summary>
    /// Seconds between steps of the dot animation in coAniText.
    /// </summary>
    [SerializeField]
    private float _texAniInv = 0.25f;

    [SerializeField]
    private void Start()
    {
        m_animation = transform.FindChild("Scaler").FindChild("Loading").GetComponent<SkeletonAnimation>();
        m_animation.state.End += new Spine.AnimationState.StartEndDelegate(this.state_End);
        m_LoadText = transform.FindChild("Scaler").FindChild("Text_Loading").GetComponent<Text>();
        m_LoadText.text = LanguageManager.GetInstance().GetGameText(LanguageText.PleaseWait) + "....";
        m_LoadText.SetFont();
        // Chinese uses the "ZW" skin, and SetSlotsToSetupPose applies that skin's attachments.
        if (M_Functions.m_GameLanguage == LanguageIndex.Chinese)
        {
            m_animation.skeleton.SetSkin("ZW");
            m_animation.skeleton.SetSlotsToSetupPose();
        }
    }

    /// <summary>
    /// Finds the loading skeleton when it is needed, so callers that run before Start still get it.
    /// </summary>
    private SkeletonAnimation skeletonAni
    {
        get
        {
            if (m_animation == null)
            {
                m_animation = transform.FindChild("Scaler").FindChild("Loading").GetComponent<SkeletonAnimation>();
            }
            return m_animation;
        }
    }

    private void state_End(Spine.AnimationState state, int trackIndex)
    {
        string aniName = state.GetCurrent(trackIndex).ToString();

        if (aniName == "RC")
        {
            // Until this delayed action runs, the last "RC" pose is held; "XH" starts together
            // with the scene load.
            Action changeScene = () =>
            {
                m_animation.state.SetAnimation(1, "XH", true);
                switch (m_loadingSence)
                {
                    case M_LoadingSence.LoadingFromMap:
                        // The challenge flag is cleared for map loads and set for challenge loads;
                        // other sources leave it unchanged.
                        M_GameData.isChallengeMod = false;
                        m_popupManager.LoadLevelSence();
                        break;

                    case M_LoadingSence.LoadingFromVictory:
                        m_popupManager_Victory.LoadLevelSence(false);
                        break;

                    case M_LoadingSence.LoadingFromVictory_Challenge:
                        m_popupManager_Victory_Challenge.LoadLevelSence();
                        break;

                    case M_LoadingSence.LoadingFromFail:
                        m_popupManager_Fail.LoadLevelSence(loadingArgument);
                        break;

                    case M_LoadingSence.LoadingTitle:
                        m_titleManager.LoadLevelSence();
                        break;

                    case M_LoadingSence.LoadingExitLevel:
                        m_exitLevelManager.LoadLevelSence();
                        break;

                    case M_LoadingSence.LoadingChallenge:
                        M_GameData.isChallengeMod = true;
                        m_challengeManager.LoadLevelSence();
                        break;
                    case M_LoadingSence.LoadingFromVictory_Replay:
                        m_popupManager_Victory.LoadLevelSence(loadingArgument);
                        break;
                    default:
                        break;
                }
            };
            this.delayCall(changeScene, _stayTime);
        }
        else if (aniName == "TC")
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// m_collegeSkillIndex picks the guide entry and is saved through SetLoadingIndex, so
    /// endLoading can read the same index back.
    /// </summary>
    public void startLoading(M_LoadingSence m_sence, int m_collegeSkillIndex)
    {
        m_loadingSence = m_sence;
        m_color = this.m_LoadText.color;
        // The loading text starts fully transparent; coFadeImgAndText then brings it up.
        m_color.a = 0f;
        this.m_LoadText.color = this.m_color;
        this.changeTime = 0.3f;
        ChangeSkinAndText(m_collegeSkillIndex);

        // The intro's length sets the fade-in time, and also the scene scale time capped at 1 s.
        // For example, a 1.5 s "RC" fades in over 1.5 s but scales over 1 s.
        float duration_RC = skeletonAni.state.getDuration("RC");

        // On the map, it scales the map and hides the ad icon, the banner and the icon frame.
        // Inside a level, it scales the level down to 0.7.
        if (MapsManager._inst != null)
        {
            MapsManager._inst.glbScaleAni(1f, Vals.Inst._changeSceneAniScale, duration_RC > 1f ? 1f : duration_RC);
			Glb<Aux_UnityAndroid>.Inst.showAdIcon(false,0,0,-1,-1);
            Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
            if (HeadInMap.Instance != null)
                HeadInMap.Instance._adIconFrame.SetActive(false);
        }
        else if (LevelManager.Instance != null)
        {
            LevelManager.Instance.glbScaleAni(1f, 0.7f,duration_RC > 1f ? 1f : duration_RC);
        }
        StartCoroutine(coFadeImgAndText(0f, 1f, duration_RC));
        // coAniText loops forever and stops only when this object is destroyed.
        StartCoroutine(coAniText());
        //隐藏原生广告
        if (M_GameData.GetIsPlayAds())
            Glb<Aux_UnityAndroid>.Inst.showAdNative(-1, -1, -1, -1);

    }

    /// <summary>
    /// Same as the other overload, except that it first stores TorF for the fail and replay
    /// loaders.
    /// </summary>
    public void startLoading(M_LoadingSence m_sence, bool TorF, int m_collegeSkillIndex)
    {
        this.loadingArgument = TorF;
        this.m_loadingSence = m_sence;
        this.m_color = this.m_LoadText.color;
        this.m_color.a = 0f;
        this.m_LoadText.color = this.m_color;
        this.changeTime = 0.3f;
        ChangeSkinAndText(m_collegeSkillIndex);

        float duration_RC = skeletonAni.state.getDuration("RC");

        if (MapsManager._inst != null)
        {
            MapsManager._inst.glbScaleAni(1f, Vals.Inst._changeSceneAniScale, duration_RC > 1f ? 1f : duration_RC);
			Glb<Aux_UnityAndroid>.Inst.showAdIcon(false,0,0,-1,-1);
            Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
            if (HeadInMap.Instance != null)
                HeadInMap.Instance._adIconFrame.SetActive(false);
        }
        else if (LevelManager.Instance != null)
        {
            LevelManager.Instance.glbScaleAni(1f, 0.7f,duration_RC > 1f ? 1f : duration_RC);
        }
        StartCoroutine(this.coFadeImgAndText(0f, 1f, duration_RC));
        StartCoroutine(this.coAniText());
        //隐藏原生广告
        if(M_GameData.GetIsPlayAds())
            Glb<Aux_UnityAndroid>.Inst.showAdNative(-1, -1, -1, -1);
    }

    /// <summary>
    /// Saves the index, resets the skeleton pose, copies the loading text's alpha to the guide
    /// text, and hides the skeleton until showAnimation plays "RC".
    /// </summary>
    private void ChangeSkinAndText(int m_collegeSkillIndex)
    {
        M_GameData.SetLoadingIndex(m_collegeSkillIndex);

        this.m_animation = transform.FindChild("Scaler").FindChild("Loading").GetComponent<SkeletonAnimation>();
        m_LoadingGuideText = transform.FindChild("Scaler").FindChild("Text_Guide").GetComponent<Text>();
        switch (m_collegeSkillIndex)
        {
            case 0:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_0;
                break;
            case 1:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_1;
                break;
            case 2:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_2;
                break;
            case 3:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_3;
                break;
            case 4:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_4;
                break;
            case 5:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_5;
                break;
            case 6:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_6;
                break;
            case 7:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_7;
                break;
            case 8:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_8;
                break;
            case 9:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_9;
                break;
            case 10:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_10;
                break;
            case 11:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_11;
                break;
            default:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_default;
                // An index outside 0–11 is saved as 100. For example, 15 is saved as 100, so
                // endLoading's switch also takes its default branch.
                M_GameData.SetLoadingIndex(100);
                break;
        }
        m_LoadingGuideText.text = string.Empty;
        this.m_animation.skeleton.SetSlotsToSetupPose();
        this.m_color_GuideText = this.m_LoadingGuideText.color;
        this.m_color_GuideText.a = this.m_color.a;
        this.m_LoadingGuideText.color = this.m_color_GuideText;
        this.m_animation.gameObject.SetActive(false);
        StartCoroutine(this.showAnimation());
    }

    private IEnumerator showAnimation()
    {
        // Yielding a plain number waits one frame; the 2 is not a number of seconds.
        yield return 2;
        this.m_animation.gameObject.SetActive(true);
        this.m_animation.state.SetAnimation(0, "RC", false);
    }
    /// <summary>
    /// Plays the "TC" outro from the setup pose and fades the text and images out over its length.
    /// On the map, it scales the map back and restores the ad icon, the icon frame and the banner.
    /// Inside a level, it scales back up from 0.7 and stops the background music.
    /// </summary>
    public void endLoading()
    {
        SkeletonAnimation skeletonAnimation = transform.FindChild("Scaler").FindChild("Loading").GetComponent<SkeletonAnimation>();
        m_LoadingGuideText = transform.FindChild("Scaler").FindChild("Text_Guide").GetComponent<Text>();
        switch (M_GameData.GetLoadingIndex())
        {
            case 0:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_0;   
                break;
            case 1:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_1;
                break;
            case 2:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_2;
                break;
            case 3:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_3;
                break;
            case 4:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_4;
                break;
            case 5:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_5;
                break;
            case 6:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_6;
                break;
            case 7:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_7;
                break;
            case 8:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_8;
                break;
            case 9:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_9;
                break;
            case 10:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_10;
                break;
            case 11:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_11;
                break;
            default:
                m_LoadingGuideText.text = M_Functions.Loading_GuideText_default;
                break;
        }
        m_LoadingGuideText.text = string.Empty;
        // Resetting slots to the setup pose clears attachments and colours left by "RC" and "XH"
        // before "TC" starts.
        this.skeletonAni.skeleton.SetSlotsToSetupPose();
        this.skeletonAni.state.SetAnimation(0, "TC", false);
        m_color_GuideText = m_LoadingGuideText.color;
        // Same 1 s cap as in startLoading: the scale animation lasts at most 1 s.
        float duration_TC = this.skeletonAni.state.getDuration("TC");
        if (MapsManager._inst != null)
        {
            MapsManager._inst.glbScaleAni(Vals.Inst._changeSceneAniScale, 1f ,duration_TC > 1f ? 1f : duration_TC);
            var rect = Vals.Inst._adIconRect;
            bool show = Glb<Aux_UnityAndroid>.Inst.showAdIcon(true,(int)rect.width,(int)rect.height,(int)rect.x,(int)rect.y);
            // The icon frame is shown only when showAdIcon reports that the icon was shown.
            if (show)
                if (HeadInMap.Instance != null)
                    HeadInMap.Instance._adIconFrame.SetActive(true);

            if (M_GameData.GetIsPlayAds())
                 Glb<Aux_UnityAndroid>.Inst.showAdBanner(true, false);
        }
        else if (LevelManager.Instance != null)
        {
            LevelManager.Instance.glbScaleAni(0.7f, 1f,duration_TC > 1f ? 1f : duration_TC);
            Glb<CommonCode.SndMgr>.Inst.stopBgm(false);
        }
        StartCoroutine(coFadeImgAndText(1f, 0f, duration_TC));
        Common_Expand.gc();
        //删除原生广告
        Glb<Aux_UnityAndroid>.Inst.hideAdNative();
    }

    /// <summary>
    /// Moves alpha linearly from 'from' to 'to' over 'time' seconds, one frame step at a time, and
    /// snaps to 'to' at the end because the last step can overshoot. For example, 0→1 over 0.5 s at
    /// 0.1 s frames gives 0.2, 0.4 and so on, then 1. If time is 0, the loop is skipped and alpha
    /// jumps straight to 'to'.
    /// </summary>
    private IEnumerator coFadeImgAndText(float from, float to, float time)
    {
        m_LoadText.setAlpha(from);
        _imgLoading.setAlpha(from);
        _imgLoadingShadow.setAlpha(from);
        float dis = to - from;
        float speed = dis / time;
        while (time > 0)
        {
            from += speed * Time.deltaTime;
            time -= Time.deltaTime;
            m_LoadText.setAlpha(from);
            _imgLoading.setAlpha(from);
            _imgLoadingShadow.setAlpha(from);
            yield return null;
        }
        m_LoadText.setAlpha(to);
        _imgLoading.setAlpha(to);
        _imgLoadingShadow.setAlpha(to);
    }

    /// <summary>
    /// Every _texAniInv seconds, adds 0, 1, 2 or 3 extra dots after the base text and then starts
    /// over. For example, "...." becomes ".....", then "......", then ".......", then "....."
    /// again.
    /// </summary>
    private IEnumerator coAniText()
    {
        string oriText = LanguageManager.GetInstance().GetGameText(LanguageText.PleaseWait) + "....";
        int dotNum = 0;
        do
        {
            yield return new WaitForSeconds(_texAniInv);
            if (dotNum > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(oriText);
                for (int i = 0; i < dotNum; i++)
                {
                    sb.Append('.');
                }
                m_LoadText.text = sb.ToString();
            }
            else
            {
                m_LoadText.text = oriText;
            }
            dotNum++;
            if (dotNum > 3)
            {
                dotNum = 0;
            }

        } while (true);
    }
}
