/*
 * Button for one cheat entry, whose label text and callback key are set from outside. A click
 * passes the key to the stored callback, then raises the click flags on both cheat panels.
 */
using UnityEngine;

public class IG_CheatItemBtn : MonoBehaviour {
	private CheatItemBtnClickedCB m_CheatItemBtnClickedCB;
	private string m_sCBKey = "";

	private UILabel m_UILabel;

	// Use this for initialization
	void Start () {
		// SetCheatItemText may run before Start, so both look up the child named Label lazily.
		if (m_UILabel == null) {

			Transform target = gameObject.transform.Find("Label");

			m_UILabel = target.gameObject.GetComponent<UILabel>();

		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick ()
	{

		if (m_CheatItemBtnClickedCB != null) {

			m_CheatItemBtnClickedCB(m_sCBKey);

		}

		// The flags are set even when no callback is registered.
		IG_CheatPanel.m_bCheatItemBtnClicked = true;
		IG_CheatPanel_Scroll.m_bCheatItemBtnClicked = true;
	}

	public void SetCheatItemText(string sItemText)
	{
		if (m_UILabel == null) {
			
			Transform target = gameObject.transform.Find("Label");
			
			m_UILabel = target.gameObject.GetComponent<UILabel>();
			
		}

		m_UILabel.text = sItemText;
	}

	public void SetCheatItemCBKey(string sCBKey)
	{
		m_sCBKey = sCBKey;
	}

	public void SetCheatItemBtnClickedCB(CheatItemBtnClickedCB cb)
	{
		m_CheatItemBtnClickedCB = cb;
	}
}
