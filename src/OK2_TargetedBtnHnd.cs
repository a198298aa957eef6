using UnityEngine;

/// <summary>
/// One button of the target list: the fish it stands for (m_iBtnID), its sprites' suffix and its
/// odds text. A click hands the button to m_cbOnBtnClick.
/// </summary>
public class OK2_TargetedBtnHnd : MonoBehaviour
{
	public delegate void cbFunc(OK2_TargetedBtnHnd btnHnd);

	public UIButton m_btn;
	public UILabel m_txtOdds;

	[HideInInspector] public int m_iBtnID = -1;
	[HideInInspector] public string m_szNameSuffix = string.Empty;
	public cbFunc m_cbOnBtnClick;

	private void Awake()
	{
		if (m_btn == null)
		{
			m_btn = GetComponent<UIButton>();
		}
		if (m_txtOdds == null) { Debug.LogError("UILabel m_txtOdds is null"); }
		UIEventListener.Get(m_btn.gameObject).onClick = _onClick;
	}

	private void _onClick(GameObject button)
	{
		if (m_cbOnBtnClick != null)
		{
			m_cbOnBtnClick(this);
		}
	}
}
