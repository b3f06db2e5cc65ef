/*
 * Drives one level marker on the map: a stone animation, the level number text and up to three
 * star animations. setLevel must run first. It turns levels already passed into their passed
 * state, chooses the intro and out animations for the marker's state, sizes the number and sets up
 * the stars. Later, OpenLevel, UnLockLevel and closeLevel play star, unlock or out animations.
 * state_End chains each finished animation into a loop or into the static level image, and
 * destroys the marker when an out animation ends. StopName_Stone links all of this: it holds the
 * out animation that closeLevel will play.
 */
using DG.Tweening;
using Spine;
using System.Collections;
using UnityEngine;

public class LevelInMap : MonoBehaviour
{
    public GameObject m_Level;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;

    public TextMesh m_Text_Level;
    public SkeletonDataAsset m_BossLevelAssetes;

    public SkeletonAnimation m_AStone;
    public SkeletonAnimation m_AStar1;
    public SkeletonAnimation m_AStar2;
    public SkeletonAnimation m_AStar3;

    private Transform m_BoneFollower;

    /// <summary>
    /// The out animation that close plays. setLevel sets it and UnLockLevel updates it, and close
    /// compares it to decide whether to swap the static image back to the stone.
    /// </summary>
    private string StopName_Stone;

    /// <summary>
    /// 激活地图关卡时, 关卡描线
    /// </summary>
    private GameObject m_LevelImg;
    /// <summary>
    /// 每个关卡出现的时间间隔
    /// </summary>
    private float waitTime = 0.4f;
    /// <summary>
    /// 默认关卡材料格罩隐藏
    /// </summary>
    private bool isHide = true;
    /// <summary>
    /// 关卡数字
    /// </summary>
    private int m_levelCount = 1;

    /// <summary>
    /// These are the number colours for each state. The _N colours are clear, which hides the
    /// number on locked levels, but in test mode Start copies the _P colours over them.
    /// </summary>
    private Color Color_Normal_P = new Color(255f / 255f, 234f / 255f, 0, 1f);
    private Color Color_Normal_N = Color.clear;
    private Color Color_Boss_P = new Color(255f / 255f, 234f / 255f, 0, 1f);
    private Color Color_Boss_N = Color.clear;
    private void Start()
    {
        m_BoneFollower = transform.FindChild("BoneFollower");
        m_Text_Level.gameObject.GetComponent<MeshRenderer>().sortingOrder = 50;
        // Each star gets a slightly different playback speed, so the star loops drift apart
        // instead of pulsing in step.
        m_AStar1.timeScale = Random.Range(0.95f, 1.05f);
        m_AStar2.timeScale = Random.Range(0.95f, 1.05f);
        m_AStar3.timeScale = Random.Range(0.95f, 1.05f);
        if (M_Functions.IsTestMod)
        {
            this.Color_Boss_N = this.Color_Boss_P;
            this.Color_Normal_N = this.Color_Normal_P;
        }
    }

