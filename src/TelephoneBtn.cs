/*
 * Shows the assigned telephone page on click and plays the default button sound, doing nothing
 * when no page is assigned.
 */
using UnityEngine;
using lannelio;

public class TelephoneBtn : MonoBehaviour {
	
	public GameObject m_TelePhonePage;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick()
	{
		if(m_TelePhonePage != null)
		{
			m_TelePhonePage.SetActive(true);
			
			
			// Skips the sound if SoundManager is absent or lacks the clip.
			if (SoundManager.Instance() != null)
			{
				AudioClip btnClicked = SoundManager.Instance().GetSoundFromDic (IG_ResourceLoad.SOUND_SYSTEM_DEF_BTN_CLICKED);
				if(btnClicked != null)
				{
					SoundManager.Instance().PlaySoundByOrder(btnClicked, 0, false);
				}
			}
		}
	}
}
