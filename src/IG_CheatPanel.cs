using UnityEngine;

/// <summary>
/// Cheat list of a game screen. IG_CheatBtn and IG_CheatItemBtn set the static flags and Update
/// reads and clears them: the cheat button opens or closes m_goItemList, and a chosen item closes
/// it after its own callback has run.
/// </summary>
public class IG_CheatPanel : MonoBehaviour
{
	public static bool m_bCheatBtnClicked = false;
	public static bool m_bCheatItemBtnClicked = false;

	public GameObject m_goItemList = null;

	void Start()
	{
		m_bCheatBtnClicked = false;
		m_bCheatItemBtnClicked = false;
		m_goItemList.SetActive(false);
	}

	void Update()
	{
		if (m_bCheatBtnClicked == true)
		{
			m_bCheatBtnClicked = false;
			m_goItemList.SetActive(!m_goItemList.activeSelf);
		}

		if (m_bCheatItemBtnClicked == true)
		{
			m_bCheatItemBtnClicked = false;
			m_goItemList.SetActive(false);
		}
	}
}
