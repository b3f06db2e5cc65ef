/*
 * Shows the out-of-lives popup with its title in the current language's font. Its close button
 * plays the click sound and slides the popup out. The button is wired in Start, so clicks work
 * only after Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Out-of-lives popup: shows its title and closes.
/// </summary>
public class GetMore : MonoBehaviour
{
    private GameObject Button_Close;

    [SerializeField] private Text Text_Title;

    private bool isEnd = false;

    private void Start()
    {
        Common_Expand.SetFont(this);
        Text_Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.GetMore);
        Button_Close = transform.FindChild("Scaler").FindChild("Scaler").FindChild("Button_Close").gameObject;
        EventTriggerListener.Get(Button_Close).onClick = OnButtonClick;
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);
    }

    private void OnButtonClick(GameObject go)
    {
        // Once isEnd is set, later clicks do nothing, so the sound and the move-out happen only
        // once.
        if (isEnd == true)
            return;
        isEnd = true;
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        UIMovement.GetInstance().UI_MoveOut_Popup(transform.FindChild("Scaler").gameObject);
    }
}
