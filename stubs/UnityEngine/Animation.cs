// Stands in for Unity's legacy Animation component, AnimationState and WrapMode, as Items uses them.
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { ClampForever = 8 }

	// No clip data: a state only holds its settings.
	public class AnimationState {
		public bool enabled;
		public int layer;
		public float weight;
		public float normalizedTime;
		public WrapMode wrapMode;
	}

	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] {
			get {
				AnimationState s;
				if (!states.TryGetValue(name, out s)) {
					s = new AnimationState();
					states[name] = s;
				}
				return s;
			}
		}

		// Like PlayMode.StopSameLayer: the other states of the layer stop.
		public bool Play(string animation) {
			AnimationState s = this[animation];
			foreach (AnimationState o in states.Values)
				if (o != s && o.layer == s.layer) o.enabled = false;
			s.enabled = true;
			s.weight = 1f;
			s.normalizedTime = 0f;
			return true;
		}
	}
}
