/*
 * Drives the Spine animation of a launched tool and ties its events to M_GamePlay. Start picks a
 * launch animation from the game's current tool type unless InitToolAnimation or InitExhangeHand
 * ran first. Spine events then fire LaunchTool or carry an item on the hand's bone, and state_End
 * chains the next animation or destroys the object. The exchange hand starts its move only once
 * two things have happened, in either order. Move_In must have finished, which sets
 * isReadyToExchange, and StartExchange must have been called, which sets isAllowToExchange.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine;

public class ToolAnimation : MonoBehaviour
{
    private SkeletonAnimation m_animation;

    /// <summary>
    /// Set by the Init methods; they must run before Start, for example right after Instantiate, or
    /// Start overrides the animation.
    /// </summary>
    private bool isInit;

    private Transform m_ItemBone;

    private Transform m_FollowItem;

    private M_GamePlay m_gamePlay;

    private bool isReadyToExchange;

    private bool isAllowToExchange;

    /// <summary>
    /// Once set, later bone attachment in the "yuanjian_Z" event is skipped, and Move_In's end no
    /// longer starts the loop.
    /// </summary>
    private bool isExchangeCancle;

    [HideInInspector]
    public Vector2 m_ExchangeOrigPos;

    [HideInInspector]
    public Vector2 m_ExchangeTargetPos;

    /// <summary>
    /// Counted down in Update until the hand is ready; what remains becomes the delay before the
    /// move.
    /// </summary>
    private float waitExchangeTime;

    /// <summary>
    /// Each SetAnimation call takes a new track number, starting at 1, so new animations play on
    /// tracks above the earlier ones.
    /// </summary>
    private int index = 1;

    void Awake()
    {
        // Stays invisible until delayShow restores the scale one frame later.
        transform.localScale = Vector3.zero;
    }

	// Use this for initialization
	void Start ()
    {
        m_gamePlay = M_GamePlay.Instance;

        m_animation = GetComponent<SkeletonAnimation>();
        if (!isInit)
        {
            switch (m_gamePlay.m_tool_Type)
            {
                case M_Tool_Type.Hammer:
                    m_animation.AnimationName = M_Functions.Tool_Hammer_Launch;
                    break;
                case M_Tool_Type.FlyBroom:
                    m_animation.AnimationName = M_Functions.Tool_FlyBroom_Launch;
                    break;
                case M_Tool_Type.MagicCap:
                    // The hat and mirror start through state tracks, which sends their End to
                    // state_End; the others use AnimationName.
                    m_animation.state.SetAnimation(index++, M_Functions.Tool_MagicCap_Launch_In, false);
                    Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndAlien.loaded);
                    break;
                case M_Tool_Type.ResetAllItems:
                    m_animation.state.SetAnimation(index++, M_Functions.Tool_Mirror_Launch_Top, false);
                    Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndMagicRod.loaded);
                    break;
                case M_Tool_Type.ExchangeItems:
                    m_animation.AnimationName = M_Functions.Tool_Hand_Launch_In;
                    // On the right half the hand is turned 180° about Y so it faces inward.
                    if (transform.position.x > 0)
                    {
                        transform.localRotation = Quaternion.Euler(0, 180, 0);
                    }
                    // The world-space target is computed from localPosition, 50 units lower,
                    // reached in 0.5 s.
                    transform.DOMove(transform.localPosition + Vector3.down * 50f, 0.5f);
                    break;
                default:
                    break;
            }
        }

        m_animation.state.End += state_End;
        m_animation.state.Event += state_Event;
    }

    void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.ToString())
        {
            case "yuanjian_baozha":
                // This event is when the hammer-style tools actually apply their effect on the
                // board.
                m_gamePlay.LaunchTool();
                Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndHammer.loaded);
                break;
            case "yuanjian_F":

                break;
            case "yuanjian_Z":
                if (isExchangeCancle) break;
                // The item rides on the hand bone at z -50, above the board on layer 101, and
                // grows to 1.3.
                m_FollowItem.parent = m_ItemBone;
                m_FollowItem.localPosition = new Vector3(0, 0, -50);
                m_FollowItem.GetComponent<ItemManager>().SetItemLayer(101);
                m_FollowItem.transform.DOScale(1.3f, 0.2f);
                break;
            case "yuanjian_DL":
                m_FollowItem.parent = m_gamePlay.transform;

                // World position to grid cell: with UnitScale 100, target (200, -300) rounds to
                // (2, -3), and the +4 shift gives ItemPool[6, 1].
                Vector2 m_PoolPos = new Vector2(Mathf.RoundToInt(m_ExchangeTargetPos.x * 1f / m_gamePlay.UnitScale), Mathf.RoundToInt(m_ExchangeTargetPos.y * 1f / m_gamePlay.UnitScale)) + Vector2.one * 4f;
                m_gamePlay.ItemPool[(int)m_PoolPos.x, (int)m_PoolPos.y] = m_FollowItem.gameObject;
                m_FollowItem.localRotation = Quaternion.identity;
                m_FollowItem.localPosition = m_ExchangeTargetPos;
                m_FollowItem.GetComponent<ItemManager>().SetItemLayer(100);

                // The punch runs 0.05 s later, after the item has been placed on layer 100.
                StartCoroutine(PunchItem());

                m_gamePlay.stopEchangeHand(false);

                break;
            case "yuanjian_R":
                m_FollowItem.transform.DOScale(1f, 0.1f);
                break;
            default: break;
        }
    }

    IEnumerator PunchItem()
    {
        yield return new WaitForSeconds(0.05f);
        m_FollowItem.GetComponent<ItemManager>().Punch(0);
    }

    public void InitToolAnimation(string m_AnimationName)
    {
        isInit = true;
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.AnimationName = m_AnimationName;
    }

    public void InitExhangeHand(GameObject m_item)
    {
        isInit = true;
        m_ExchangeOrigPos = m_item.transform.position;
        m_ExchangeTargetPos = m_ExchangeOrigPos;
        // Needs a child named "ItemBone"; the item stays in world space until the "yuanjian_Z"
        // event parents it there.
        m_ItemBone = transform.FindChild("ItemBone");
        m_FollowItem = m_item.transform;

        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.AnimationName = M_Functions.Tool_Hand_Launch_In;
        if (transform.position.x > 0)
        {
            transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
    }

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        string name = state.GetCurrent(trackIndex).ToString();
        // Each of these is a final animation, so the tool object is removed when it ends.
        if (name == M_Functions.Tool_Hammer_Launch || name == M_Functions.Tool_FlyBroom_Launch || name == M_Functions.Tool_MagicCap_Launch_Out || name == M_Functions.Tool_Mirror_Launch_Bottom || name == M_Functions.Tool_Mirror_Launch_Middle || name == M_Functions.Tool_Mirror_Launch_Top || name == M_Functions.Tool_Hand_Move_Out)
        {
            Destroy(gameObject);
        }
        else if (name == M_Functions.Tool_MagicCap_Launch_In)
        {
            // The hat's effect starts when its entrance ends, while it keeps looping until
            // StopMagicCap.
            m_animation.state.SetAnimation(index++, M_Functions.Tool_MagicCap_Launch_Loop, true);
            m_gamePlay.LaunchTool();
        }
        else if (name == M_Functions.Tool_Hand_Launch_In)
        {
            m_animation.state.SetAnimation(index++, M_Functions.Tool_Hand_Move_In, false);
        }
        else if (name == M_Functions.Tool_Hand_Move_In)
        {
            if (isExchangeCancle) return;
            isReadyToExchange = true;
            m_animation.state.SetAnimation(index++, M_Functions.Tool_Hand_Move_Loop, true);
            // If StartExchange already ran, the move waits whatever is left of waitExchangeTime:
            // up to 2 s for the first hand, 0 otherwise.
            if (isAllowToExchange)
            {
                StartCoroutine(_ExchangeItem(waitExchangeTime));
            }
        }
    }

    public void StopMagicCap()
    {
        m_animation.state.SetAnimation(index++, M_Functions.Tool_MagicCap_Launch_Out, false);
    }

    /// <summary>
    /// Returns at once on later calls. The first call plays Move_Out, whose end destroys the hand,
    /// and pulls the item back onto the bone at 1.4 scale.
    /// </summary>
    public void StopExchangeHand()
    {
        if (isExchangeCancle) return;
        isExchangeCancle = true;
        m_animation.state.SetAnimation(index++, M_Functions.Tool_Hand_Move_Out, false);
        m_FollowItem.parent = m_ItemBone;
        m_FollowItem.localPosition = new Vector3(0, 0, -50);
        m_FollowItem.GetComponent<ItemManager>().SetItemLayer(101);
        m_FollowItem.transform.DOScale(1.4f, 0.7f);
    }

    public void StartExchange(Vector3 m_pos, bool isFirstHand)
    {
        m_ExchangeTargetPos = m_pos;
        isAllowToExchange = true;
        if (isReadyToExchange)
        {
            // Called after the hand is ready, so the move waits a full 2 s.
            StartCoroutine(_ExchangeItem(2f));
        }
        else if (isFirstHand)
        {
            // The first hand starts a 2 s countdown in Update; the other hand keeps 0 and moves as
            // soon as it is ready.
            waitExchangeTime = 2f;
        }
    }

    IEnumerator _ExchangeItem(float waitTime)
    {
        // At 50 units or less nothing happens: no move and no StopExchangeHand.
        float m_length = (m_ExchangeTargetPos - m_ExchangeOrigPos).magnitude;

        if (m_length > 50f)
        {
            yield return new WaitForSeconds(waitTime);
            Vector3[] m_MovePaths = new Vector3[3];
            m_MovePaths[0] = m_ExchangeOrigPos;
            m_MovePaths[2] = m_ExchangeTargetPos;
            // Control point: the 90°-rotated offset times 0.2, plus a 70/30 blend. From (0,0) to
            // (500,0) that is (0,100) + (150,0) = (150,100), bowing the path sideways.
            m_MovePaths[1] = (new Vector2(m_ExchangeOrigPos.y - m_ExchangeTargetPos.y, m_ExchangeTargetPos.x - m_ExchangeOrigPos.x) * 0.2f + m_ExchangeOrigPos * 0.7f + m_ExchangeTargetPos * 0.3f);

            // 1000 units gives 0.75 s; StopExchangeHand then fires at 80 %, 0.6 s in.
            float moveTime = 1.5f * m_length / 2000f;
            transform.DOPath(m_MovePaths, moveTime, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.OutSine);

            yield return new WaitForSeconds(moveTime * 0.8f);
            StopExchangeHand();
        }
    }

	void Update ()
    {
        delayShow();
        if (waitExchangeTime > 0 && !isReadyToExchange)
        {
            waitExchangeTime -= Time.deltaTime;
            if (waitExchangeTime < 0)
            {
                waitExchangeTime = 0;
            }
        }
	}
    /// <summary>
    /// Starts at 1: the first Update only decrements, the second restores scale one, then it goes
    /// to -1 and stops.
    /// </summary>
    int _skipFrame = 1;
    void delayShow()
    {
        if (_skipFrame > 0)
        {
            _skipFrame--;
        }
        else if (_skipFrame == 0)
        {
            transform.localScale = Vector3.one;
            _skipFrame--;
        }
    }
}
