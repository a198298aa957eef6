using UnityEngine;

/// <summary>
/// The win of a special award under its banner: the award's title, the fish it took (for the
/// wind) and the win rolling up from 0, until fadeOut hides it.
/// </summary>
public class OK2_AwardWinHnd : MonoBehaviour
{
	public GameObject m_goWin;
	public UILabel m_txtWin;
	public UISprite m_sptTitle;
	public UISprite m_sptFish;

	private IG_NumberAnimation m_numAni;
	private TweenAlpha m_twAlpha;

	private readonly string DEF_TITLE_NAME_PREFIX = "award_win_";
	private readonly string DEF_FISH_NAME_PREFIX = "FishBtn_nor_";
	private readonly float DEF_ROLLING_TIME = 1.5f;
	private readonly float DEF_FADE_TIME = 0.5f;

	public int Win { get; private set; }

	private void Awake()
	{
		if (m_goWin == null) { Debug.LogError("m_goWin is null"); }
		if (m_txtWin == null) { Debug.LogError("UILabel m_txtWin is null"); }
		m_numAni = m_txtWin.GetComponent<IG_NumberAnimation>();
		if (m_numAni == null)
		{
			m_numAni = m_txtWin.gameObject.AddComponent<IG_NumberAnimation>();
		}
		m_numAni.m_bInteger = true;
		m_numAni.SetRollingTime(DEF_ROLLING_TIME);
		m_twAlpha = m_goWin.GetComponent<TweenAlpha>();
		if (m_twAlpha == null)
		{
			m_twAlpha = m_goWin.AddComponent<TweenAlpha>();
		}
		m_twAlpha.enabled = false;
	}

	public void init()
	{
		clear();
	}

	public void clear()
	{
		m_twAlpha.enabled = false;
		m_goWin.SetActive(false);
		Win = 0;
	}

	/// <summary>
	/// fishType is the fish ID the award took, -3 for none.
	/// </summary>
	public void showAwardWin(OK2_AwardMsgCtrl.AwardMsgType type, int win, int fishType)
	{
		Win = win;
		m_twAlpha.enabled = false;
		m_twAlpha.value = 1f;
		m_goWin.SetActive(true);
		if (m_sptTitle != null)
		{
			m_sptTitle.spriteName = DEF_TITLE_NAME_PREFIX + (int)type;
		}
		if (m_sptFish != null)
		{
			m_sptFish.gameObject.SetActive(fishType >= 0);
			m_sptFish.spriteName = DEF_FISH_NAME_PREFIX + fishType;
		}
		m_numAni.SetTargetNumberNow(0);
		m_numAni.SetTargetNumber(win);
	}

	public void fadeOut()
	{
		if (!m_goWin.activeSelf)
		{
			return;
		}
		m_numAni.SetTargetNumberNow(Win);
		m_twAlpha = TweenAlpha.Begin(m_goWin, DEF_FADE_TIME, 0f);
		m_twAlpha.SetOnFinished(clear);
	}
}
