/*
 * Hosts the hero's Spine animation and destroys the hero when the "5moves" clip ends. UpdatePos
 * writes the world position of the child "Bone" to LevelManager.m_HeroCollectPos.
 */
using UnityEngine;

/// <summary>
/// 英雄
/// </summary>
public class HeroManager : MonoBehaviour {

    Transform m_transform;
    SkeletonAnimation m_animation;

    bool isEmpty = true;
    bool isReadyToPC;
    bool isReadyToBless;
	void Awake () {
	
	}
	
    void Start()
    {
        m_transform = transform;
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.End += state_End;
    }

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        string aniamtionName = state.GetCurrent(trackIndex).ToString();
        if (aniamtionName == "5moves")
        {
            Destroy(this.gameObject);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}

    public void UpdatePos()
    {
        // Uses m_transform, which Start assigns, so this must not be called before Start. The bone
        // is looked up again on every call.
        LevelManager.Instance.m_HeroCollectPos = m_transform.FindChild("Bone").position;
    }

}
