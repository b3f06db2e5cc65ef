/*
 * Runs one tool button in the HUD; InitButtonTool must run first to set the type, hook Spine
 * handlers and hide the renderer. Before the tool is unlocked, a click plays an ad video when one
 * is available and then shows a gift animation with a Claim button. ClaimButtonClick flies the
 * gift onto the button and reveals the tool. After that, clicks toggle the tool between raised,
 * which sets M_GamePlay's tool type and the useTools state, and resting. Supply and guide
 * animations return to the normal loop afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Spine;

public class ToolManager : MonoBehaviour
{
    private SkeletonAnimation adsGiftAnimation;

    private SkeletonAnimation m_animation;

    /// <summary>
    /// Resting scale; the raised tool grows to 1.2 times this, 1.56.
    /// </summary>
    private float m_origScale = 1.3f;

    [SerializeField]
    private SkeletonAnimation giftToolAnimation;

    private Transform m_transform;

    private Vector2 m_origPos;

    private int m_origLayer;

    private float waitTime = 0.2f;

    private int index = 1;

    private float time = 1.7f;

    private GameObject Button_Tool;

    private M_Tool_Type m_toolType;

    private MeshRenderer m_renderer;

    [SerializeField]
    GameObject VideoNotReady;

    /// <summary>
    /// Set when the gift's "RC2" ends; together with isToolActive it decides whether clicks are
    /// handled at all.
    /// </summary>
    bool isGiftReady;

    /// <summary>
    /// True once the ad path has begun, so later clicks toggle the tool instead of requesting an
    /// ad.
    /// </summary>
    bool isToolActive;

    /// <summary>
    /// Whether the tool is currently raised and selected.
    /// </summary>
    bool isActive;

    /// <summary>
    /// Played by ClaimButtonClick; endFunc replaces it with the name for this tool type.
    /// </summary>
    string GiftAniTCName = "Zhanshi_TC_chuizi";

    M_GamePlay m_gamePlay;

    private GameObject m_ToolImage;

    private Text m_ToolText;

    [SerializeField]
    private Transform Button_Claim;

    /// <summary>
    /// Set after ReBackTool(true) finishes lowering; every later click is ignored.
    /// </summary>
    bool isToolUsed;

    void State_End(Spine.AnimationState state, int trackIndex)
    {
        string vName = state.GetCurrent(trackIndex).ToString();
        switch (vName)
        {
            case "RC2":
                // The "RC2" entrance ending starts the "XH" loop on track 1 and lets the button
                // accept clicks.
                state.SetAnimation(1, "XH", true);
                isGiftReady = true;
                break;
            case "TC2":
                // "TC2" ends into the "KBXH" loop on track 3.
                state.SetAnimation(3, "KBXH", true);
                break;
            default: break;
        }
    }

    public void InitButtonTool(int m_type)
    {
        m_animation = GetComponent<SkeletonAnimation>();
        // Needs children named "AdsGift" and "Button".
        adsGiftAnimation = transform.FindChild("AdsGift").GetComponent<SkeletonAnimation>();
        adsGiftAnimation.state.End += State_End;

        Button_Tool = transform.FindChild("Button").gameObject;
        addListener(Button_Tool);
        m_renderer = GetComponent<MeshRenderer>();
        m_origLayer = m_renderer.sortingOrder;
        m_gamePlay = M_GamePlay.Instance;
        // The tool itself stays hidden until the claimed gift lands on it.
        m_renderer.enabled = false;

        m_toolType = (M_Tool_Type)m_type;
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.End += state_End;
        m_transform = transform;
        // Baseline for the raise and lower tweens.
        m_origPos = m_transform.localPosition;
        m_transform.localScale = Vector2.one * m_origScale;
        m_transform.localPosition = m_origPos;

        ResetAnimation();
    }

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        string name = state.GetCurrent(trackIndex).ToString();
        if (name == M_Functions.Tool_MagicCap_Supply || name == M_Functions.Tool_FlyBroom_Supply || name == M_Functions.Tool_Hammer_Supply
            || name == M_Functions.Tool_Hand_Supply || name == M_Functions.Tool_Mirror_Supply)
        {
            // Any supply animation ending puts the tool back on its normal loop.
            ResetAnimation();
        }
    }

    void addListener(GameObject m_obj)
    {
        // Assigning onClick2 replaces any earlier handler rather than adding one.
        EventTriggerListener.Get(m_obj).onClick2 = OnButtonClick;
    }

    void OnButtonClick(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!isToolActive && !isGiftReady) return;
        if (isToolUsed) return;

        // Clicks count only while playing or already using a tool.
        if (m_gamePlay.m_gameState != M_GameState.playing && m_gamePlay.m_gameState != M_GameState.useTools)
        {
            return;
        }

        if (LevelManager.Instance.isGuiding)
        {
            // During a guide, only clicks at the position the guide allows pass through.
            if (!LevelManager.Instance.CheckGuidePos(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
            {
                return;
            }
        }

        if (go == Button_Tool)
        {
            if (!isToolActive)
            {
                // Test mode skips the check for a ready ad video.
                if (Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true) || M_Functions.IsTestMod)
                {
                    adsGiftAnimation.state.SetAnimation(2, "TC2", false);
                    isToolActive = true;
                    float delayTime = 0.2f;
                    bool hasAwarded = false;
                    // hasAwarded makes the reward take effect once however many times endFunc is
                    // called.
                    System.Action endFunc = () =>
                    {
                        if (hasAwarded) return;
                        Button_Claim.gameObject.SetActive(true);
                        giftToolAnimation.gameObject.SetActive(true);
                        string aniName = "Zhanshi_XH_chuizi";
                        switch (m_toolType)
                        {
                            case M_Tool_Type.Hammer: aniName = "Zhanshi_XH_chuizi"; GiftAniTCName = "Zhanshi_TC_chuizi"; break;
                            case M_Tool_Type.FlyBroom: aniName = "Zhanshi_XH_shaoba"; GiftAniTCName = "Zhanshi_TC_shaoba"; break;
                            case M_Tool_Type.ExchangeItems: aniName = "Zhanshi_XH_shou"; GiftAniTCName = "Zhanshi_TC_shou"; break;
                            case M_Tool_Type.ResetAllItems: aniName = "Zhanshi_XH_jingzi"; GiftAniTCName = "Zhanshi_TC_jingzi"; break;
                            case M_Tool_Type.MagicCap: aniName = "Zhanshi_XH_maozi"; GiftAniTCName = "Zhanshi_TC_maozi"; break;
                            default: break;
                        }
                        giftToolAnimation.state.SetAnimation(1, aniName, true);
                        hasAwarded = true;
                    };
                    System.Action vEndCallback = () =>
                    {
                        // Outside iOS the reward runs 0.2 s after the video ends.
                        if (!Glb<Aux_UnityAndroid>.Inst.Is4Ios)
                        {
                            Common_Expand.delayCall(this, endFunc, delayTime);
                        }
                    };
                    // The Windows editor rewards at once without any video.
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        endFunc();
                        return;
                    }
                    Glb<Aux_UnityAndroid>.Inst.showAdVideo(vEndCallback, endFunc);
                }
                else
                {
                    // isToolActive stays false, so the next click tries for a video again.
                    Instantiate(VideoNotReady, Vector2.zero, Quaternion.identity);
                }
                return;
            }

            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
            if (isActive)
            {
                isActive = false;
                // Deactivating the exchange tool first stops the hand, passing true, then hands
                // control back to normal play.
                if (m_toolType == M_Tool_Type.ExchangeItems)
                {
                    m_gamePlay.stopEchangeHand(true);
                }
                M_GamePlay.Instance.m_gameState = M_GameState.playing;
                ReBackTool();
            }
            else
            {
                isActive = true;

                string m_AnimationName = string.Empty;
                switch (m_toolType)
                {
                    case M_Tool_Type.Hammer: m_AnimationName = M_Functions.Tool_Hammer_Loop_Active; break;
                    case M_Tool_Type.FlyBroom: m_AnimationName = M_Functions.Tool_FlyBroom_Loop_Active; break;
                    case M_Tool_Type.MagicCap: m_AnimationName = M_Functions.Tool_MagicCap_Loop_Active; break;
                    case M_Tool_Type.ExchangeItems: m_AnimationName = M_Functions.Tool_Hand_Loop_Active; break;
                    case M_Tool_Type.ResetAllItems: m_AnimationName = M_Functions.Tool_Mirror_Loop_Active; break;
                    default: break;
                }
                if (m_AnimationName != string.Empty)
                {
                    m_gamePlay.m_tool_Type = m_toolType;
                    m_gamePlay.m_gameState = M_GameState.useTools;
                    m_animation.AnimationName = m_AnimationName;
                    m_animation.loop = true;
                    // Clearing isGuiding cancels any pending guide reset.
                    isGuiding = false;

                    // Raised: drawn 5 layers higher, moved 120 units up and scaled 1.3 to 1.56
                    // over 0.3 s.
                    m_renderer.sortingOrder = m_origLayer + 5;
                    transform.DOLocalMoveY(m_origPos.y + 120, 0.3f).SetEase(Ease.InOutBack);
                    transform.DOScale(m_origScale * 1.2f, 0.3f).SetEase(Ease.InOutBack);
                }
            }
        }
    }

    public void ReBackTool(bool isUsed = false)
    {
        m_renderer.sortingOrder = m_origLayer;

        ResetAnimation();
        isActive = false;
        // With isUsed, the tool is hidden and locked only once the lowering tween completes.
        transform.DOLocalMoveY(m_origPos.y, 0.3f).SetEase(Ease.InOutBack).OnComplete(delegate { if (isUsed) { m_renderer.enabled = false; isToolUsed = true; } });
        transform.DOScale(m_origScale, 0.3f).SetEase(Ease.InOutBack);
    }

    public void ReFillTool()
    {
        string nAniName = string.Empty;
        switch (m_toolType)
        {
            case M_Tool_Type.Hammer: nAniName = M_Functions.Tool_Hammer_Supply; break;
            case M_Tool_Type.FlyBroom: nAniName = M_Functions.Tool_FlyBroom_Supply; break;
            case M_Tool_Type.MagicCap: nAniName = M_Functions.Tool_MagicCap_Supply; break;
            case M_Tool_Type.ExchangeItems: nAniName = M_Functions.Tool_Hand_Supply; break;
            case M_Tool_Type.ResetAllItems: nAniName = M_Functions.Tool_Mirror_Supply; break;
            default: break;
        }
        if (nAniName != string.Empty)
        {
            // The supply animation plays on a new track; its end brings back the normal loop
            // through state_End.
            m_animation.state.SetAnimation(index++, nAniName, false);
        }
    }

    // 协程动画播放
    IEnumerator playAnimation(string AnimName, bool isLoop)
    {
        yield return 0;
        m_animation.state.SetAnimation(index++, AnimName, isLoop);
    }

    #region 各种相关动画

    private void ResetAnimation(bool isUpdate = false)
    {
        // Only a call with isUpdate true leaves a running guide loop alone.
        if (isUpdate && isGuiding) return;
        // isEmpty is false here, so each tool type gets its Loop_Normal animation.
        bool isEmpty = false;
        string m_AnimationName = string.Empty;
        switch (m_toolType)
        {
            case M_Tool_Type.Hammer:
                if (isEmpty) { m_AnimationName = M_Functions.Tool_Hammer_Loop_Empty; }
                else { m_AnimationName = M_Functions.Tool_Hammer_Loop_Normal; }
                break;
            case M_Tool_Type.FlyBroom:
                if (isEmpty) { m_AnimationName = M_Functions.Tool_FlyBroom_Loop_Empty; }
                else { m_AnimationName = M_Functions.Tool_FlyBroom_Loop_Normal; }
                break;
            case M_Tool_Type.MagicCap:
                if (isEmpty) { m_AnimationName = M_Functions.Tool_MagicCap_Loop_Empty; }
                else { m_AnimationName = M_Functions.Tool_MagicCap_Loop_Normal; }
                break;
            case M_Tool_Type.ExchangeItems:
                if (isEmpty) { m_AnimationName = M_Functions.Tool_Hand_Loop_Empty; }
                else { m_AnimationName = M_Functions.Tool_Hand_Loop_Normal; }
                break;
            case M_Tool_Type.ResetAllItems:
                if (isEmpty) { m_AnimationName = M_Functions.Tool_Mirror_Loop_Empty; }
                else { m_AnimationName = M_Functions.Tool_Mirror_Loop_Normal; }
                break;
            default: break;
        }
        if (m_AnimationName != string.Empty)
        {
            m_animation.AnimationName = m_AnimationName;
            m_animation.loop = true;
            isGuiding = false;
        }
    }

    private bool isGuiding;

    public void GuideThisTool()
    {
        string m_AnimationName = string.Empty;
        switch (m_toolType)
        {
            case M_Tool_Type.Hammer: m_AnimationName = M_Functions.Tool_Hammer_Loop_Guide; break;
            case M_Tool_Type.FlyBroom: m_AnimationName = M_Functions.Tool_FlyBroom_Loop_Guide; break;
            case M_Tool_Type.MagicCap: m_AnimationName = M_Functions.Tool_MagicCap_Loop_Guide; break;
            case M_Tool_Type.ExchangeItems: m_AnimationName = M_Functions.Tool_Hand_Loop_Guide; break;
            case M_Tool_Type.ResetAllItems: m_AnimationName = M_Functions.Tool_Mirror_Loop_Guide; break;
            default: break;
        }
        if (m_AnimationName != string.Empty)
        {
            m_animation.AnimationName = m_AnimationName;
            m_animation.loop = true;
            isGuiding = true;
            // The reset after delayCall's 10 happens only if nothing cleared isGuiding first, such
            // as activation or another reset.
            Common_Expand.delayCall(this, () => { if(isGuiding) ResetAnimation(); }, 10);
        }
    }
    #endregion

    public void ClaimButtonClick()
    {
        // Repeat clicks while the "isToolClaimClick" lock holds are ignored.
        if (Common_Expand.isTimeLock("isToolClaimClick")) return;
        Button_Claim.GetComponent<TweenScale_Frame>().enabled = false;
        Button_Claim.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(delegate
        {
            Destroy(Button_Claim.gameObject);
        });

        giftToolAnimation.state.SetAnimation(2, GiftAniTCName, false);
        // The handler is added on each call that passes the lock; only "fly_start" acts.
        giftToolAnimation.state.Event += state_Event1;
    }

    void state_Event1(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.ToString())
        {
            case "fly_start":
                Vector3[] m_MovePaths = new Vector3[3];
                m_MovePaths[0] = giftToolAnimation.transform.position;
                m_MovePaths[2] = transform.position;
                // Arc midpoint: from (0,0,0) to (100,0,0) the blend is (70,0,0) plus a lift of 40
                // % of the horizontal span, giving (70,40,0).
                m_MovePaths[1] = m_MovePaths[0] * 0.3f + m_MovePaths[2] * 0.7f + new Vector3(0, (m_MovePaths[2].x - m_MovePaths[0].x) * 0.4f, 0);
                giftToolAnimation.transform.DOPath(m_MovePaths, 0.5f, PathType.CatmullRom, PathMode.Full3D).OnComplete(delegate
                {
                    Destroy(giftToolAnimation.gameObject);
                    adsGiftAnimation.gameObject.SetActive(false);
                    // After the flight, the gift and ad art are gone and the tool shows at normal
                    // speed.
                    m_renderer.enabled = true;
                    m_animation.state.TimeScale = 1f;
                });
                break;
            default: break;
        }
    }
}
