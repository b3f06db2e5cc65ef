/*
 * In Awake, rescales the main orthographic camera for the screen aspect, relative to 0.5625
 * (9:16), and widens it further above 0.62.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour {

    void Awake()
    {
        float aspect = (1f * Screen.width) / Screen.height;
        Camera.main.GetComponent<Camera>().orthographicSize /= aspect / 0.5625f;
        if (aspect > 0.62f)
        {
            Camera.main.GetComponent<Camera>().orthographicSize *= aspect / 0.62f;
        }
    }
}
