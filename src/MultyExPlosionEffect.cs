using UnityEngine;

/// <summary>
/// Boss blood pip effect: plays the animation named after the action, then empties or fills the pip
/// and goes.
/// </summary>
public class MultyExPlosionEffect : MonoBehaviour {

	M_Functions.AniamtionAction _action;
	BloodManager _blood;

	public void setAnimation(M_Functions.AniamtionAction action, BloodManager blood) {
		_action = action;
		_blood = blood;
		SkeletonAnimation ani = GetComponent<SkeletonAnimation>();
		ani.state.Complete += state_Complete;
		ani.state.SetAnimation(0, action.ToString(), false);
	}

	void state_Complete(Spine.AnimationState state, int trackIndex, int loopCount) {
		state.Complete -= state_Complete;
		if (_blood != null) {
			if (_action == M_Functions.AniamtionAction.Boss_LossBlood)
				_blood._DoDamage();
			else
				_blood._DoFill();
		}
		Destroy(gameObject);
	}
}
