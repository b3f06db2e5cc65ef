using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Out of steps: the rewarded video gives more steps and play goes on; giving up leads to the fail popup.
/// </summary>
public class BuyMoves : MonoBehaviour
{
    public int m_AddSteps = 5;

    [SerializeField] private Text Text_Steps;

    private GameObject Button_Close;
    private GameObject Button_Video;

    private bool isEnd = false;

    private void Start()
    {
        Transform m_transform = transform.FindChild("Scaler").FindChild("Scaler");
        Button_Close = m_transform.FindChild("Button_Close").gameObject;
        Button_Video = m_transform.FindChild("Button_Video").gameObject;
        EventTriggerListener.Get(Button_Close).onClick = OnButtonClick;
        EventTriggerListener.Get(Button_Video).onClick = OnButtonClick;
        Text_Steps.text = "+" + m_AddSteps;
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);
    }

    private void OnButtonClick(GameObject go)
    {
        if (isEnd == true)
            return;
        isEnd = true;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        if (go == Button_Video)
        {
            // Play goes on when the video closes; without the reward the level is still lost.
            Glb<Aux_UnityAndroid>.Inst.showAdVideo(() => M_GamePlay.Instance.m_gameState = M_GameState.playing,
                () => LevelManager.Instance.Revive(m_AddSteps));
        }
        else
        {
            LevelManager.Instance.ReviveTime = M_Functions.MaxReviveTime;
            M_GamePlay.Instance.m_gameState = M_GameState.playing;
        }
        UIMovement.GetInstance().UI_MoveOut_Popup(transform.FindChild("Scaler").gameObject);
    }
}
