/*
 * Plays a one-shot Spine animation on track 1 and reacts when it ends. The entrance animation
 * hands over to a loop on track 2 at a slightly random speed. The map star animation swaps the
 * mesh for a child star image. Any other finished animation except that loop destroys the object.
 * In Chinese, objects named "Evaluate …" switch to the "ZW" skin at Start.
 */
using UnityEngine;
using Spine;

public class EvaluateAnim : MonoBehaviour
{

    SkeletonAnimation m_aniamtion;

    // Use this for initialization
    void Start()
    {
        m_aniamtion = GetComponent<SkeletonAnimation>();
        m_aniamtion.state.End -= state_End;
        m_aniamtion.state.End += state_End;
        if (M_Functions.m_GameLanguage == LanguageIndex.Chinese && gameObject.name.StartsWith("Evaluate "))
        {
            // SetSlotsToSetupPose follows SetSkin so the slots are reset to the setup pose with
            // the new skin's attachments.
            m_aniamtion.skeleton.SetSkin("ZW");
            m_aniamtion.skeleton.SetSlotsToSetupPose();
        }
    }

    public void setEvaluate(int n)
    {
        // For example, n = 2 plays "2_dang" once; when it ends, state_End reaches the final branch
        // and destroys the object.
        startAnimaiton(n + "_dang");
    }

    public void setShiningStar()
    {
        startAnimaiton("UI_xingxing");
    }

    public void setVictoryStar()
    {
        startAnimaiton("shengli_tanchuang_ruchang");
    }

    /// <summary>
    /// The End handler is taken off before it is added, so Start and repeated calls keep just one.
    /// </summary>
    private void startAnimaiton(string Name)
    {
        m_aniamtion = GetComponent<SkeletonAnimation>();
        m_aniamtion.state.SetAnimation(1, Name, false);
        m_aniamtion.state.End -= state_End;
        m_aniamtion.state.End += state_End;
    }

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        // The finished entry's ToString is compared with animation names, so each branch matches
        // on the animation name alone.
        string name = state.GetCurrent(trackIndex).ToString();
        if (name == "shengli_tanchuang_ruchang")
        {
            // TimeScale scales the whole state, between 0.95 and 1.05.
            GetComponent<SkeletonAnimation>().state.SetAnimation(2, "shengli_tanchuang_xunhuan", true);
            GetComponent<SkeletonAnimation>().state.TimeScale = Random.Range(0.95f, 1.05f);
        }
        else if (name == M_Functions.Star_Shining_in_map)
        {
            GetComponent<MeshRenderer>().enabled = false;
            transform.FindChild("StarImg").gameObject.SetActive(true) ;
        }
        else if (name != "shengli_tanchuang_xunhuan")
        {
            Destroy(gameObject);
        }
    }
}
