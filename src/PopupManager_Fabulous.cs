/*
 * Shows a rating popup that slides in on Start, logs a show event, and wires its Close and
 * Fabulous buttons to one click handler. Either button plays the click sound, sets isEnd, slides
 * the popup out and calls exitGift; Fabulous also opens M_Functions.APPURL and logs a click event
 * first. exitGift tells MapsManager the popup closed and starts a coroutine. Every frame, that
 * coroutine copies the outer Scaler's CanvasGroup alpha into the Light mesh's "_cColor", so the
 * mesh fades together with the canvas.
 */
using UnityEngine;
using System.Collections;

public class PopupManager_Fabulous : MonoBehaviour
{
    private GameObject Button_Close;
    private GameObject Button_Fabulous;

    private Transform m_Background;
    private Transform m_transform;

    private bool isEnd = false;

    private void Start()
    {
        initCanvas();
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.FindChild("Scaler").gameObject);

        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Fabulous_Show);
    }

    private void initCanvas()
    {
        // The buttons sit under the inner Scaler, while the outer Scaler is the object that is
        // moved in and out and whose CanvasGroup drives the fade.
        m_transform = transform.FindChild("Scaler").FindChild("Scaler");
        Button_Close = m_transform.FindChild("Button_Close").gameObject;


        m_Background = m_transform.FindChild("Background");



        Button_Fabulous = m_Background.FindChild("Fabulous").gameObject;

        addListener(Button_Close);
        addListener(Button_Fabulous);
    }

    private void addListener(GameObject m_obj)
    {
        // Plain assignment sets OnButtonClick as the listener's click handler instead of appending
        // with +=.
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        // isEnd blocks repeat clicks once either button has closed the popup.
        if (isEnd == true)
            return;

        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        if (go == Button_Close)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut_Popup(transform.FindChild("Scaler").gameObject);
            exitGift();
        }
        else if (go == Button_Fabulous)
        {
            isEnd = true;
            Application.OpenURL(M_Functions.APPURL);
            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Fabulous_Click);

            UIMovement.GetInstance().UI_MoveOut_Popup(transform.FindChild("Scaler").gameObject);
            exitGift();
        }
    }

    /// <summary>
    /// 离开礼物弹出框的方法
    /// </summary>
    void exitGift()
    {
        MapsManager._inst.FabulousClose();
        // Because _coGiftColor is set when the loop starts and never cleared, a second exitGift
        // call still notifies MapsManager but starts no second fade loop.
        if (_coGiftColor != null) return;
        StartCoroutine(_coGiftColor = coGiftColor());
    }

    /// <summary>
    /// Holds the running fade enumerator; non-null means the loop has already been started.
    /// </summary>
    private IEnumerator _coGiftColor;
    private IEnumerator coGiftColor()
    {
        MeshRenderer giftRender = m_Background.FindChild("Light").GetComponent<MeshRenderer>();
        CanvasGroup m_canvasGroup = transform.FindChild("Scaler").GetComponent<CanvasGroup>();

        // Without a CanvasGroup on the outer Scaler the loop is skipped and the Light keeps its
        // current color.
        if (m_canvasGroup == null) yield break;

        Color color = Color.white;
        // The loop has no exit, so it runs until Unity stops the coroutine when this object is
        // disabled or destroyed.
        while (true)
        {
            float alpha = m_canvasGroup.alpha;
            // Example: alpha 0.5 gives color (0.5, 0.5, 0.5, 0.5), which darkens the mesh and
            // makes it half transparent as the canvas fades.
            color.r = alpha;
            color.g = alpha;
            color.b = alpha;
            color.a = alpha;
            // Reading .material gives this renderer its own material instance, so the color change
            // does not affect other renderers sharing the asset.
            giftRender.material.SetColor("_cColor", color);

            yield return null;
        }
    }
}
