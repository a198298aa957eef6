using UnityEngine;

public class IG_CheatBtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Raises the click flag on both cheat panel classes at once.
	/// </summary>
	void OnClick() {

		IG_CheatPanel.m_bCheatBtnClicked = true;
		IG_CheatPanel_Scroll.m_bCheatBtnClicked = true;
	}
}
