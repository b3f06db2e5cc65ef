/*
 * Drives a boss's Spine skeleton. It picks a skin from the current map index, then chains clips
 * through the End callback. Each one-shot clip (hurt, skill, defend, random idles) returns to the
 * "boss_xunhuan" loop or ends the boss. BeHurt, BlockHurt, LaunchSkill, BeKilled and MovePosition
 * each start a clip on its own track, and state_End decides what plays next. Start registers the
 * boss with LevelManager, and that reference is cleared when the exit clip ends. BeKilled also
 * flags the boss dead on LevelManager after 0.6 s.
 */
using UnityEngine;
using DG.Tweening;

public class BossManager : MonoBehaviour
{
    SkeletonAnimation m_fogAnimation;
    SkeletonAnimation m_animation;
    LevelManager m_levelManager;

    public SkeletonDataAsset[] m_Bosses;
    bool isSkinChange = false;
    bool isMoveMod = false;

    public GameObject m_BossFog;

    void Start()
    {
        // The map index becomes the skin name "ZJ_n". Indices 5 and 6 are swapped, so map 5 uses
        // "ZJ_6". Map 8 starts on "ZJ_1" with isSkinChange set, and the "BOSS" event later
        // switches it to "ZJ_8".
        int n = M_Functions.GetMapIndexFromLevel(M_GameData.getMapLevel());
        m_animation = GetComponent<SkeletonAnimation>();
        //蛋糕跟为了索引对应改变换值
        if (n == 5)
        {
            n = 6;
        }
        else if (n == 6)
        {
            n = 5;
        }
        if (n == 8)
        {
            isSkinChange = true;
            n = 1;
        }
        m_animation.skeleton.SetSkin("ZJ_" + n);
        // Resets slots so attachments match the newly set skin.
        m_animation.skeleton.SetSlotsToSetupPose();
        m_animation.state.Event += new Spine.AnimationState.EventDelegate(state_Event);

        m_animation.state.End += state_End;

        m_levelManager = LevelManager.Instance;
        m_levelManager.m_bossManager = this;
    }

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        // The finished clip's name comes from the track entry's ToString, and each case matches
        // one clip name.
        string aniamtionName = state.GetCurrent(trackIndex).ToString();
        switch (aniamtionName)
        {
            case "boss_tuichang":
                m_levelManager.m_bossManager = null;
                // After the exit clip, the death loop plays on track 5 and the boss object is
                // kept.
                m_animation.state.SetAnimation(5, "boss_siwang_xunhuan", true);
                break;
            case "boss_ruchang":
                m_animation.state.SetAnimation(1, "boss_xunhuan", true);
                break;
            case "boss_beigongji":
                // isHurting is cleared only here, so BlockHurt is ignored until the hurt clip has
                // finished.
                isHurting = false;
                m_animation.state.SetAnimation(1, "boss_xunhuan", true);
                break;
            case "boss_jineng":
            case "boss_fangyu":
                // A roll under 20 plays "boss_suiji", 20 to 39 plays "boss_suiji2", and anything
                // else returns to the loop. For example, a roll of 35 plays "boss_suiji2".
                int roll = M_Functions.RandomInt(100);
                if (roll < 20)
                {
                    m_animation.state.SetAnimation(6, "boss_suiji", false);
                }
                else if (roll < 40)
                {
                    m_animation.state.SetAnimation(7, "boss_suiji2", false);
                }
                else
                {
                    m_animation.state.SetAnimation(1, "boss_xunhuan", true);
                }
                break;
            case "boss_suiji":
            case "boss_suiji2":
                m_animation.state.SetAnimation(1, "boss_xunhuan", true);
                break;
            case "boss_siwang":
                // Only the final death clip removes the boss object.
                Destroy(this.gameObject);
                break;
            // "wu" arrives from the fog animation, whose End is routed into this same handler in
            // LaunchSkill.
            case "wu":
                if (m_fogAnimation != null)
                {
                    Destroy(m_fogAnimation.gameObject);
                }
                break;   
        }
    }

    void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.ToString())
        {
            case "shifa":
                break;
            case "zhenpin":
                break;
            case "BOSS":
                // For the map-8 boss this changes the skin mid-animation, from "ZJ_1" to "ZJ_8".
                m_animation.skeleton.SetSkin("ZJ_8");
                m_animation.skeleton.SetSlotsToSetupPose();
                break;
        }
    }

    public void BeHurt()
    {
        isHurting = true;
        m_animation.state.SetAnimation(2, "boss_beigongji", false);
    }

    public void BlockHurt()
    {
        if(isHurting)
        {
            return;
        }
        m_animation.state.SetAnimation(8, "boss_fangyu", false);
    }

    /// <summary>
    /// Set by BeHurt, cleared when "boss_beigongji" ends.
    /// </summary>
    bool isHurting;
    public void LaunchSkill()
    {
        if (isSkinChange)
        {
            // The fog is spawned only for the skin-changing boss. Its End and Event feed the same
            // handlers as the boss skeleton.
            GameObject Fog = GameObject.Instantiate(m_BossFog, transform.position, Quaternion.identity) as GameObject;
            m_fogAnimation = Fog.GetComponent<SkeletonAnimation>();
            m_fogAnimation.state.End += state_End;
            m_fogAnimation.state.Event += state_Event;
        }

        m_animation.state.SetAnimation(3, "boss_jineng", false);
    }

    /// <summary>
    /// </summary>
    /// <param name="isLastBossInMap"></param>
    public void BeKilled(bool isLastBossInMap)
    {
        // The dead flag is raised after 0.6 s whichever clip is chosen below.
        StartCoroutine(BossDead());

        if (isLastBossInMap)
        {
            // The last boss on a map plays the death clip, whose end destroys it. Any other boss
            // plays the exit clip, whose end drops it from LevelManager.
            m_animation.state.SetAnimation(4, "boss_siwang", false);
        }
        else
        {
            m_animation.state.SetAnimation(4, "boss_tuichang", false);
        }
    }
    System.Collections.IEnumerator BossDead()
    {
        yield return new WaitForSeconds(0.6f);
        m_levelManager.IsBossDead = true;
    }

    public void MovePosition(Vector2 m_Pos)
    {
        isMoveMod = true;
        // Tweens the boss to m_Pos over 0.8 s.
        transform.DOMove(m_Pos, 0.8f);
    }
}
