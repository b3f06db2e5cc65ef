/*
 * Handles a lost level. On Start it fills localized texts, reads the current map level, writes 0
 * as the win level and logs a fail analytics event. It then slides the popup in, plays the fail
 * sounds, refreshes hearts, switches the gift display when lives are unlimited, and marks the
 * level ended. Close spawns a loading canvas that is given this popup, and LoadLevelSence later
 * switches scenes. Try Again reopens the start popup if hearts remain, and otherwise spawns
 * m_GetMovesPopup. OnDestroy advances a static counter that is shared with the victory popup and
 * shows an interstitial ad on every third count.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;


public class PopupManager_Fail : MonoBehaviour
{
    public GameObject m_GetMovesPopup; //体力不足弹框制作

    private GameObject Button_Close;
    private GameObject Button_TryAgain;
    private Transform Part_Level;
    private Transform m_transform;

    [SerializeField] private Text Text_Describe;
    [SerializeField] private Text Text_TryAgain;
    [SerializeField] private Text Text_Level;


    private int m_level;

    private AsyncOperation async;

    private bool isEnd = false;

    //失败礼包
    [SerializeField] private GameObject Go_Heart;
    [SerializeField] private GameObject Go_Text;
    [SerializeField] private GameObject Go_Free;

    private void Start()
    {
        Common_Expand.SetFont(this);
        Text_Describe.text   = LanguageManager.GetInstance().GetGameText(LanguageText.Fail_Text);
        Text_TryAgain.text   = LanguageManager.GetInstance().GetGameText(LanguageText.Fail_TryAgian);

        m_level = M_GameData.getMapLevel();

        // The victory popup writes m_level + 1 here, and this popup writes 0.
        M_GameData.SetWinLevel(0);

        Glb<Aux_UnityAndroid>.Inst.umengLevel(m_level, Aux_UnityAndroid.eUmengLevelState.Fail);

        initCanvas();
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.LevelFail);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Lose);

        //show lose gift
        M_GameData.UpdateHeart();

        // When lives are unlimited or hearts exceed MaxHeartCount, the free badge replaces the
        // text and the heart is centred by setting only x to 0, keeping y and z.
        if (M_GameData.IsLifeUnlimited() || M_GameData.getHeart() > M_Functions.MaxHeartCount)
        {
            Go_Free.SetActive(true);
            Go_Text.SetActive(false);
            Vector3 _po = Go_Heart.transform.localPosition;
            _po.x = 0;
            Go_Heart.transform.localPosition = _po;
        }

        M_GameData.SetLevelEnd(m_level, true);
    }




    private void initCanvas()
    {
        m_transform      = transform.FindChild("Scaler").FindChild("Scaler");
        Button_Close     = m_transform.FindChild("Button_Close").gameObject;
        Part_Level       = m_transform.FindChild("Background_Level");
        Button_TryAgain  = Part_Level.FindChild("TryAgain").gameObject;


        addListener(Button_Close);
        addListener(Button_TryAgain);

        InitLevelInfo();

        // Stars are reset to 0 only when the failed level is the last level reached.
        if (m_level == M_GameData.getLastLevel())
        {
            M_GameData.setLevelStar(m_level, 0);
        }
    }

    private void InitLevelInfo()
    {
        Text_Level.text    = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Level) + " " + m_level;
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        // isEnd is set only by Close or a successful retry, so with zero hearts Try Again stays
        // live and each press spawns another m_GetMovesPopup.
        if (isEnd == true)
            return;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        if (go == Button_Close)
        {
            isEnd = true;
            loadLevel(false);
        }
        else if (go == Button_TryAgain)
        {
            // Hearts are refreshed right before the check so time-based regeneration counts.
            M_GameData.UpdateHeart();

            if (M_GameData.getHeart() > 0)
            {
                isEnd = true;
                M_GamePlay.Instance.OpenPopupStart();
                UIMovement.GetInstance().UI_MoveOut_Popup(transform.FindChild("Scaler").gameObject);
            }
            else
            {
                Instantiate(m_GetMovesPopup, Vector2.zero, Quaternion.identity);
            }
        }
    }


    #region 加载界面的场景  loadLevel

    /// <summary>
    /// Spawns the shared loading canvas, starts it with the fail source and isReplay, and hands it
    /// this popup so the public LoadLevelSence can be called once loading is under way.
    /// </summary>
    private void loadLevel(bool isReplay)
    {
        GameObject m_loading = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        m_loading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromFail, isReplay, M_Functions.RandomLoading);
        m_loading.GetComponent<LoadingManager>().m_popupManager_Fail = this;
    }






    public void LoadLevelSence(bool isReplay)
    {
        StartCoroutine(loadSence(isReplay));
    }

    IEnumerator loadSence(bool isReplay)
    {
        // isReplay false goes to MapSence and true reloads LevelSence; Close always passes false.
        string Name = "MapSence";
        if (isReplay == true)
            Name = "LevelSence";
        async = Application.LoadLevelAsync(Name);
        yield return async;
    }

    #endregion

    private void OnDestroy()
    {
        // Ad counting is skipped entirely while the last level reached is below 10.
        if (M_GameData.getLastLevel() < 10)
            return;
        Vals._playTimes++;
        // Example: _playTimes is static and shared with the victory popup, so two fails and one
        // win reach 3, which shows an ad if ads are enabled and then resets the counter to 0
        // either way.
        if (Vals._playTimes == 3)
        {
            if (M_GameData.GetIsPlayAds())
            {
                Glb<Aux_UnityAndroid>.Inst.showAdInter("main", null);
            }
            Vals._playTimes = 0;

        }
    }
}
