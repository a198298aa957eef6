using UnityEngine;

/// <summary>
/// IG_CheatPanel for a long list: the items sit in m_Grid inside a scroll view, and each opening
/// lays them out again from the top.
/// </summary>
public class IG_CheatPanel_Scroll : MonoBehaviour
{
	public static bool m_bCheatBtnClicked = false;
	public static bool m_bCheatItemBtnClicked = false;

	public GameObject m_goItemList = null;
	public UIGrid m_Grid = null;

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
			if (m_goItemList.activeSelf && m_Grid != null)
			{
				m_Grid.Reposition();
			}
		}

		if (m_bCheatItemBtnClicked == true)
		{
			m_bCheatItemBtnClicked = false;
			m_goItemList.SetActive(false);
		}
	}
}
