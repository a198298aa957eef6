using UnityEngine;

/// <summary>
/// The sea behind the fish, one background a script state (GameDefine.ScriptStatusID): chgBG shows
/// the one of a state and hides the others. A king that lives in its background (the taco) has
/// its controller at the same index of m_arrKingBgCtrl.
/// </summary>
public class OK2_bgCtrlMgr : MonoBehaviour
{
	public GameObject[] m_arrBg;
	public MonoBehaviour[] m_arrKingBgCtrl;

	private int m_iNowBg = -1;

	private void Start()
	{
		enabled = false;
		if (m_iNowBg == -1)
		{
			chgBG(0);
		}
	}

	/// <summary>
	/// An index with no background keeps the one shown.
	/// </summary>
	public void chgBG(int index)
	{
		if (index < 0 || index >= m_arrBg.Length || m_arrBg[index] == null)
		{
			return;
		}
		m_iNowBg = index;
		for (int i = 0; i < m_arrBg.Length; i++)
		{
			if (m_arrBg[i] != null)
			{
				m_arrBg[i].SetActive(i == index);
			}
		}
	}

	public MonoBehaviour getKingBgCtrl(int iScriptState)
	{
		if (m_arrKingBgCtrl == null || iScriptState < 0 || iScriptState >= m_arrKingBgCtrl.Length)
		{
			return null;
		}
		return m_arrKingBgCtrl[iScriptState];
	}
}
