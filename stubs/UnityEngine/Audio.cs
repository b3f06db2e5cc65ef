// Stands in for Unity's audio: AudioClip, AudioSource. No sound device: starting a sound prints "sound: NAME".
namespace UnityEngine {
	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Loop;
		[SerializeField] float m_Volume = 1f;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		/// <summary>
		/// In this stub isPlaying stays true until Stop is called, while Unity clears it once a
		/// non-looping clip finishes.
		/// </summary>
		public bool isPlaying { get; private set; }

		bool CanPlay(AudioClip c) { return c != null && enabled && gameObject.activeInHierarchy; }

		public void Play() {
			if (!CanPlay(m_Clip)) return;
			isPlaying = true;
			Engine.Out.WriteLine("sound: " + m_Clip.name + (m_Loop ? " loop" : ""));
		}
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (CanPlay(clip)) Engine.Out.WriteLine("sound: " + clip.name);
		}
	}
}