    /// <summary>
    /// LevelCount is the number shown and StarCount (0–3) is how many stars appear. isNew makes
    /// each earned star play its shining-in animation instead of appearing as a static image.
    /// </summary>
    public void setLevel(M_LevelState LevelState, int LevelCount, int StarCount, bool isNew)
    {
        m_LevelImg = transform.FindChild("LevelImg").gameObject;
        m_LevelImg.SetActive(false);
        m_levelCount = LevelCount;

        // Levels below the last level, or any level in test mode, are shown as passed. The change
        // is saved to game data only for levels truly below the last level, so test mode alone
        // never saves it.
        if (M_Functions.IsTestMod || (m_levelCount < M_GameData.getLastLevel()))
        {
            switch (LevelState)
            {
                case M_LevelState.BOSS_N:
                    LevelState = M_LevelState.BOSS_P;
                    if (m_levelCount < M_GameData.getLastLevel())
                    {
                        M_GameData.setLevelState(LevelCount, LevelState);
                    }
                    break;

                case M_LevelState.NORMAL_N:
                    LevelState = M_LevelState.NORMAL_P;
                    if (m_levelCount < M_GameData.getLastLevel())
                    {
                        M_GameData.setLevelState(LevelCount, LevelState);
                    }
                    break;

                default:
                    break;
            }
        }

        // Intro animation to play on track 1; null means no intro is played.
        string LeveName = null;
        bool isBoss = false;
        switch (LevelState)
        {
            case M_LevelState.BOSS_P:
                LeveName = M_Functions.Level_BOSS_P_in;
                StopName_Stone = M_Functions.Level_BOSS_P_out;
                m_Text_Level.color = Color_Boss_P;
                isBoss = true;
                break;

            case M_LevelState.BOSS_N:
                LeveName = M_Functions.Level_BOSS_N_in;
                StopName_Stone = M_Functions.Level_BOSS_N_out;
                m_Text_Level.color = Color_Boss_N;
                isBoss = true;
                break;

            case M_LevelState.NORMAL_P:
                LeveName = M_Functions.Level_Normal_P_in;
                StopName_Stone = M_Functions.Level_Normal_P_out;
                m_Text_Level.color = Color_Normal_P;
                break;

            case M_LevelState.NORMAL_N:
                LeveName = null;
                StopName_Stone = M_Functions.Level_Normal_N_out;
                m_Text_Level.color = Color_Normal_N;
                // No intro plays, but the unlock and out animations still end in state_End.
                m_AStone.state.End += new Spine.AnimationState.StartEndDelegate(this.state_End);
                // A locked normal level that is also the last level starts hidden; UnLockLevel
                // activates it again.
                if (m_levelCount == M_GameData.getLastLevel())
                {
                    gameObject.SetActive(false);
                }
                break;

            default:
                break;
        }
        // Boss levels switch to the boss skeleton data, and Reset is called so the new data is in
        // place before the intro is set below.
        if (isBoss)
        {
            m_AStone.skeletonDataAsset = m_BossLevelAssetes;
            m_AStone.Reset();
        }

        if (LeveName != null)
        {
            m_AStone.state.SetAnimation(1, LeveName, false);
            // Together with the NORMAL_N case, this subscribes state_End once for each of the four
            // handled states.
            m_AStone.state.End += new Spine.AnimationState.StartEndDelegate(this.state_End);
        }

        m_Text_Level.text = LevelCount.ToString();
        // Longer numbers get a smaller scale: 1–9 use 0.68, 10–99 use 0.54, and 100 or more use
        // 0.42.
        if (LevelCount > 99)
        {
            m_Text_Level.transform.localPosition = new Vector2(5f, 30f);
            m_Text_Level.transform.localScale = new Vector2(0.42f, 0.42f);
        }
        else if (LevelCount > 9)
        {
            m_Text_Level.transform.localPosition = new Vector2(5f, 20f);
            m_Text_Level.transform.localScale = new Vector2(0.54f, 0.54f);
        }
        else
        {
            m_Text_Level.transform.localPosition = new Vector2(0f, 12f);
            m_Text_Level.transform.localScale = new Vector2(0.68f, 0.68f);
        }

        m_Text_Level.gameObject.FadeFrom(0f, 0.2f, Ease.Linear);

        // Stars stay hidden for locked levels. The state is read back from game data, so it
        // includes the promotion above. Stars also stay hidden for the level just before the last
        // one while a new level is opening, unless LevelCount + 10 is a multiple of 20 (for
        // example levels 10, 30 and 50). OpenLevel is what activates the stars later.
        if ((M_GameData.getLevelState(LevelCount) == M_LevelState.BOSS_N) || (M_GameData.getLevelState(LevelCount) == M_LevelState.NORMAL_N) || M_GameData.getIsOpenNewLevel() && (m_levelCount == M_GameData.getLastLevel() - 1 && (LevelCount + 10) % 20 != 0))
        {
            this.Star1.SetActive(false);
            this.Star2.SetActive(false);
            this.Star3.SetActive(false);
        }
        else
        {
            // Static star images start hidden; tryShiningStar then shows either the animation or
            // the image for each star.
            Star1.transform.FindChild("StarImg").gameObject.SetActive(false);
            Star2.transform.FindChild("StarImg").gameObject.SetActive(false);
            Star3.transform.FindChild("StarImg").gameObject.SetActive(false);
            // A star is shown only if StarCount reaches its position. For example, 2 shows Star1
            // and Star2 and deactivates Star3.
            if (StarCount > 0)
            {
                tryShiningStar(Star1, this.m_AStar1, isNew);
            }
            else
            {
                Star1.SetActive(false);
            }
            if (StarCount > 1)
            {
                tryShiningStar(Star2, this.m_AStar2, isNew);
            }
            else
            {
                Star2.SetActive(false);
            }
            if (StarCount > 2)
            {
                tryShiningStar(Star3, this.m_AStar3, isNew);
            }
            else
            {
                Star3.SetActive(false);
            }
        }
    }

