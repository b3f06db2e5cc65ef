/*
 * Puts the canvas into camera-space rendering on the main camera. It scales an optional "Scaler"
 * child by the screen's height/width ratio relative to 1920/1080.
 */
using UnityEngine;

public class CanvasAdjust : MonoBehaviour {

    Canvas m_camvas;
    Transform m_Scaler2;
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
            // For a 1080x2340 screen the ratio is 2.1667, giving 2.1667 / 1920 * 1080 ≈ 1.22.
            m_Scaler.localScale = Vector3.one * ((1f * Screen.height / Screen.width) / 1920 * 1080);
        }
    }
}
