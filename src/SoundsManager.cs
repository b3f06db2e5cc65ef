/*
 * Gathers AudioSources from the "Musics" and "Audios" children at Start; PlayMapMusic_Bg then
 * plays the first music source.
 */
using UnityEngine;

public class SoundsManager : MonoBehaviour {
    AudioSource[] m_musics;
    AudioSource[] m_audios;
    
    private string SenceName;
    
	void Start () {
        m_musics = transform.FindChild("Musics").GetComponents<AudioSource>();
        m_audios = transform.FindChild("Audios").GetComponents<AudioSource>();
        Debug.Log(m_musics.Length+""+m_audios.Length);
	}
	public void PlayMapMusic_Bg()
	{
        m_musics[0].Play();
	}
}
