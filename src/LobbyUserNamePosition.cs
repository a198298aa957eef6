using UnityEngine;

public class LobbyUserNamePosition : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Hidden only at start. This component never shows it again.
		if (LoginStage.m_bFreePlayLogin == true) {
			//'Guset' userName always show in the same position
			this.gameObject.SetActive(false);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
