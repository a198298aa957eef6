/*
 * Opens the news page on click, resets its scroll view, and plays the default button sound.
 */
using UnityEngine;
using lannelio;

public class SystemNewsBtn : MonoBehaviour {

	public GameObject m_agreementPage;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnClick()
	{
		if(m_agreementPage != null)
		{
			m_agreementPage.SetActive(true);
			
			// Expects a direct child named "Scroll View" holding a UIScrollView; the whole click
			// does nothing when m_agreementPage is unset.
			Transform Table = m_agreementPage.transform.Find ("Scroll View");
			UIScrollView UI_Scroll = Table.gameObject.GetComponent<UIScrollView> ();
			// 此行會取消掉UITable的Resposition 進入這個頁面時可能會看到新增過後的電子報出現換行BUG
			UI_Scroll.ResetPosition ();
			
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
