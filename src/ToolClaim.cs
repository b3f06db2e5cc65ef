/*
 * Closes a claim panel once, with button sound and replayed _out tweens; ui_destroy removes the
 * object.
 */
using UnityEngine;
using CommonCode;

public class ToolClaim : MonoBehaviour
{
    AsyncOperation async;

    bool isEnd = false;

    [SerializeField]
    Tween[] _out;

    public void ui_btnClose()
    {
        // Later clicks are ignored.
        if (isEnd) return;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        isEnd = true;
        foreach (Tween t in _out)
            t.replay();
    }

    public void ui_destroy() { Destroy(gameObject); }
}
