using UnityEngine;

/// <summary>
/// The targeted barrel: its icon shows the kind of fish it locks (iconID, a fish ID, or the
/// target list's lightning or wind), grey while no such fish is on screen. Tapping the icon of the
/// player's own barrel opens the target list.
/// </summary>
public class OK2_Barrel_Targeted : OK2_Barrel_Nor
{
	public UISprite m_sptIcon;
	public UIButton m_btnIcon;

	private int m_iIconID = -1;
	private bool m_bIconEnable = true;

	private readonly string DEF_ICON_NAME_NOR = "FishBtn_nor_";
	private readonly string DEF_ICON_NAME_DISABLE = "FishBtn_disable_";

	public int iconID
	{
		get { return m_iIconID; }
		set { m_iIconID = value; _updIcon(); }
	}

	public bool iconEnable
	{
		get { return m_bIconEnable; }
		set
		{
			if (m_bIconEnable != value)
			{
				m_bIconEnable = value;
				_updIcon();
			}
		}
	}

	private void Awake()
	{
		if (m_btnIcon != null)
		{
			UIEventListener.Get(m_btnIcon.gameObject).onClick = _onIconClick;
		}
		_updIcon();
	}

	private void _updIcon()
	{
		if (m_sptIcon != null)
		{
			m_sptIcon.gameObject.SetActive(m_iIconID != -1);
			m_sptIcon.spriteName = (m_bIconEnable ? DEF_ICON_NAME_NOR : DEF_ICON_NAME_DISABLE) + m_iIconID;
		}
	}

	private void _onIconClick(GameObject button)
	{
		OK2_FortCtrlMgr fortMgr = OK2_GlobalResource.Instance.FortMgr;
		if (fortMgr.myFort != null && fortMgr.myFort.m_barrelTagt == this)
		{
			fortMgr.openTagtList();
		}
	}
}
