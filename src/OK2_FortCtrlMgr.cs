using UnityEngine;
using System.Collections.Generic;
using OceanKing2;

/// <summary>
/// The four forts, by their place on screen: 0 and 1 at the bottom, 2 and 3 at the top. Players 2
/// and 3 see the sea turned round, so that their own fort is at the bottom too; getFort finds a
/// player's fort. A touch on the sea (m_scrBtn, or the mouse held down) aims the player's barrel
/// and shoots while the game lets it: not while a shot waits for its answer (ShootLock) nor while
/// a special award holds the barrel (AwardShootLock), when it only aims. Auto shoot shoots at the
/// last aim.
/// </summary>
public class OK2_FortCtrlMgr : MonoBehaviour
{
	public List<OK2_FortCtrl> m_vecFort;
	public UIButton m_scrBtn;

	[HideInInspector] public bool ShootLock;
	[HideInInspector] public bool AwardShootLock;

	private bool m_bAutoShoot;
	private int m_iMyPlayerID = -1;
	private bool m_bPress;
	private Vector3 m_v3Aim;

	public bool AutoShoot { get { return m_bAutoShoot; } set { m_bAutoShoot = value; } }

	public OK2_FortCtrl myFort { get { return m_iMyPlayerID < 0 ? null : getFort(m_iMyPlayerID); } }

	private void Awake()
	{
		if (m_vecFort == null || m_vecFort.Count == 0) { Debug.LogError("List<OK2_FortCtrl> m_vecFort is empty"); }
		if (m_scrBtn == null) { Debug.LogError("UIButton m_scrBtn is null"); }
		UIEventListener.Get(m_scrBtn.gameObject).onPress = _onScrPress;
	}

	public void init()
	{
		m_iMyPlayerID = -1;
		for (int i = 0, imax = m_vecFort.Count; i < imax; i++)
		{
			OK2_FortCtrl fort = m_vecFort[i];
			fort.FortID = i;
			fort.isMyFort = false;
			fort.init();
			fort.m_goFortCntr.SetActive(false);
		}
	}

	public int getSlot(int iPlayerID)
	{
		return (iPlayerID + (m_iMyPlayerID >= 2 ? 2 : 0)) % m_vecFort.Count;
	}

	public OK2_FortCtrl getFort(int iPlayerID)
	{
		if (iPlayerID < 0 || iPlayerID >= m_vecFort.Count)
		{
			return null;
		}
		return m_vecFort[getSlot(iPlayerID)];
	}

	/// <summary>
	/// The player's seat: its fort shows, and the controls and the target list serve it.
	/// </summary>
	public void setPlayer(int iPlayerID)
	{
		m_iMyPlayerID = iPlayerID;
		OK2_FortCtrl fort = myFort;
		for (int i = 0, imax = m_vecFort.Count; i < imax; i++)
		{
			m_vecFort[i].isMyFort = m_vecFort[i] == fort;
			m_vecFort[i].m_btnBarrel.isEnabled = m_vecFort[i] == fort;
		}
		fort.m_goFortCntr.SetActive(true);
		if (fort.m_btTagtHnd != null)
		{
			fort.m_btTagtHnd.setIsMyFort(true);
		}
		OK2_GlobalResource.Instance.TagtListCtrl.m_cbIconBtn = fort.onListTagtBtn;
		OK2_GlobalResource.Instance.UsrCtrlBtn.setPosition(fort.m_goBarrelCntr.transform.localPosition);
	}

	/// <summary>
	/// The seats taken show their forts with their credit; the others' bets show too.
	/// </summary>
	public void setPlayers(List<OK2_Join_Recv.PlayerInfo> vecPlayer)
	{
		bool[] arrSeated = new bool[m_vecFort.Count];
		for (int i = 0, imax = vecPlayer.Count; i < imax; i++)
		{
			OK2_FortCtrl fort = getFort(vecPlayer[i].m_cPlayerID);
			if (fort == null)
			{
				continue;
			}
			arrSeated[fort.FortID] = true;
			fort.PlayerMoney = vecPlayer[i].m_iCredit;
			if (!fort.isMyFort)
			{
				fort.Bet = vecPlayer[i].m_iBet;
			}
		}
		for (int i = 0; i < arrSeated.Length; i++)
		{
			if (m_vecFort[i].m_goFortCntr.activeSelf != arrSeated[i])
			{
				m_vecFort[i].m_goFortCntr.SetActive(arrSeated[i]);
			}
		}
	}

	public void openTagtList()
	{
		OK2_GlobalResource.Instance.TagtListCtrl.m_goAllCntr.SetActive(true);
	}

	public void closeTagtList()
	{
		OK2_GlobalResource.Instance.TagtListCtrl.m_goAllCntr.SetActive(false);
	}

	private void _onScrPress(GameObject button, bool isPressed)
	{
		m_bPress = isPressed;
	}

	private void Update()
	{
		OK2_FortCtrl fort = myFort;
		OK2_GlobalResource GlobalResource = OK2_GlobalResource.Instance;
		if (fort == null || GlobalResource == null || !GlobalResource.MainGame.isPlaying)
		{
			m_bPress = false;
			return;
		}
		bool bTouch = m_bPress || Input.GetMouseButton(0);
		if (bTouch)
		{
			m_v3Aim = OK2_TouchMgr.Instance.getMouseWorldPos();
			// A targeted barrel with no fish chosen asks for one.
			if (fort.GunID == (int)GameDefine.BarrelID.TARGETED && fort.m_barrelTagt.iconID == -1)
			{
				m_bPress = false;
				openTagtList();
				return;
			}
		}
		if (!bTouch && !m_bAutoShoot)
		{
			return;
		}
		if (ShootLock || AwardShootLock)
		{
			if (bTouch)
			{
				fort.setBarrelRot(m_v3Aim, true);
			}
			return;
		}
		fort.setShootPoint(m_v3Aim, bTouch);
	}
}
