using UnityEngine;

/// <summary>
/// The warning that a king comes with the next stage: the king's picture and text blink for
/// DEF_SHOW_TIME seconds, then the warning hides itself.
/// </summary>
public class OK2_kingWarning : MonoBehaviour
{
	public GameObject m_goWarning;
	public UISprite m_sptKing;
	public TweenAlpha m_twBlink;

	private readonly string DEF_KING_NAME_PREFIX = "warning_king_";
	private readonly float DEF_SHOW_TIME = 4f;

	private void Awake()
	{
		if (m_goWarning == null) { Debug.LogError("m_goWarning is null"); }
		m_goWarning.SetActive(false);
	}

	/// <summary>
	/// iKingState is the script state of the stage (1 to 4); the normal state shows nothing.
	/// </summary>
	public void show(int iKingState)
	{
		if (iKingState <= (int)OceanKing2.GameDefine.ScriptStatusID.Normal)
		{
			return;
		}
		if (m_sptKing != null)
		{
			m_sptKing.spriteName = DEF_KING_NAME_PREFIX + iKingState;
		}
		m_goWarning.SetActive(true);
		if (m_twBlink != null)
		{
			m_twBlink.style = UITweener.Style.PingPong;
			m_twBlink.ResetToBeginning();
			m_twBlink.enabled = true;
		}
		OK2_SoundMgr sndMgr = OK2_GlobalResource.Instance.SndMgr;
		sndMgr.Play(sndMgr.SE_KING_WARNING);
		CancelInvoke("hide");
		Invoke("hide", DEF_SHOW_TIME);
	}

	public void hide()
	{
		CancelInvoke("hide");
		if (m_twBlink != null)
		{
			m_twBlink.enabled = false;
		}
		m_goWarning.SetActive(false);
	}
}
