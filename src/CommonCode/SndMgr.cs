using UnityEngine;
using DG.Tweening;

namespace CommonCode {

/// <summary>
/// Plays sounds through the AudioSources of one object kept across scenes (reached through Glb).
/// </summary>
public class SndMgr {

	class Host : MonoBehaviour { }

	Host _host;
	AudioSource _bgm, _sfx;

	void init() {
		if (_host != null)
			return;
		GameObject go = new GameObject("SndMgr");
		UnityEngine.Object.DontDestroyOnLoad(go);
		_host = go.AddComponent<Host>();
		_bgm = go.AddComponent<AudioSource>();
		_bgm.loop = true;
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

	/// <summary>Stops the music; fOut fades it out first.</summary>
	public void stopBgm(bool fOut) {
		init();
		if (!fOut || !_bgm.isPlaying) {
			_bgm.Stop();
			return;
		}
		AudioSource bgm = _bgm;
		float vol = bgm.volume;
		DOTween.To(() => bgm.volume, x => bgm.volume = x, 0f, 0.5f).OnComplete(() => {
			bgm.Stop();
			bgm.volume = vol;
		});
	}
}

}
