/*
 * Runs the harvest sequence. Start plays the victory voice and fades the "Curtain" sprite's alpha
 * from 0.6 to 0 over two seconds in Update. Both Spine animations share one End and one Event
 * handler. The "yuanjian" event switches gameplay into harvest and back to playing. HarvestEnd
 * starts the light's exit clip, and when that clip ends the victory popup opens and this object is
 * destroyed.
 */
using UnityEngine;

public class Hero_HarvestManager : MonoBehaviour {
	[SerializeField] SkeletonAnimation m_animation;
    SpriteRenderer m_Curtain;
	[SerializeField] SkeletonAnimation _lightAni;

    /// <summary>
    /// Seconds left in the curtain fade; Update counts it down to zero.
    /// </summary>
    float m_fadeTime = 2f;
    float color_a = 0.6f;

	// Use this for initialization
	void Start () {
        m_Curtain = transform.FindChild("Curtain").GetComponent<SpriteRenderer>();
        m_animation.state.Event += state_Event;
        m_animation.state.End += state_End;
		_lightAni.state.Event += state_Event;
		_lightAni.state.End += state_End;

		LevelSounds.Instance.PlayAudio (M_Functions.M_AudioName.Voice_VictoryTag);
	}

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        string aniamtionName = state.GetCurrent(trackIndex).ToString();

		if (aniamtionName == "ruchang")
		{
            // Because both animations share this handler, a "ruchang" end from either one starts
            // the light loop on track 1.
            _lightAni.state.SetAnimation(1, "xunhuan", true);
		}
		else if (aniamtionName == "tuichang")
        {
            M_GamePlay.Instance.StartPopupVictory();
            Destroy(this.gameObject);
        }
    }

    void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.ToString())
        {
            case "yuanjian":
                M_GamePlay.Instance.isHarvest = true;
				LevelManager.Instance.ResetRate ();
				M_GamePlay.Instance.m_gameState = M_GameState.playing;
				LevelSounds.Instance.PlayAudio (M_Functions.M_AudioName.HarvestBoom);
                break;
        }
    }

	public void HarvestEnd()
	{
		_lightAni.state.SetAnimation (2, "tuichang", false);
	}

	// Update is called once per frame
	void Update () {

        if (m_fadeTime > 0)
        {
            m_fadeTime -= Time.deltaTime;
            if (m_fadeTime < 0)
            {
                m_fadeTime = 0;
            }
            var _tempColor = m_Curtain.color;
            // Alpha is 0.6 × remaining/2; after one second it is 0.3. The clamp guarantees a final
            // write of 0, after which the branch stops running.
            _tempColor.a = color_a * (m_fadeTime / 2.0f);
            m_Curtain.color = _tempColor;
        }
	}
}
