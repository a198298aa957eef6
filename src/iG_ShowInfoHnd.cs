using UnityEngine;

/// <summary>
/// The game's info pages (the rules and the fish odds): show opens the first page, the next and
/// previous buttons turn the pages round, close hides them again.
/// </summary>
public class iG_ShowInfoHnd : MonoBehaviour
{
	public GameObject m_goInfo;
	public GameObject[] m_arrPage;
	public UIButton m_btnClose;
	public UIButton m_btnNext;
	public UIButton m_btnPrev;

	private int m_iPage;

	private void Awake()
	{
		if (m_goInfo == null) { Debug.LogError("m_goInfo is null"); }
		if (m_btnClose != null) { UIEventListener.Get(m_btnClose.gameObject).onClick = go => show(false); }
		if (m_btnNext != null) { UIEventListener.Get(m_btnNext.gameObject).onClick = go => _turn(1); }
		if (m_btnPrev != null) { UIEventListener.Get(m_btnPrev.gameObject).onClick = go => _turn(-1); }
		m_goInfo.SetActive(false);
	}

	public void show()
	{
		show(true);
	}

	public void show(bool bShow)
	{
		m_goInfo.SetActive(bShow);
		if (bShow)
		{
			m_iPage = 0;
			_turn(0);
		}
	}

	private void _turn(int iStep)
	{
		int len = m_arrPage == null ? 0 : m_arrPage.Length;
		if (len == 0)
		{
			return;
		}
		m_iPage = ((m_iPage + iStep) % len + len) % len;
		for (int i = 0; i < len; i++)
		{
			m_arrPage[i].SetActive(i == m_iPage);
		}
	}
}
