using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The chests of the jackpot game with their pick counter and countdown, and the score effect
/// that flies from an opened chest to the goal bar (m_twPosEfft sits beside the chests, its to
/// set on the goal).
/// </summary>
public class S4R_TreasureMgr : MonoBehaviour
{
	public List<S4R_UISymbolHnd> m_vecSymbolHnd;
	public UILabel m_txtSelectCount = null;
	public S4R_CountDownHnd m_CDHnd = null;
	public TweenPosition m_twPosEfft = null;
	public TweenAlpha m_twAlphaSymbol = null;     //新一級的寶箱淡入
	/// <summary>
	/// Seconds the revealed chests stay before the map is done.
	/// </summary>
	public float m_fShowMapTime = 1.5f;

	private S4RCbFunc m_cbReady = null;
	private S4RCbFunc m_cbMap = null;
	private EventDelegate m_evntDlgtReady;
	private float m_fMapWait = -1;

	void Awake()
	{
		if (m_vecSymbolHnd.Count == 0)
		{
			Debug.LogError("m_vecSymbolHnd is empty");
		}
		if (m_CDHnd == null)
		{
			Debug.LogError("m_CDHnd is null");
		}
		// The index is what a spin request carries, so it follows the list order.
		for (int i = 0, imax = m_vecSymbolHnd.Count; i < imax; ++i)
		{
			m_vecSymbolHnd[i].m_index = i;
		}
		m_evntDlgtReady = new EventDelegate(_onReadyOK);
		m_twAlphaSymbol.enabled = false;
		m_twPosEfft.enabled = false;
		m_twPosEfft.gameObject.SetActive(false);
	}

	void Update()
	{
		if (m_fMapWait >= 0)
		{
			m_fMapWait -= Time.deltaTime;
			if (m_fMapWait < 0 && m_cbMap != null)
			{
				m_cbMap();
			}
		}
	}

	public void init()
	{
		m_fMapWait = -1;
		m_txtSelectCount.text = string.Empty;
		m_twPosEfft.enabled = false;
		m_twPosEfft.gameObject.SetActive(false);
		for (int i = 0, imax = m_vecSymbolHnd.Count; i < imax; ++i)
		{
			m_vecSymbolHnd[i].init(0);
		}
	}

	public void clear()
	{
		m_fMapWait = -1;
		m_CDHnd.clear();
		m_twAlphaSymbol.enabled = false;
		init();
	}

	/// <summary>
	/// Closes every chest for the level; cb comes at once when bRightNow, otherwise after the
	/// chests have faded in.
	/// </summary>
	public void setSymbolReady(int iLevel, bool bRightNow, S4RCbFunc cb)
	{
		m_cbReady = cb;
		for (int i = 0, imax = m_vecSymbolHnd.Count; i < imax; ++i)
		{
			m_vecSymbolHnd[i].init(iLevel);
		}
		m_twAlphaSymbol.RemoveOnFinished(m_evntDlgtReady);
		if (bRightNow)
		{
			m_twAlphaSymbol.enabled = false;
			m_twAlphaSymbol.value = 1;
			_onReadyOK();
			return;
		}
		m_twAlphaSymbol.ResetToBeginning();
		m_twAlphaSymbol.AddOnFinished(m_evntDlgtReady);
		m_twAlphaSymbol.enabled = true;
	}

	public void setSymbolBtnStatus(S4R_UISymbolHnd.Status status)
	{
		for (int i = 0, imax = m_vecSymbolHnd.Count; i < imax; ++i)
		{
			m_vecSymbolHnd[i].setStatus(status);
		}
	}

	/// <summary>
	/// Flies the score effect from v3From (a chest's local position) to the goal bar.
	/// </summary>
	public void showScoreEfft(Vector3 v3From, EventDelegate evntDlgt)
	{
		m_twPosEfft.from = v3From;
		m_twPosEfft.ResetToBeginning();
		m_twPosEfft.SetOnFinished(evntDlgt);
		m_twPosEfft.gameObject.SetActive(true);
		m_twPosEfft.enabled = true;
	}

	/// <summary>
	/// vecScoresMap holds each chest's score, by index. While picks remain nothing more is shown
	/// and cb comes at once; on the level's last pick the unpicked chests show theirs, and cb comes
	/// after m_fShowMapTime.
	/// </summary>
	public void setScoresMap(List<int> vecScoresMap, bool bHasRemain, S4RCbFunc cb)
	{
		m_cbMap = cb;
		if (bHasRemain)
		{
			if (cb != null) { cb(); }
			return;
		}
		for (int i = 0, imax = Mathf.Min(m_vecSymbolHnd.Count, vecScoresMap.Count); i < imax; ++i)
		{
			if (m_vecSymbolHnd[i].status != S4R_UISymbolHnd.Status.OPENED)
			{
				m_vecSymbolHnd[i].showUnpicked(vecScoresMap[i]);
			}
		}
		m_fMapWait = m_fShowMapTime;
	}

	private void _onReadyOK()
	{
		m_twAlphaSymbol.RemoveOnFinished(m_evntDlgtReady);
		if (m_cbReady != null) { m_cbReady(); }
	}
}
