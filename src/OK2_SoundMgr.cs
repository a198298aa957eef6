using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The OK2 game's clips, played through the lobby's lannelio.SoundManager. A sound goes on channel
/// iOrder (0 and up, so that StopSoundByOrder can stop it), or on any free channel for -1; music
/// replaces the music playing. Without the lobby's sound manager (the scene started on its own)
/// nothing is heard.
/// </summary>
public class OK2_SoundMgr : MonoBehaviour
{
	[Serializable]
	public class FishVoice
	{
		public int FishID;
		public List<AudioClip> Clips = new List<AudioClip>();
	}

	// music, one a script state (GameDefine.ScriptStatusID)
	public List<AudioClip> BGM = new List<AudioClip>();
	public List<FishVoice> m_vecFishVoice = new List<FishVoice>();

	public AudioClip SE_SHOOT;
	public AudioClip SE_FIRE_SHOOT;
	public AudioClip SE_TAGT_SHOOT;
	public AudioClip SE_CHANGE_GUN_ON;
	public AudioClip SE_CHANGE_GUN_OFF;
	public AudioClip SE_ELEC_ADD_GUN;
	public AudioClip SE_DRILL_ADD_GUN;
	public AudioClip SE_FIRE_ADD_GUN;
	public AudioClip SE_DRILL_HIT_FISH;
	public AudioClip SE_DRILL_HIT_WALL;
	public AudioClip SE_DRILL_GOING_EXPLO;
	public AudioClip SE_DRILL_EXPLO;
	public List<AudioClip> SE_BOMB_EXPLO = new List<AudioClip>();
	public AudioClip SE_BOMB_READY;
	public AudioClip SE_WIND_SWIRL;
	public AudioClip SE_KING_CATCH;
	public AudioClip SE_WHALE_CATCH;
	public AudioClip SE_KING_WARNING;
	public AudioClip SE_BOMB_TITLE;
	public AudioClip SE_CHAIN_TITLE;
	public AudioClip SE_DRILL_TITLE;
	public AudioClip SE_ELEC_TITLE;
	public AudioClip SE_WIND_TITLE;
	public AudioClip SE_RESULT_1;
	public AudioClip SE_RESULT_2;
	public AudioClip SE_RESULT_3;
	public AudioClip SE_RESULT_4;
	public AudioClip SE_SCORE_ADD;
	public AudioClip SE_SCORE_ROLLING;
	public AudioClip SE_COIN_JUMP_2;
	public AudioClip SE_COIN_JUMP_3;
	public AudioClip SE_BET_BTN;
	public AudioClip SE_BET_MAX;
	public AudioClip SE_SETTING_BTN;

	private void Start()
	{
		enabled = false;
	}

	/// <summary>
	/// Returns the channel the sound went on, -1 when it was not played.
	/// </summary>
	public int Play(AudioClip clip, bool bMusic = false, int iOrder = -1, float fVolOffset = 0f, bool bLoop = false)
	{
		lannelio.SoundManager sndMgr = lannelio.SoundManager.Instance();
		if (clip == null || sndMgr == null)
		{
			return -1;
		}
		if (bMusic)
		{
			sndMgr.PlayMusic(clip);
			return -1;
		}
		return iOrder < 0 ? sndMgr.PlaySoundByOrder(clip, fVolOffset, bLoop) : sndMgr.PlaySoundByOrder(iOrder, clip, fVolOffset, bLoop);
	}

	/// <summary>
	/// A looping sound on a free channel, to be stopped by the channel returned.
	/// </summary>
	public int PlayByOdear(AudioClip clip, float fVolOffset = 0f)
	{
		return Play(clip, false, -1, fVolOffset, true);
	}

	public void DelayPlay(AudioClip clip, float fDelay, bool bMusic = false, int iOrder = -1)
	{
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(_delayPlay(clip, fDelay, bMusic, iOrder));
		}
	}

	private IEnumerator _delayPlay(AudioClip clip, float fDelay, bool bMusic, int iOrder)
	{
		yield return new WaitForSeconds(fDelay);
		Play(clip, bMusic, iOrder);
	}

	public void StopSoundByOrder(int iOrder)
	{
		lannelio.SoundManager sndMgr = lannelio.SoundManager.Instance();
		if (iOrder >= 0 && sndMgr != null)
		{
			sndMgr.StopSoundbyOrder(iOrder);
		}
	}

	public void PlayBGM(int iScriptState)
	{
		if (iScriptState >= 0 && iScriptState < BGM.Count)
		{
			Play(BGM[iScriptState], true);
		}
	}

	/// <summary>
	/// The voices of a fish ID, null when it has none.
	/// </summary>
	public List<AudioClip> getFishVoice(int iFishID)
	{
		for (int i = 0, imax = m_vecFishVoice.Count; i < imax; i++)
		{
			if (m_vecFishVoice[i].FishID == iFishID)
			{
				return m_vecFishVoice[i].Clips;
			}
		}
		return null;
	}
}
