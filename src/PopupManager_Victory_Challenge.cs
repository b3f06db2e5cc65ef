/*
 * Shows the victory screen for challenge levels. Start reads the level, builds the UI, lets
 * Level_ChallengeManager initialise for that level and slides the popup in. initCanvas looks up
 * the stars, the OK button and the texts, starts the star coroutine, and freezes two Spine
 * animations by setting their TimeScale to 0. The coroutine unfreezes the main animation after 0.4
 * s, lights each star with a sound one second apart, and then unfreezes the out animation. The out
 * animation's "dou" and "tiao" events drive the challenge manager, and the end of its "SL_TZ"
 * destroys it. OK loads the map through the loading canvas.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class PopupManager_Victory_Challenge : MonoBehaviour
{
    private GameObject Star1;
    private GameObject Star2;
    private GameObject Star3;

    private GameObject Button_OK;

    private Transform Part_Level;
    private Transform m_transform;

    private Text Text_Level;
    private Text Text_ScoreCount;

    private int m_level;

    private AsyncOperation async;
    private SkeletonAnimation m_animation_Out;
    private SkeletonAnimation m_animation;

    private bool isEnd = false;

    // Use this for initialization
    void Start()
    {
        m_level = M_GameData.getMapLevel();
        initCanvas();
        // initLevel runs after initCanvas has started the star coroutine, which is still in its
        // first 0.4 s wait.
        GetComponent<Level_ChallengeManager>().initLevel(m_level);

        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);
    }

    #region 初始化 initCanvas

    private void initCanvas()
    {
        m_transform = transform.FindChild("Scaler").FindChild("Scaler");
        Part_Level = m_transform.FindChild("Background_Level");
        Button_OK = Part_Level.FindChild("OK").gameObject;

        Star1 = Part_Level.FindChild("Stars_lighting").FindChild("Star1").gameObject;
        Star2 = Part_Level.FindChild("Stars_lighting").FindChild("Star2").gameObject;
        Star3 = Part_Level.FindChild("Stars_lighting").FindChild("Star3").gameObject;

        addListener(Button_OK);

        Text_Level = Part_Level.FindChild("Score").FindChild("Text_Level").GetComponent<Text>();
        Text_ScoreCount = Part_Level.FindChild("Score").FindChild("Text_ScoreCount").GetComponent<Text>();


        InitLevelInfo();


        int _starCount = LevelManager.Instance.m_UIHeadManager.lightStar;
        // StartCoroutine runs only up to the first wait here, so m_animation is assigned below
        // before the coroutine sets its TimeScale.
        lightingStar(_starCount);

        //turn animation setting
        m_animation = Part_Level.FindChild("Victory_Anim").GetComponent<SkeletonAnimation>();
        // state_End is subscribed to both animations and tells them apart by animation name.
        m_animation.state.End += state_End;

        m_animation_Out = Part_Level.FindChild("Victory_Anim_Out").GetComponent<SkeletonAnimation>();

        // TimeScale 0 holds both animations still until the coroutine releases them.
        m_animation.state.TimeScale = 0f;
        m_animation_Out.state.TimeScale = 0f;

        m_animation_Out.state.End += state_End;
        m_animation_Out.state.Event += state_Event;

    }

    void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        string eventName = e.ToString();

        switch (eventName)
        {
            // These events come only from the out animation, the one subscribed to state_Event.
            case "dou":
                //shake
                GetComponent<Level_ChallengeManager>().WinnerDance();
                break;
            case "tiao":
                //change level

                GetComponent<Level_ChallengeManager>().WinnerChange();
                break;
            default:
                break;
        }
    }

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        string name = state.GetCurrent(trackIndex).ToString();

        switch (name)
        {
            // When "SL_RC" ends, "SL_XH" loops on track 1 of the main animation.
            case "SL_RC":
                m_animation.state.SetAnimation(1, "SL_XH", true);
                break;
            // When the out animation's "SL_TZ" ends, its object is destroyed, which also ends its
            // event callbacks.
            case "SL_TZ":
                Destroy(m_animation_Out.gameObject);
                break;
            default:
                break;
        }

    }


    private void lightingStar(int n)
    {
        StartCoroutine(lightingAStar(n));
    }

    private IEnumerator lightingAStar(int n)
    {


        yield return new WaitForSeconds(0.4f);

        m_animation.state.TimeScale = 1f;

        GameObject target = Star1;
        // Each star takes 1 s: spawn, 0.4 s, sound, 0.6 s. Example: n = 3 means the out animation
        // starts about 3.4 s after the coroutine begins.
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

            m_star.transform.parent = target.transform;
            // Unlike the regular victory popup, offset and scale here are fixed in code.
            m_star.transform.localPosition = new Vector2(-18f, 220f);
            m_star.transform.localScale = Vector2.one * 1.5f;

            yield return new WaitForSeconds(0.4f);

            // i + 1 numbers the star sounds 1, 2, 3 for successive stars.
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.LightStar + (i + 1));


            yield return new WaitForSeconds(0.6f);
        }

        m_animation_Out.state.TimeScale = 1f;
    }


    private void InitLevelInfo()
    {
        // Uses a fixed "Level " prefix instead of a localized text.
        Text_Level.text = "Level " + m_level;
        Text_ScoreCount.text = M_Functions.commafy(LevelManager.Instance.m_scoreInLevel);
    }




    #endregion

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        if (isEnd == true)
            return;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        if (go == Button_OK)
        {
            isEnd = true;
            loadLevel();
        }
    }

    private void loadLevel()
    {
        GameObject m_loading = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        // Starts loading with the challenge source; LoadLevelSence always goes to MapSence.
        m_loading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromVictory_Challenge, M_Functions.RandomLoading);
        m_loading.GetComponent<LoadingManager>().m_popupManager_Victory_Challenge = this;
    }

    public void LoadLevelSence()
    {
        StartCoroutine(loadSence());
    }

    IEnumerator loadSence()
    {
        async = Application.LoadLevelAsync("MapSence");
        yield return async;
    }
}
