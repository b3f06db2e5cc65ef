/*
 * Sets the canvas to screen-space overlay; in that mode Unity does not render through the assigned
 * world camera.
 */
using UnityEngine;

public class CanvasAdjust3 : MonoBehaviour
{
    Canvas m_camvas;

    void Start()
    {
        m_camvas = GetComponent<Canvas>();
        m_camvas.renderMode = RenderMode.ScreenSpaceOverlay;
        m_camvas.worldCamera = Camera.main.GetComponent<Camera>();
    }

    void Update()
    {
    }
}