    /// <summary>
    /// When isNew is set, the star plays its one-shot shining-in animation in front of everything,
    /// and state_End then switches it to a loop. Otherwise the Spine mesh is hidden and the static
    /// image is shown.
    /// </summary>
    private void tryShiningStar(GameObject StarOBJ, SkeletonAnimation Star, bool isNew)
    {
        StarOBJ.SetActive(true);
        if (isNew)
        {
            // Sorting order 120 keeps the star in front during the shining-in; changeStarLayer
            // lowers it to 10 after 1.6 s.
            StarOBJ.GetComponent<MeshRenderer>().sortingOrder = 120;
            Star.state.SetAnimation(1, M_Functions.Star_Shining_in_map, false);
            Star.state.End += new Spine.AnimationState.StartEndDelegate(this.state_End);
            StartCoroutine(changeStarLayer(StarOBJ));
        }
        else
        {
            Star.GetComponent<MeshRenderer>().enabled = false;
            Star.transform.FindChild("StarImg").gameObject.SetActive(true);
        }
    }

    IEnumerator changeStarLayer(GameObject Star)
    {
        yield return new WaitForSeconds(1.6f);
        Star.GetComponent<MeshRenderer>().sortingOrder = 10;
    }

    /// <summary>
    /// Plays the out animation after a short random delay. state_End destroys the marker when that
    /// animation ends, as long as setLevel subscribed it.
    /// </summary>
    public void closeLevel()
    {
        StartCoroutine(close());
    }

    private IEnumerator close()
    {
        // A random delay of 0–0.5 s staggers markers that are closed at the same time.
        yield return new WaitForSeconds(Random.Range(0f, .5f));
        m_AStone.state.SetAnimation(3, StopName_Stone, false);
        m_Text_Level.gameObject.FadeTo(0f, 0.15f, Ease.Linear);
        // For a passed normal level, state_End may have hidden the stone and shown the static
        // image. The stone is re-enabled so the out animation is visible.
        if (this.StopName_Stone == M_Functions.Level_Normal_P_out)
        {
            m_AStone.GetComponent<MeshRenderer>().enabled = true;
            m_LevelImg.SetActive(false);
        }
    }

