using UnityEngine;

public class PwExitBtn : MonoBehaviour {

	public GameObject m_PwPage;
	public AudioClip m_clicked_sound; // 播放按鈕click時播放的音效 , 只需要給agreementBtn, telephoneBtn的speakerBtn使用即可

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Closes the page. The sound plays only when a clip is set, through GameEngine rather than
	/// SoundManager.
	/// </summary>
	void OnClick()
	{
		if(m_PwPage != null)
		{
			m_PwPage.SetActive(false);

			if(m_clicked_sound != null && GameEngine.Instance () != null)
			{
				GameEngine.Instance().PlaySound(m_clicked_sound);
			}
		}
	}
}
