/*
 * Rescales this object once at start so its size follows the screen's width-to-height ratio.
 */
using UnityEngine;

/// <summary>
/// //处理1:1的图片 根据屏幕宽高比来调整图片的大小
/// </summary>
public class Curtain : MonoBehaviour
{
    private void Start()
    {
        Vector2 scale = transform.localScale;
        float aspect = 1f * Screen.width / Screen.height;
        scale.x *= aspect / 0.5625f;
        // Above 0.62 the two factors cancel, so x stays at 0.62 / 0.5625 ≈ 1.10 times its original
        // scale.
        if (aspect > 0.62f)
        {
            scale.x /= (aspect / 0.62f);
        }
        scale.y = scale.y / (Screen.height / 1920f / (Screen.width / 1080f));
        transform.localScale = scale;
    }
}
