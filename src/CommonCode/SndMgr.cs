using UnityEngine;

namespace CommonCode {

/// <summary>
/// Plays sounds through the AudioSources of one object kept across scenes (reached through Glb).
/// </summary>
public class SndMgr {

	class Host : MonoBehaviour { }

	Host _host;
	AudioSource _sfx;

	void init() {
		if (_host != null)
			return;
		GameObject go = new GameObject("SndMgr");
		UnityEngine.Object.DontDestroyOnLoad(go);
		_host = go.AddComponent<Host>();
		_sfx = go.AddComponent<AudioSource>();
	}

	/// <summary>A delay of 0 or less plays at once.</summary>
	public void playSnd(AudioClip clip, float delay = -1, float volume = 1) {
		if (clip == null)
			return;
		init();
		if (delay <= 0)
			_sfx.PlayOneShot(clip, volume);
		else
			_host.delayCall(() => _sfx.PlayOneShot(clip, volume), delay);
	}

	/// <summary>Stops the music SndMgr plays; it starts none in this game (the map's music is SoundsManager's), so
	/// there is none to stop, faded (fOut) or not.</summary>
	public void stopBgm(bool fOut) {
	}
}

}
