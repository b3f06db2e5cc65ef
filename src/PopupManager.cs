using System.Collections;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level start popup: the level's number and goals, Play through the loading overlay to the level
/// scene, Close back to the map (in the level scene through the loading overlay).
/// </summary>
public class PopupManager : MonoBehaviour
{
    private GameObject Button_Close;
    private GameObject Button_Play;
    private Transform m_transform;

    [SerializeField] private Text Text_Level;
    [SerializeField] private Text Text_Goals;
    [SerializeField] private Text Text_Play;

    private int m_level;

    private AsyncOperation async;

    private bool isEnd = false;

    private void Start()
    {
        Common_Expand.SetFont(this);
        Text_Play.text = LanguageManager.GetInstance().GetGameText(LanguageText.Level_Start);

        m_transform = transform.FindChild("Scaler").FindChild("Scaler");
        Button_Close = m_transform.FindChild("Button_Close").gameObject;
        Button_Play = m_transform.FindChild("Background_Level").FindChild("Play").gameObject;
        addListener(Button_Close);
        addListener(Button_Play);

        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);
    }

    /// <summary>
    /// level is 1 based.
    /// </summary>
    public void InitLevel(int level)
    {
        m_level = level;
        // The Next request from the victory popup is spent once a start popup opens.
        M_GameData.setTurnNextLevel(false);
        Text_Level.text = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Level) + " " + level;
        Text_Goals.text = goalsText(level);
    }

    /// <summary>
    /// Goals as the level file (Resources/Levels/N.json) gives them: what to collect, else the
    /// score of the first star.
    /// </summary>
    private static string goalsText(int level)
    {
        TextAsset asset = Resources.Load("Levels/" + level) as TextAsset;
        JsonData d = JsonMapper.ToObject(asset.text);
        StringBuilder sb = new StringBuilder();
        if (d.ContainsKey("goals"))
            for (int i = 0; i < d["goals"].Count; i++)
                sb.Append(i > 0 ? "  " : "").Append((Collections)(int)d["goals"][i][0]).Append(' ').Append((int)d["goals"][i][1]);
        if (sb.Length == 0)
            sb.Append((int)d["stars"][0]);
        return LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Title) + " " + sb;
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        if (isEnd == true)
            return;

        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        if (go == Button_Close)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut_Popup(transform.FindChild("Scaler").gameObject);
            if (MapsManager._inst != null)
                MapsManager._inst.TryStepToNextLevel(false, default(M_VungleAds));
            else
            {
                GameObject m_loading = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
                m_loading.GetComponent<LoadingManager>().m_exitLevelManager = M_GamePlay.Instance.GetComponent<ExitLevelManager>();
                m_loading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingExitLevel, M_Functions.RandomLoading);
            }
        }
        else if (go == Button_Play)
        {
            // The popup stays under the overlay until the overlay calls LoadLevelSence back.
            isEnd = true;
            M_GameData.setMapLevel(m_level);
            GameObject canvas = MapSource.Instance != null ? MapSource.Instance.m_LoadingCanvas : M_GamePlay.Instance.LoadingCanvas;
            GameObject m_loading = Instantiate(canvas, Vector2.zero, Quaternion.identity) as GameObject;
            m_loading.GetComponent<LoadingManager>().m_popupManager = this;
            m_loading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromMap, M_Functions.RandomLoading);
        }
    }

    /// <summary>
    /// Called by LoadingManager once the overlay covers the screen.
    /// </summary>
    public void LoadLevelSence()
    {
        StartCoroutine(loadSence());
    }

    IEnumerator loadSence()
    {
        async = Application.LoadLevelAsync("LevelSence");
        yield return async;
    }
}
