/*
 * Puts the canvas into camera-space rendering on the main camera and resizes an optional "Scaler"
 * RectTransform.
 */
using UnityEngine;

public class CanvasAdjust2 : MonoBehaviour
{
    Canvas m_camvas;
    Transform m_Scaler;

    void Start()
    {
        m_camvas = GetComponent<Canvas>();
        m_camvas.renderMode = RenderMode.ScreenSpaceCamera;
        m_camvas.worldCamera = Camera.main.GetComponent<Camera>();

        try
        {
            m_Scaler = transform.FindChild("Scaler");
        }
        catch
        {

        }

        if (m_Scaler != null)
        {
            var rect = m_Scaler.GetComponent<RectTransform>();
            // Width is fixed at 1536. Height is 2730 times the aspect factor, so a 1080x1920
            // screen gives exactly 2730.
            rect.sizeDelta = new Vector2(1536, (1f * Screen.height / Screen.width) / 1920 * 1080 * 2730);
        }
    }
}
