using UnityEngine;

/// <summary>
/// One chest of the jackpot game. A click is passed to m_cbOnBtnPressed only while the chest may
/// be clicked; an opened chest shows its score on m_txtScore and stays open until init.
/// </summary>
public class S4R_UISymbolHnd : MonoBehaviour
{
	public enum Status
	{
		CAN_CLICK = 0,
		LOCK_Btn,
		OPENED,
	}

	public delegate void cbFuncBtn(S4R_UISymbolHnd symbolHnd);

	public UISprite m_sptSymbol = null;
	public UILabel m_txtScore = null;     //有IG_NumberAnimation
	public string m_szClosePrefix = "JpChest_0";
	public string m_szOpenPrefix = "JpChestOpen_0";
	public float m_fUnpickedAlpha = 0.5f;

	[HideInInspector] public int m_index;
	[HideInInspector] public Transform m_tf;
	public cbFuncBtn m_cbOnBtnPressed = null;

	private Status m_Status = Status.LOCK_Btn;
	private int m_iLevel = 0;
	private IG_NumberAnimation m_numAni = null;

	void Awake()
	{
		if (m_sptSymbol == null)
		{
			Debug.LogError("m_sptSymbol is null");
		}
		if (m_txtScore == null)
		{
			Debug.LogError("m_txtScore is null");
		}
		m_tf = transform;
		m_numAni = m_txtScore.GetComponent<IG_NumberAnimation>();
	}

	public Status status
	{
		get { return m_Status; }
	}

	/// <summary>
	/// A closed, locked chest of the level, its score hidden.
	/// </summary>
	public void init(int iLevel)
	{
		m_iLevel = iLevel;
		m_Status = Status.LOCK_Btn;
		m_sptSymbol.spriteName = m_szClosePrefix + iLevel;
		m_txtScore.alpha = 1;
		m_txtScore.gameObject.SetActive(false);
	}

	/// <summary>
	/// An opened chest keeps its status.
	/// </summary>
	public void setStatus(Status status)
	{
		if (m_Status == Status.OPENED)
		{
			return;
		}
		m_Status = status;
	}

	void OnClick()
	{
		if (m_Status == Status.CAN_CLICK && m_cbOnBtnPressed != null)
		{
			m_cbOnBtnPressed(this);
		}
	}

	/// <summary>
	/// Opens the picked chest and rolls its score up from 0; cb comes when the roll ends.
	/// </summary>
	public void showClickOpen(int iScore, S4RCbFunc cb)
	{
		m_Status = Status.OPENED;
		m_sptSymbol.spriteName = m_szOpenPrefix + m_iLevel;
		m_txtScore.gameObject.SetActive(true);
		m_numAni.SetTargetNumberNow(0);
		m_numAni.SetFinishRollingCB((cb != null) ? new FinishRollingCB(cb) : null);
		m_numAni.SetTargetNumber(iG_RatioCtrl.Instance.CreditToCent(iScore));
	}

	/// <summary>
	/// Shows what an unpicked chest held, dimmed.
	/// </summary>
	public void showUnpicked(int iScore)
	{
		m_sptSymbol.spriteName = m_szOpenPrefix + m_iLevel;
		m_txtScore.gameObject.SetActive(true);
		m_txtScore.alpha = m_fUnpickedAlpha;
		m_numAni.SetTargetNumberNow(iG_RatioCtrl.Instance.CreditToCent(iScore));
	}
}
