using UnityEngine;
using lannelio;

public class LogoutBtn : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Sets the lobby flag before sending the return-to-login request, then plays the click sound.
	/// </summary>
	void OnClick() {

		// Only thing that client cares is to request for logging out a user 
		// and whatever he gets from the server is the truth
		LobbyMachineIconScrollView.isLogintoLobby = true;
		ClientNetwork.Instance.OnReturnLogin();

		// The sound is skipped when SoundManager or the clip is missing.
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
