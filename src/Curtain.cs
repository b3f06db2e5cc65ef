using UnityEngine;

/// <summary>
/// //处理1:1的图片 根据屏幕宽高比来调整图片的大小
/// </summary>
public class Curtain : MonoBehaviour
{
    /// <summary>
    /// The 0.5625 ratio is 1080 by 1920, and the width stretch is capped at an aspect ratio of
    /// 0.62. The height is set to match the 1920 by 1080 reference.
    /// </summary>
    private void Start()
    {
        Vector2 temp = transform.localScale;
        // Multiplying by 1f first stops Screen.width / Screen.height from being integer division.
        float tmpVal = 1f * Screen.width / Screen.height;
        temp.x *= tmpVal / 0.5625f;
        if (tmpVal > 0.62f)
        {
            temp.x /= (tmpVal / 0.62f);
        }
        temp.y = temp.y / (Screen.height / 1920f / (Screen.width / 1080f));
        transform.localScale = temp;
    }
}
