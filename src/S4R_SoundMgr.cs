/*
 * Holds the jackpot audio clips and passes playback on to the shared SoundManager singleton. Play
 * sends a clip to the music channel when isBGM is true and to the sound-effect channel otherwise,
 * setting that channel's volume first. A null clip is ignored. The stop methods check that the
 * singleton exists; the channel-by-order methods call it directly.
 */
using System.Collections.Generic;

using UnityEngine;


public class S4R_SoundMgr : MonoBehaviour 
{
	
	public AudioClip JP_ARROR = null;
	public List<AudioClip> JP_BG;
	public AudioClip JP_COUNTDOWN = null;
	public AudioClip JP_COUNTING = null;
	public AudioClip JP_MINI = null;
	public AudioClip JP_PICK_1 = null;
	public AudioClip JP_PICK_2 = null;
	public AudioClip JP_SCORE_1 = null;
	public AudioClip JP_SCORE_2 = null;
	public AudioClip JP_TRANS = null;
	public List<AudioClip> JP_WIN;
	public AudioClip JP_PERCENT_TO_HIGH = null;
	
	/// <summary>
	/// Disabled because the component has no per-frame work.
	/// </summary>
	void Start(){
		enabled = false;
	}
	
	/// <summary>
	/// The volume is applied to the whole channel before each clip plays, so the latest call sets
	/// the level on that channel.
	/// </summary>
	public void Play(AudioClip clip,bool isBGM = false,float volume = 0.5f){
		if(clip != null){
			if(!isBGM){
				lannelio.SoundManager.Instance().SetSoundVolume( volume );
				lannelio.SoundManager.Instance().PlaySound(clip);
			}else{
				lannelio.SoundManager.Instance().SetMusicVolume(volume);
				lannelio.SoundManager.Instance().PlayMusic(clip);
			}
		}
	}
	
	public void StopSound()
	{
		if(lannelio.SoundManager.Instance() != null)
			lannelio.SoundManager.Instance().StopSound();
	}
	
	public void StopMusic()
	{
		if(lannelio.SoundManager.Instance() != null)
			lannelio.SoundManager.Instance().RemoveMusic();
	}
	
	/// <summary>
	/// nID selects a numbered sound channel. _onPick2Sound uses channel 2, stopping it before each
	/// replay.
	/// </summary>
	public void PlaySoundByOrder(int nID, AudioClip audioClip,float volume_offset,bool bLoop)
	{
		lannelio.SoundManager.Instance().PlaySoundByOrder(nID,audioClip,volume_offset,bLoop);
	}
	public void StopSoundbyOrder(int nID)
	{
		lannelio.SoundManager.Instance().StopSoundbyOrder(nID);
	}
}
