/*
 * Plays one-shot effects and looping background music through two AudioSources, mirroring their
 * volume and mute settings into the static SoundPlayer globals and into a SoundControl component
 * that handles sounds tracked by ID. Awake binds the sources found by name and Start adds
 * SoundControl; until then the null-checked ID calls return -1 or do nothing. PlayFadeMusic only
 * records a target clip and times, and Update then fades the music out, swaps the clip through
 * PlayMusic and fades it back in. The cached volume and mute fields are the settings that
 * SetAudioListener and OnActive reapply.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace lannelio
{
	// 사운드를 총괄한다.
	public class SoundManager : MonoBehaviour {
		
		float m_fSoundVolume;
		bool m_bSoundIsMute = false;
		AudioSource m_SoundAudioSource = null;
		
		/// <summary>
		/// SetWeak scales the source volume from this value and later restores it, without ever
		/// changing it.
		/// </summary>
		float m_fMusicVolume;
		bool m_bMusicIsMute = false;
		AudioSource m_MusicAudioSource = null;
		
		/// <summary>
		/// Fade-out and fade-in durations in seconds; a nonzero value means that phase is running,
		/// and Update clears it when the phase ends.
		/// </summary>
		float m_fFadeOutTime = 0.0f;
		float m_fFadeOutCountTime = 0.0f;
		float m_fFadeInTime = 0.0f;
		float m_fFadeInCountTime = 0.0f;
		/// <summary>
		/// Volume the fade-out starts from and the fade-in climbs back to.
		/// </summary>
		float m_OldMusicVolume = 0.0f;
		/// <summary>
		/// Clip that Update switches to when the fade-out finishes.
		/// </summary>
		AudioClip WantPlayAudio = null;
		
		/// <summary>
		/// True only while SetPause itself has paused the music, so unpausing never starts music
		/// that was already stopped.
		/// </summary>
		bool m_bPause = false;
		
		SoundControl m_SoundControl;

		/// <summary>
		/// Clips loaded from Resources, keyed by caller-chosen names.
		/// </summary>
		Dictionary<string, AudioClip> m_dicSounds = new Dictionary<string, AudioClip>();

		public SoundManager ()
		{
		}

		/// <summary>
		/// Looks the manager up by GameObject name on every call, and returns null after logging a
		/// warning when no object named SoundManager exists.
		/// </summary>
		public static SoundManager Instance ()
		{
			GameObject soundManager = GameObject.Find ("SoundManager");
			if (null != soundManager) {
				return soundManager.GetComponent<SoundManager> ();
			} else {
				Debug.LogWarning ("Error! can not find SoundMagager GameObject");
			}
			return null;
		}

		void Awake ()
		{
			DontDestroyOnLoad (this);
			
			// Requires GameObjects named soundAudioSource and musicAudioSource in the scene; the
			// starting volume and mute flags are read from their inspector values.
			m_SoundAudioSource = GameObject.Find ("soundAudioSource").GetComponent<AudioSource> ();
			m_SoundAudioSource.loop = false;
			m_SoundAudioSource.playOnAwake = false;
			m_fSoundVolume = m_SoundAudioSource.volume;
			m_bSoundIsMute = m_SoundAudioSource.mute;
			
			m_MusicAudioSource = GameObject.Find ("musicAudioSource").GetComponent<AudioSource> ();
			m_MusicAudioSource.loop = true;
			m_MusicAudioSource.playOnAwake = false;
			m_fMusicVolume = m_MusicAudioSource.volume;
			m_bMusicIsMute = m_MusicAudioSource.mute;
			
			SoundPlayer.Initialize (GameObject.Find ("soundAudioSource"));	
			SoundPlayer.globalMusicMute = m_MusicAudioSource.mute;
			SoundPlayer.globalSoundMute = m_SoundAudioSource.mute;
			SoundPlayer.globalSoundVolumn = m_fSoundVolume;
			SoundPlayer.globalMusicVolumn = m_fMusicVolume;
		}
		
		void Start ()
		{
			// Adds the SoundControl that serves the ByOrder methods and gives it the current
			// effect settings; only effect volume and mute reach it here, not music settings.
			if (null == m_SoundControl) {
				m_SoundControl = gameObject.AddComponent<SoundControl> ();
				m_SoundControl.SetSoundVolume (m_fSoundVolume);
				m_SoundControl.SetSoundMute (m_bSoundIsMute);
			}		
		}

		/* ==================================================================================
								PlaySoundByOrder
		================================================================================== */
		public int PlaySoundByOrder (AudioClip audioClip, float volume_offset = 0f, bool bLoop = false)
		{
			// Returns -1 while SoundControl is absent, that is, before Start has run.
			if (null != m_SoundControl) {
				return m_SoundControl.PlaySound (audioClip, volume_offset, bLoop);		
			}
			return -1;
		}

		public int PlaySoundByOrder (int nID, AudioClip audioClip, float volume_offset, bool bLoop)
		{
			if (null != m_SoundControl) {
				return m_SoundControl.PlaySound (nID, audioClip, volume_offset, bLoop);
			}
			return -1;
		}

		public void StopSoundbyOrder (int nID)
		{
			if (null != m_SoundControl) {
				m_SoundControl.Stop (nID);
			}
		}
		
		public void SetAudioListener (AudioListener audioListener)
		{
			m_SoundAudioSource = null;
			m_MusicAudioSource = null;
			
			// The new sources live on the listener's GameObject and receive the cached volume and
			// mute, so user settings carry over to them.
			m_SoundAudioSource = audioListener.gameObject.AddComponent<AudioSource> ();
			m_SoundAudioSource.loop = false;
			m_SoundAudioSource.playOnAwake = false;
			m_SoundAudioSource.volume = m_fSoundVolume;
			m_SoundAudioSource.mute = m_bSoundIsMute;
			
			m_MusicAudioSource = audioListener.gameObject.AddComponent<AudioSource> ();
			m_MusicAudioSource.loop = true;
			m_MusicAudioSource.playOnAwake = false;
			m_MusicAudioSource.volume = m_fMusicVolume;
			m_MusicAudioSource.mute = m_bMusicIsMute;
			
			// SoundPlayer is reinitialized with the object named soundAudioSource, as in Awake,
			// not with the newly added source.
			SoundPlayer.Initialize (GameObject.Find ("soundAudioSource"));		
			SoundPlayer.globalMusicMute = m_MusicAudioSource.mute;
			SoundPlayer.globalSoundMute = m_SoundAudioSource.mute;
			SoundPlayer.globalSoundVolumn = m_fSoundVolume;
			SoundPlayer.globalMusicVolumn = m_fMusicVolume;
			if (null != m_SoundControl) {
				m_SoundControl.init (audioListener);
			}
		}
		
		public void PlaySound (AudioClip audioClip)
		{
			if (audioClip && null != m_SoundAudioSource) {
				m_SoundAudioSource.PlayOneShot (audioClip);
			}
		}
		
		public void SetWeak (bool bKind)
		{
			// With music volume 0 there is nothing to duck.
			if (m_fMusicVolume == 0) {
				return;
			}
			
			if (null != m_MusicAudioSource) {
				// Ducks music to 30% of the cached volume, so 0.5 becomes 0.15; false restores 0.5
				// because m_fMusicVolume itself is not changed.
				if (bKind) {
					m_MusicAudioSource.volume = m_fMusicVolume * 0.3f;
				} else {
					m_MusicAudioSource.volume = m_fMusicVolume;
				}
			}
		}
		
		public void SetPause (bool bKind)
		{
			if (null != m_MusicAudioSource) {
				// Pauses only music that is playing and not yet paused; the resume branch runs
				// only when this method did the pausing. SoundControl receives every pause request
				// regardless.
				if (bKind && m_MusicAudioSource.isPlaying == true) {
					if (bKind && m_bPause == false) {
						m_MusicAudioSource.Pause ();
						m_bPause = true;
					}
				} else if (bKind == false && m_bPause == true) {
					m_bPause = false;
					m_MusicAudioSource.Play ();
				}
			}
			
			if (null != m_SoundControl) {
				m_SoundControl.SetPause (bKind);	
			}
		}
		
		/// <summary>
		/// 사운드 페이드아웃 부드럽게 Out
		/// </summary>
		public void PlayFadeMusic (AudioClip audioClip, float fFadeOutTime, float fFadeInTime)
		{
			if (audioClip != null && null != m_MusicAudioSource) {
				// With no clip loaded there is nothing to fade out, so the new clip starts at once
				// and the fade fields are left untouched.
				if (m_MusicAudioSource.clip == null) {
					PlayMusic (audioClip);
					return;
				}
				
				WantPlayAudio = audioClip;
				
				m_fFadeOutTime = fFadeOutTime;
				m_fFadeInTime = fFadeInTime;
				
				// Skipping a zero volume keeps the last nonzero level as the fade target, so
				// fading from silence does not leave the music at 0.
				if (m_MusicAudioSource.volume > 0f) {
					m_OldMusicVolume = m_MusicAudioSource.volume;
				}
				
				// A zero fade-out swaps clips immediately; if the fade-in time is nonzero, Update
				// then raises the volume from near silence.
				if (m_fFadeOutTime == 0f) {
					PlayMusic (WantPlayAudio);
				}
			}
		}
		
		public void PlayMusic (AudioClip audioClip)
		{
			if (audioClip && null != m_MusicAudioSource) {
				// Because of this early return, a fade to the clip already loaded ends without
				// restarting it.
				if (m_MusicAudioSource.clip == audioClip) {
					// 같은거 담으면 스킵
					return;
				}

				if (m_MusicAudioSource.isPlaying) {
					m_MusicAudioSource.Stop ();
				}
				
				m_MusicAudioSource.clip = audioClip;
				m_MusicAudioSource.loop = true;
				m_MusicAudioSource.Play ();
			}
		}

		/// <summary>
		/// Stops only the one-shot source; ID-tracked sounds in SoundControl stop only when
		/// stopChannelSound is true.
		/// </summary>
		public void StopSound (bool stopChannelSound = false)
		{
			if (null != m_SoundAudioSource) {
				m_SoundAudioSource.Stop ();
			}

			if (stopChannelSound && null != m_SoundControl) {
				m_SoundControl.StopAllSound ();
			}
		}
		
		public void RemoveMusic ()
		{
			if (null != m_MusicAudioSource && null != m_MusicAudioSource.clip) {
				m_MusicAudioSource.Stop ();
				m_MusicAudioSource.clip = null;
			}
		}
	
		public void SetSoundVolume (float volume)
		{
			// Clamps to 0..1, so 1.4 becomes 1 and -0.2 becomes 0, then pushes the value to the
			// source, SoundPlayer and SoundControl.
			if (volume < 0f) {
				volume = 0;
			}
			if (volume > 1f) {
				volume = 1;
			}
			
			m_fSoundVolume = volume;
			if (null != m_SoundAudioSource) {
				m_SoundAudioSource.volume = volume;			
			}
			
			SoundPlayer.globalSoundVolumn = volume;
			
			if (null != m_SoundControl) {
				m_SoundControl.SetSoundVolume (volume);	
			}
		}
		
		public float GetSoundVolume ()
		{
			return m_fSoundVolume;
		}
		
		public void SetSoundMute (bool isMute)
		{
			// The cached flag changes only when the source exists, so a mute set without a source
			// is not remembered for OnActive or SetAudioListener.
			if (null != m_SoundAudioSource) {
				m_bSoundIsMute = isMute;
				m_SoundAudioSource.mute = isMute;
				SoundPlayer.globalSoundMute = isMute;
			}
			
			if (null != m_SoundControl) {
				m_SoundControl.SetSoundMute (isMute);	
			}
		}
		
		public bool GetSoundIsMute ()
		{
			return m_bSoundIsMute;
		}		
		
		public void SetMusicVolume (float volume)
		{
			// Same clamp as SetSoundVolume; SoundControl is not updated here.
			if (volume < 0f) {
				volume = 0;
			}
			if (volume > 1f) {
				volume = 1;
			}
			
			m_fMusicVolume = volume;
			if (null != m_MusicAudioSource) {
				m_MusicAudioSource.volume = volume;			
			}
			SoundPlayer.globalMusicVolumn = volume;
		}
		
		public float GetMusicVolume ()
		{
			return m_fMusicVolume;
		}
		
		public void SetMusicMute (bool isMute)
		{
			if (null != m_MusicAudioSource) {
				m_bMusicIsMute = isMute;
				m_MusicAudioSource.mute = isMute;
				SoundPlayer.globalMusicMute = isMute;
			}
		}
		
		public bool GetMusicIsMute ()
		{
			return m_bMusicIsMute;
		}
		
		public void OnActive ()
		{
			if (null != m_MusicAudioSource && (null != m_SoundAudioSource)) {
				m_MusicAudioSource.mute = m_bMusicIsMute;
				m_SoundAudioSource.mute = m_bSoundIsMute;
				SoundPlayer.globalMusicMute = m_MusicAudioSource.mute;
				SoundPlayer.globalSoundMute = m_SoundAudioSource.mute;

				if (null != m_SoundControl) {
					m_SoundControl.SetSoundMute (m_bSoundIsMute);	
				}
			}
		}
		
		/// <summary>
		/// Forces mute without touching the cached flags, so OnActive can restore the user's
		/// choices afterwards.
		/// </summary>
		public void OnDeActive ()
		{
			if (null != m_MusicAudioSource && (null != m_SoundAudioSource)) {
				m_MusicAudioSource.mute = true;
				m_SoundAudioSource.mute = true;
				SoundPlayer.globalMusicMute = m_MusicAudioSource.mute;
				SoundPlayer.globalSoundMute = m_SoundAudioSource.mute;

				if (null != m_SoundControl) {
					m_SoundControl.SetSoundMute (true);	
				}
			}
		}

		public bool GetMusicIsPlaying ()
		{ 
			return m_MusicAudioSource.isPlaying;
		}

		/// <summary>
		/// These three forward without checking m_SoundControl, so they expect Start to have run.
		/// </summary>
		public void SetSoundVolumeByOrder (int iID, float volume)
		{
			m_SoundControl.SetSoundVolumeByOrder (iID, volume);
		}

		public float GetSoundVolumeByOrder (int iID)
		{
			return m_SoundControl.GetSoundVolumeByOrder (iID);
		}
		
		public bool GetSoundIsPlayingByOrder (int iID)
		{
			return m_SoundControl.GetSoundIsPlayingByOrder (iID);
		}
		
		/// <summary>
		/// Runs each frame: drives SoundPlayer, re-syncs its global volumes from the cached fields,
		/// and advances at most one fade phase.
		/// </summary>
		public void Update ()
		{
			SoundPlayer.Update ();
			SoundPlayer.globalSoundVolumn = m_fSoundVolume;
			SoundPlayer.globalMusicVolumn = m_fMusicVolume;
			
			// Fade-out takes precedence; fade-in runs only once m_fFadeOutTime has been reset to
			// 0.
			if (m_fFadeOutTime != 0) {
				m_fFadeOutCountTime += Time.deltaTime;
				
				// On completion the clip is switched and the volume set to 0.1, which the fade-in
				// overwrites on the next frame; with a fade-in time of 0 it stays at 0.1.
				if (m_fFadeOutCountTime >= m_fFadeOutTime) {
					m_fFadeOutTime = 0f;
					m_fFadeOutCountTime = 0f;
					if (null != m_MusicAudioSource) {
						m_MusicAudioSource.volume = 0.1f;
					}
					PlayMusic (WantPlayAudio);
					return;
				} else {
					if (null != m_MusicAudioSource) {
						// Linear fade: with an old volume of 0.8 and a time of 2 s, after 0.5 s
						// this gives 0.8 - 0.8*0.5/2 = 0.6.
						m_MusicAudioSource.volume = m_OldMusicVolume - (m_OldMusicVolume * m_fFadeOutCountTime / m_fFadeOutTime);
					}
				}
			} else if (m_fFadeInTime != 0) {
				m_fFadeInCountTime += Time.deltaTime;
				
				if (m_fFadeInCountTime >= m_fFadeInTime) {
					m_fFadeInTime = 0f;
					m_fFadeInCountTime = 0f;
					if (null != m_MusicAudioSource) {
						m_MusicAudioSource.volume = m_OldMusicVolume;
					}
					return;
				} else {
					if (null != m_MusicAudioSource) {
						// Linear rise to the old volume: for 0.8 over 1 s, after 0.5 s this gives
						// 0.4, and at the end it is set to exactly 0.8.
						m_MusicAudioSource.volume = m_OldMusicVolume * m_fFadeInCountTime / m_fFadeInTime;
					}
				}
			}
		}

		public bool AddSoundToDic (string sSoundKey, string sSoundName)
		{
			bool bSuccess = false;
			AudioClip newSound = null;
			try {
				// Returns false when the resource is missing or not an AudioClip, or when the key
				// already exists, since Dictionary.Add throws and the exception is swallowed; the
				// earlier clip stays.
				newSound = Resources.Load(sSoundName) as AudioClip;
				if( null != newSound )
				{
					m_dicSounds.Add (sSoundKey, newSound);
					bSuccess = true;
				}
			} catch {
			}
			
			return bSuccess;
		}

		public AudioClip GetSoundFromDic (string sSoundKey)
		{
			AudioClip resultSound = null;
			// Returns null for unknown keys.
			m_dicSounds.TryGetValue (sSoundKey, out resultSound);
			return resultSound;
		}

		public void RemoveSoundFromDic (string sSoundKey)
		{
			m_dicSounds.Remove (sSoundKey);
		}

		/// <summary>
		/// Cancels a running fade-out and sets music to full volume regardless of the cached music
		/// volume; a pending fade-in is left and still runs.
		/// </summary>
		public void ResetFadeTime ()
		{
			m_fFadeOutTime = 0f;
			m_fFadeOutCountTime = 0f;
			m_MusicAudioSource.volume = 1f;
		}
	}

}
