/*
 * Flies a heart along a curve between two points, driven by events from its Spine animation.
 * InitEffect must run first: it places the heart, stores the target and subscribes the event
 * handlers. A start event launches the path tween, an end event calls the map manager's
 * UnlockLastLevel, and any animation completion destroys the object.
 */
using DG.Tweening;
using Spine;
using UnityEngine;

public class HeartUseEffect : MonoBehaviour
{
    private Transform m_transform;

    private SkeletonAnimation m_animation;

    private Vector2 posEnd;

    private float moveTime = 0.8f;

    public void InitEffect(Vector2 PosStart, Vector2 PosEnd)
    {
        m_transform = transform;
        m_transform.position = PosStart;
        m_animation = m_transform.GetComponent<SkeletonAnimation>();
        m_animation.state.Event += new Spine.AnimationState.EventDelegate(this.State_Event);
        m_animation.state.Complete += new Spine.AnimationState.CompleteDelegate(this.State_Complete);
        posEnd = PosEnd;
    }

    private void State_Complete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        Destroy(gameObject);
    }

    private void State_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.ToString())
        {
            case "Heart fly_start":
                Vector3[] path = new Vector3[3];
                path[0] = m_transform.position;
                path[2] = posEnd;
                // The middle control point lies 70% of the way to the end, lifted by 0.4 of the
                // horizontal distance. For example, start (0,0) and end (10,0) give (7,4); a
                // leftward flight bends the curve downward instead.
                path[1] = path[0] * 0.3f + path[2] * 0.7f + new Vector3(0f, (path[2].x - path[0].x) * 0.4f);
                m_transform.DOPath(path, moveTime, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InSine);
                break;

            case "Heart fly_end":
                MapsManager._inst.UnlockLastLevel();
                break;

            default:
                break;
        }
    }
}
