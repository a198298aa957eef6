/*
 * Runs the fire storm panel's timing from Update with two countdowns, m_fReady and m_fLeft, where
 * -1 means not counting. The ready pause always runs first, and the storm's seconds tick only
 * after it ends. Each callback is taken out of its field before it runs, so it fires at most once
 * for each time it is set. clear resets the countdowns, callbacks, win, odds and items, and it is
 * also what ends a result. Items are pooled children of the panel and are reused once they go
 * inactive.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The fire storm's panel at a fort. showFireStart shows it; for the player's own fort
/// setFireCDStart counts DEF_READY_TIME, calls the start back, counts the storm's seconds (which
/// time items make longer), then calls the end back. The win and the odds (items add to them)
/// show while it lasts; showFireResult shows the win times the odds, hides the panel and calls
/// back.
/// </summary>
public class OK2_FireUICtrl : MonoBehaviour
{
	public delegate void cbFunc();

	public GameObject m_goUIAll;
	public TweenAlpha m_twAlphaUIAll;
	public GameObject m_goReady;
	public UILabel m_txtTime;
	public UILabel m_txtWin;
	public UILabel m_txtOdds;
	public GameObject m_goResult;
	public UILabel m_txtResult;
	public OK2_FireItemHnd m_itemPrefab;

	private bool m_bShowFire;
	private int m_iWin;
	private int m_iOdds = 1;
	/// <summary>
	/// -1 when not counting; any value of 0 or more is the seconds left of the ready pause, and
	/// m_fLeft works the same way for the storm.
	/// </summary>
	private float m_fReady = -1f;
	private float m_fLeft = -1f;
	private cbFunc m_cbStart;
	private cbFunc m_cbEnd;
	private cbFunc m_cbResult;
	private List<OK2_FireItemHnd> m_vecItem = new List<OK2_FireItemHnd>();

	private readonly float DEF_READY_TIME = 2f;
	private readonly float DEF_FADE_TIME = 0.3f;
	private readonly float DEF_RESULT_TIME = 3f;

	public bool isNowShowFire { get { return m_bShowFire; } }
	/// <summary>
	/// Rounds up and never goes below 0: 2.3 seconds left shows 3, and -0.2 shows 0.
	/// </summary>
	public int TimeLeft { get { return Mathf.CeilToInt(Mathf.Max(m_fLeft, 0f)); } }

	public int WinOdds
	{
		get { return m_iOdds; }
		set
		{
			// Odds below 1 become 1, so setting 0 shows x1.
			m_iOdds = value < 1 ? 1 : value;
			m_txtOdds.text = "x" + m_iOdds;
		}
	}

	private void Awake()
	{
		if (m_goUIAll == null) { Debug.LogError("m_goUIAll is null"); }
		if (m_twAlphaUIAll == null)
		{
			m_twAlphaUIAll = m_goUIAll.AddComponent<TweenAlpha>();
		}
		// The fade tween starts off at alpha 0 with the panel hidden; showFireStart fades it in.
		m_twAlphaUIAll.enabled = false;
		m_twAlphaUIAll.value = 0f;
		m_goUIAll.SetActive(false);
	}

	public void init(Vector3 v3BarrelPos, OK2_FortCtrl fort)
	{
		clear();
	}

	public void clear()
	{
		// Without this, a result still waiting from the last storm would clear the panel later.
		CancelInvoke("_onResultOK");
		m_bShowFire = false;
		m_fReady = m_fLeft = -1f;
		m_cbStart = m_cbEnd = m_cbResult = null;
		m_iWin = 0;
		WinOdds = 1;
		for (int i = 0; i < m_vecItem.Count; i++)
		{
			m_vecItem[i].gameObject.SetActive(false);
		}
		m_twAlphaUIAll.enabled = false;
		m_twAlphaUIAll.value = 0f;
		m_goUIAll.SetActive(false);
	}

	public void showFireStart()
	{
		CancelInvoke("_onResultOK");
		m_bShowFire = true;
		m_iWin = 0;
		m_txtWin.text = "0";
		WinOdds = 1;
		m_txtTime.text = string.Empty;
		if (m_goReady != null) { m_goReady.SetActive(false); }
		if (m_goResult != null) { m_goResult.SetActive(false); }
		m_goUIAll.SetActive(true);
		m_twAlphaUIAll = TweenAlpha.Begin(m_goUIAll, DEF_FADE_TIME, 1f);
	}

	public void setFireCDStart(int iSeconds, cbFunc cbStart, cbFunc cbEnd)
	{
		m_cbStart = cbStart;
		m_cbEnd = cbEnd;
		m_fReady = DEF_READY_TIME;
		m_fLeft = iSeconds;
		m_txtTime.text = iSeconds + "";
		if (m_goReady != null) { m_goReady.SetActive(true); }
	}

	/// <summary>
	/// The server's storm is over: the countdown ends now.
	/// </summary>
	public void setTimeOutForce()
	{
		// If the ready pause is still on, the start callback fires first, so the caller still gets
		// start before end.
		if (m_fReady >= 0f)
		{
			m_fReady = 0f;
			_ready();
		}
		if (m_fLeft >= 0f)
		{
			_end();
		}
	}

	public void setWin(int iWin, bool bFinal)
	{
		m_iWin = iWin;
		// The label shows the win in cents, while m_iWin keeps the credit value.
		m_txtWin.text = iG_RatioCtrl.Instance.CreditToCent(iWin) + "";
	}

	/// <summary>
	/// v3Pos is where the fish was, in the fishes' space.
	/// </summary>
	public void addItem(OK2_FireItemHnd.ITEM_TYPE type, Vector3 v3Pos, int iValue)
	{
		// Items hide themselves when they arrive, so an inactive one is free to reuse; the pool
		// grows only while all of them are in flight.
		OK2_FireItemHnd item = m_vecItem.Find(x => !x.gameObject.activeSelf);
		if (item == null)
		{
			item = NGUITools.AddChild(m_goUIAll, m_itemPrefab.gameObject).GetComponent<OK2_FireItemHnd>();
			m_vecItem.Add(item);
		}
		Transform tfFish = OK2_PoolMgr.Instance.m_tfFishCntr;
		// The fish position goes to world space through the fish container, or is used as it is
		// when there is none, and then into the panel's local space where the item flies.
		Vector3 v3From = m_goUIAll.transform.InverseTransformPoint(tfFish != null ? tfFish.TransformPoint(v3Pos) : v3Pos);
		UILabel target = type == OK2_FireItemHnd.ITEM_TYPE.Time ? m_txtTime : m_txtOdds;
		item.show(type, iValue, v3From, m_goUIAll.transform.InverseTransformPoint(target.transform.position), _onItemArrive);
	}

	private void _onItemArrive(OK2_FireItemHnd item)
	{
		if (item.Type == OK2_FireItemHnd.ITEM_TYPE.Time)
		{
			// Time that arrives after the countdown has ended, when m_fLeft is -1, is dropped.
			if (m_fLeft >= 0f)
			{
				m_fLeft += item.Value;
			}
		}
		else
		{
			// Odds add up: odds x1 plus an item of 2 gives x3.
			WinOdds = m_iOdds + item.Value;
		}
	}

	public void showFireResult(cbFunc cb)
	{
		m_cbResult = cb;
		if (m_goResult != null) { m_goResult.SetActive(true); }
		if (m_txtResult != null)
		{
			// For example, a win of 50 credits at odds x3 shows the cents of 150 credits.
			m_txtResult.text = iG_RatioCtrl.Instance.CreditToCent(m_iWin * m_iOdds) + "";
		}
		// When the object is inactive, the result ends at once instead of waiting DEF_RESULT_TIME.
		if (gameObject.activeInHierarchy)
		{
			Invoke("_onResultOK", DEF_RESULT_TIME);
		}
		else
		{
			_onResultOK();
		}
	}

	private void _onResultOK()
	{
		// The callback is read before clear because clear nulls it.
		cbFunc cb = m_cbResult;
		clear();
		if (cb != null)
		{
			cb();
		}
	}

	private void Update()
	{
		if (m_fReady >= 0f)
		{
			m_fReady -= Time.deltaTime;
			if (m_fReady < 0f)
			{
				_ready();
			}
			// Returning here keeps the storm countdown from ticking in the same frame that the
			// ready pause ends.
			return;
		}
		if (m_fLeft >= 0f)
		{
			m_fLeft -= Time.deltaTime;
			m_txtTime.text = TimeLeft + "";
			if (m_fLeft < 0f)
			{
				_end();
			}
		}
	}

	private void _ready()
	{
		m_fReady = -1f;
		if (m_goReady != null) { m_goReady.SetActive(false); }
		cbFunc cb = m_cbStart;
		m_cbStart = null;
		if (cb != null)
		{
			cb();
		}
	}

	private void _end()
	{
		m_fLeft = -1f;
		m_txtTime.text = "0";
		cbFunc cb = m_cbEnd;
		// The field is emptied before the call, so the end callback runs once even if it starts a
		// new countdown.
		m_cbEnd = null;
		if (cb != null)
		{
			cb();
		}
	}
}
