/*
 * Plays sound effects loaded from Resources under "Sounds/Audios/", but only while M_GameData
 * reports audio as on. One-shot sounds go through the shared sound manager. Tagged sounds loop on
 * their own child GameObject until StopTagAudio destroys it.
 */
using UnityEngine;
using System.Collections;

public class LevelSounds : MonoBehaviour {
	
	public static LevelSounds Instance=null;
	
    ArrayList m_audios=new ArrayList(); 
    ArrayList m_tagAudios=new ArrayList(); 
    
    ArrayList m_PlayedAudios=new ArrayList();
    private void  Awake(){
		Instance=this;
	}
    
    
    
    
    public void PlayAudio(string Name){
	if(M_GameData.getIsAudioOpen()){
			AudioClip m_audioClip = Resources.Load("Sounds/Audios/"+Name) as AudioClip;
			Glb< CommonCode.SndMgr>.Inst.playSnd(
							m_audioClip,
							-1f,0.6f
							);
	}
    }
    public void PlayAudio(string Name,string tag){
    	if(M_GameData.getIsAudioOpen()){
			// Each entry is a two-item list, tag then GameObject, which StopTagAudio reads back by
			// index.
			ArrayList m_tagEntry=new ArrayList();
			GameObject m_audio_gameObject=new GameObject();
			m_audio_gameObject.transform.parent=transform;
			AudioClip m_audioClip=Resources.Load("Sounds/Audios/"+Name) as AudioClip;
			AudioSource m_audioSource=m_audio_gameObject.AddComponent<AudioSource>();
			m_audioSource.clip=m_audioClip;
			m_audioSource.loop=true;
			m_audioSource.Play();
			m_tagEntry.Add(tag);
			m_tagEntry.Add(m_audio_gameObject);
			m_tagAudios.Add(m_tagEntry);
		}
    }
    public void StopTagAudio(string tag){
		for(int i=0;i<m_tagAudios.Count;i++){
			if(tag==((string)((ArrayList)(m_tagAudios[i]))[0])){
				// Only the first entry with a matching tag is removed, so a tag played twice needs
				// two stops.
				Destroy((GameObject)(((ArrayList)(m_tagAudios[i]))[1]));
				m_tagAudios.RemoveAt(i);
				break;
			}
		}
    }
    
    



}