    /// <summary>
    /// Runs when an animation ends on any subscribed state, whether stone or star. It branches on
    /// the name of the track's current entry: a star intro goes to the star loop, a normal passed
    /// intro or unlock goes to the static image, a boss intro or unlock goes to the matching boss
    /// loop, and any out animation destroys the marker.
    /// </summary>
    private void state_End(Spine.AnimationState state, int trackIndex)
    {
        // In Spine a track entry's ToString gives its animation name, which is what these
        // comparisons rely on.
        if (state.GetCurrent(trackIndex).ToString() == M_Functions.Star_Shining_in_map)
        {
            // The loop plays on track 2 of the same state that raised the event, so it is the
            // star's own skeleton.
            state.SetAnimation(2, M_Functions.Star_Shining_loop_map, true);
        }
        else if (state.GetCurrent(trackIndex).ToString() == M_Functions.Level_Normal_P_in
            || state.GetCurrent(trackIndex).ToString() == M_Functions.Level_Normal_unlock)
        {
            m_AStone.GetComponent<MeshRenderer>().enabled = false;
            m_LevelImg.SetActive(true);
        }
        else if (state.GetCurrent(trackIndex).ToString() == M_Functions.Level_BOSS_P_in
                    || state.GetCurrent(trackIndex).ToString() == M_Functions.Level_BOSS_unlock)
        {
            state.SetAnimation(2, M_Functions.Level_BOSS_P_loop, true);
        }
        else if (state.GetCurrent(trackIndex).ToString() == M_Functions.Level_BOSS_N_in)
        {
            state.SetAnimation(2, M_Functions.Level_BOSS_N_loop, true);
        }
        else if (((((state.GetCurrent(trackIndex).ToString() == M_Functions.Level_Normal_N_out) || (state.GetCurrent(trackIndex).ToString() == M_Functions.Level_Normal_P_out)) || (state.GetCurrent(trackIndex).ToString() == M_Functions.Level_BOSS_P_out)) || (state.GetCurrent(trackIndex).ToString() == M_Functions.Level_BOSS_N_out)))
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// This coroutine reveals the earned stars one at a time, with random gaps of 0.2–0.4 s, but
    /// only while the next level is not yet passed. If the next level is passed, it yields once and
    /// does nothing.
    /// </summary>
    public IEnumerator OpenLevel()
    {
        if ((M_GameData.getLevelState(this.m_levelCount + 1) == M_LevelState.BOSS_P) || (M_GameData.getLevelState(this.m_levelCount + 1) == M_LevelState.NORMAL_P))
        {
            yield return 0;
        }
        else
        {
            // The star count comes from game data, not from the StarCount given to setLevel.
            int StarCount = M_GameData.getLevelStar(this.m_levelCount);
            if (StarCount > 0)
            {
                this.Star1.SetActive(true);
                tryShiningStar(this.Star1, this.m_AStar1, true);
                yield return new WaitForSeconds(Random.Range(0.2f, .4f));
            }
            if (StarCount > 1)
            {
                this.Star2.SetActive(true);
                tryShiningStar(this.Star2, this.m_AStar2, true);
                yield return new WaitForSeconds(Random.Range(0.2f, .4f));
            }
            if (StarCount > 2)
            {
                this.Star3.SetActive(true);
                tryShiningStar(this.Star3, this.m_AStar3, true);
                yield return new WaitForSeconds(Random.Range(0.2f, .4f));
            }
        }
    }

    /// <summary>
    /// A locked level is set to its passed state in game data and its unlock animation plays on
    /// track 4. state_End then moves on to the loop or to the static image. Levels in any other
    /// state are left unchanged.
    /// </summary>
    public void UnLockLevel()
    {
        switch (M_GameData.getLevelState(m_levelCount))
        {
            case M_LevelState.BOSS_N:
                M_GameData.setLevelState(m_levelCount, M_LevelState.BOSS_P);
                // From now on closeLevel plays the passed out animation.
                StopName_Stone = M_Functions.Level_BOSS_P_out;
                m_AStone.state.SetAnimation(4, M_Functions.Level_BOSS_unlock, false);
                m_Text_Level.color = Color_Boss_P;
                break;

            case M_LevelState.NORMAL_N:
                // Reactivates a marker that setLevel hid because it was the locked last level.
                gameObject.SetActive(true);
                M_GameData.setLevelState(m_levelCount, M_LevelState.NORMAL_P);
                StopName_Stone = M_Functions.Level_Normal_P_out;
                m_AStone.state.SetAnimation(4, M_Functions.Level_Normal_unlock, false);
                m_Text_Level.color = Color_Normal_P;
                break;

            default:
                break;
        }
    }
}
