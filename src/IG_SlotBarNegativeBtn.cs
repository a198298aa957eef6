/*
 * OnClick raises the static IG_SlotBar negative-button flag; Start and Update are empty.
 */
using UnityEngine;

public class IG_SlotBarNegativeBtn : MonoBehaviour {
	
	void Start() {
		
	}
	
	void Update() {
		
	}
	
	private void OnClick() {
		IG_SlotBar.m_bNegativeBtnClicked = true;
	}
}
