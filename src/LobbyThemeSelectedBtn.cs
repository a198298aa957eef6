/*
 * Joins the game for the stored theme name when clicked, then plays a category sound picked by
 * this object's name.
 */
using UnityEngine;
using lannelio;

public class LobbyThemeSelectedBtn : MonoBehaviour {

	/// <summary>
	/// Stays empty until SetThemeName is called.
	/// </summary>
	string m_sThemeName = string.Empty;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		
	}

	void OnClick () {
		ClientNetwork.Instance.JoinGame (m_sThemeName);
		// The sound depends on the GameObject's name, not on m_sThemeName; names other than
		// Classic, High or Super play nothing.
		switch(this.gameObject.name)
		{
			case "Classic":
				AudioClip classic = SoundManager.Instance().GetSoundFromDic(IG_ResourceLoad.CATEGORY_CLASSIC);
				if(classic != null)
				{
					SoundManager.Instance().PlaySoundByOrder(classic,0,false);
				}
				break;

			case "High":
				AudioClip high = SoundManager.Instance().GetSoundFromDic(IG_ResourceLoad.CATEGORY_HIGH);
				if(high != null)
				{
					SoundManager.Instance().PlaySoundByOrder(high,0,false);
				}
				break;

			case "Super":
				AudioClip super = SoundManager.Instance().GetSoundFromDic(IG_ResourceLoad.CATEGORY_SUPER);
				if(super != null)
				{
					SoundManager.Instance().PlaySoundByOrder(super,0,false);
				}
				break;	

		}
	}

	public void 
		SetThemeName(string sThemeName)
	{
		m_sThemeName = sThemeName;
	}
}
