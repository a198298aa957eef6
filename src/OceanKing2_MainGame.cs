using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OceanKing2;
using OK2;

/// <summary>
/// The OK2 game's entry. Online (launched from the lobby) it registers OK2_Client with
/// ClientNetwork, which joins a theme; started on its own it plays in local mode against
/// OK2_LocalSever. The server's messages come in through OK2_Join_Recv: the seat and settings,
/// then the main script, whose main group then swims; a new script changes the stage (the fish
/// fade, the foreground fades in, the background changes, the new main group starts, the
/// foreground fades out). Each frame the fish swim, the forts check their bullets against the
/// fish and the other seats' blast results are shown. It also starts the player's special
/// barrels when their awards come (the electric barrel and the drill on the shoot buttons, the
/// bomb crab's bombs, the fire storm), and leaves when the server stops answering.
/// </summary>
public class OceanKing2_MainGame : MonoBehaviour
{
	public enum Status
	{
		NONE,
		WAIT_JOIN,		// for the seat and settings
		WAIT_SCRIPT,	// for the first main script
		MAIN_GAME,
		CHANGE_STAGE,
		LEAVE,
	}

	public enum MainGameState
	{
		WAIT_USR_SHOOT,
		WAIT_SHOOT_ACK,
		WAIT_FIRE_USR_SHOOT,
		WAIT_FIRE_SHOOT_ACK,
	}

	public int m_iSpecialShootCD = 10;

	[HideInInspector] public Status m_sStu = Status.NONE;
	[HideInInspector] public MainGameState m_mgsSte = MainGameState.WAIT_USR_SHOOT;
	[HideInInspector] public bool m_bChainAward;
	[HideInInspector] public bool m_bWindAward;
	[HideInInspector] public bool m_bFireShootStart;
	[HideInInspector] public bool m_bFireShootEnd;
	[HideInInspector] public bool m_bWaitToSendBombShoot;

	private OK2_GlobalResource GlobalResource;
	private OK2_GameData GameData;
	private bool m_bAgreed;
	private bool m_bSpecialShootSent;
	private iG06_MainScriptInfo m_nextScript;
	private int m_iNextScriptTime;
	private float m_fNextScriptRecvTime;

	/// <summary>
	/// The player may shoot: the game runs and the announcement was agreed to.
	/// </summary>
	public bool isPlaying { get { return m_sStu == Status.MAIN_GAME && m_bAgreed; } }

	private void Awake()
	{
		// Before any Start: the path manager loads its tables as the mode says.
		iG_cmdSender sender = iG_cmdSender.Instance;
		sender.isLocalMode = !OK2_Client.Instance.IsOnline;
		sender.onClientCommand = OK2_Join_Recv.Instance.OnCommand;
		sender.onServerCommand = sender.isLocalMode ? OK2_LocalSever.Instance.OnCommand : (System.Action<Bralefen.Common.Command>)null;

		OK2_GameData GameData = OK2_GameData.Instance;
		GameData.m_cPlayerID = 0;
		GameData.m_iMainScriptID = 0;
		GameData.m_vecMainScript.Clear();
		GameData.m_arrFishInfo = new ControlManager.sFishStatus[] { new ControlManager.sFishStatus { SerialID = -1 } };
		GameData.m_arrFishHnd = new OK2_fishHnd[0];
		GameData.m_iWaitTagtBlastAck = -1;
		GameData.m_iSendShootReqNum = 0;
		GameData.m_cSetLastFishID = -1;
		GameData.m_sBlastResult = null;
		GameData.m_vecBlastResult.Clear();
	}

	private void Start()
	{
		GlobalResource = OK2_GlobalResource.Instance;
		GameData = OK2_GameData.Instance;
		OK2_Join_Recv.Instance.clear();
		OK2_RecvCommandWorker.Instance.Init();

		GlobalResource.UsrCtrlBtn.SetInfoBtnClickedCB(GlobalResource.InfoHnd.show);
		GlobalResource.UsrCtrlBtn.SetHomeBtnClickedCB(_onHome);
		GlobalResource.UsrCtrlBtn.m_cbShoot = _onSpecialShoot;
		GlobalResource.AllFishMgr.m_cbFadeOutOK = _onFishFadeOutOK;
		GlobalResource.AnnouceCtrl.m_onAgree = _onAgree;

		m_sStu = Status.WAIT_JOIN;
		if (iG_cmdSender.Instance.isLocalMode)
		{
			OK2_LocalSever room = OK2_LocalSever.Instance;
			room.start(OK2_LocalSever.LoadScripts(_text("MainGroupTable"), _text("ServerGroupTable"), _text("LineTable")));
			int iCredit = OK2_LocalSever.DEF_LOCAL_CREDIT;
			room.Join(0, iAdd => { if (iCredit + iAdd < 0) { return false; } iCredit += iAdd; return true; }, () => iCredit, iG_cmdSender.Instance.SendToClientCommand);
		}
		else
		{
			OK2_Client.Instance.Regist();
		}
	}

	private static string _text(string szTable)
	{
		return ((TextAsset)Resources.Load("StreamingAssets/" + szTable)).text;
	}

	private void OnDestroy()
	{
		iG_cmdSender sender = iG_cmdSender.Instance;
		if (sender.onClientCommand == (System.Action<Bralefen.Common.Command>)OK2_Join_Recv.Instance.OnCommand)
		{
			sender.onClientCommand = null;
			sender.onServerCommand = null;
		}
		if (m_sStu != Status.LEAVE)
		{
			OK2_Client.Instance.Leave();
		}
	}

	private void Update()
	{
		OK2_Join_Recv.Instance.Update(this);
		if (iG_cmdSender.Instance.isLocalMode)
		{
			OK2_LocalSever.Instance.Tick(Time.deltaTime);
		}
		if (m_sStu != Status.MAIN_GAME && m_sStu != Status.CHANGE_STAGE)
		{
			return;
		}
		GlobalResource.AllFishMgr.fishSwim();
		List<OK2_FortCtrl> vecFort = GlobalResource.FortMgr.m_vecFort;
		for (int i = 0, imax = vecFort.Count; i < imax; i++)
		{
			vecFort[i].chkCollision();
		}
		GlobalResource.AllFishMgr.updBlastInfo();
		_chkAward();
	}

	//==============================================
	// the server's messages
	//==============================================
	public void RecvJoin()
	{
		if (m_sStu != Status.WAIT_JOIN)
		{
			return;
		}
		OK2_FortCtrlMgr fortMgr = GlobalResource.FortMgr;
		fortMgr.setPlayer(GameData.m_cPlayerID);
		List<int> vecBet = GameData.m_sThemeSetting.m_vecCreditBetRange;
		if (vecBet.Count > 0)
		{
			fortMgr.myFort.Bet = vecBet[0];
		}
		GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.DISABLE);
		m_sStu = Status.WAIT_SCRIPT;
	}

	public void RecvPlayers(List<OK2_Join_Recv.PlayerInfo> vecPlayer)
	{
		if (m_sStu != Status.WAIT_JOIN)
		{
			GlobalResource.FortMgr.setPlayers(vecPlayer);
		}
	}

	/// <summary>
	/// The first script starts the game; another script changes the stage; the same script only
	/// brings the fish's clock in step with the server's.
	/// </summary>
	public void RecvScript(iG06_MainScriptInfo script, int iTimeMs)
	{
		switch (m_sStu)
		{
			case Status.WAIT_SCRIPT:
				_startScript(script, iTimeMs);
				m_sStu = Status.MAIN_GAME;
				GlobalResource.AnnouceCtrl.show(true);
				break;
			case Status.MAIN_GAME:
				iG06_MainScriptInfo now = GameData.m_vecMainScript.Count > 0 ? GameData.m_vecMainScript[0] : null;
				if (now != null && now.m_iMainScriptID == script.m_iMainScriptID && now.m_cNowScriptState == script.m_cNowScriptState)
				{
					GlobalResource.AllFishMgr.ScriptTime = iTimeMs;
					break;
				}
				_setNextScript(script, iTimeMs);
				_chgStage();
				break;
			case Status.CHANGE_STAGE:
				_setNextScript(script, iTimeMs);
				break;
		}
	}

	/// <summary>
	/// A shot: the player's own answer (isAck) or another seat's shot.
	/// </summary>
	public void RecvShoot(OK2_Join_Recv.ShootInfo info, bool isAck)
	{
		OK2_FortCtrl fort = GlobalResource.FortMgr.getFort(info.m_cPlayerID);
		if (isAck)
		{
			GameData.m_iSendShootReqNum = Mathf.Max(0, GameData.m_iSendShootReqNum - 1);
			GlobalResource.ServerShootTimeOut.StopCD();
			GlobalResource.FortMgr.ShootLock = false;
			if (info.m_cBulletType == (sbyte)GameDefine.BulletTypeID.FIRE)
			{
				m_mgsSte = MainGameState.WAIT_FIRE_USR_SHOOT;
			}
			else if (info.m_cBulletType <= (sbyte)GameDefine.BulletTypeID.TARGETED)
			{
				m_mgsSte = MainGameState.WAIT_USR_SHOOT;
			}
		}
		if (fort == null)
		{
			return;
		}
		fort.PlayerMoney = info.m_iCredit;
		if (!fort.isMyFort)
		{
			fort.Bet = info.m_iBet;
		}
		if (info.m_iResult != 0)
		{
			// Refused: a targeted shot may be tried again, a special one by its button.
			if (info.m_cBulletType == (sbyte)GameDefine.BulletTypeID.TARGETED)
			{
				GameData.m_iWaitTagtBlastAck = -1;
			}
			if (m_bSpecialShootSent)
			{
				m_bSpecialShootSent = false;
				GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.SPECIAL_SHOOT);
			}
			return;
		}
		switch ((GameDefine.BulletTypeID)info.m_cBulletType)
		{
			case GameDefine.BulletTypeID.ELEC:
				m_bSpecialShootSent = false;
				fort.onShootElec(info.m_iBulletID);
				break;
			case GameDefine.BulletTypeID.DRILL:
			case GameDefine.BulletTypeID.DRILL_GOING_EXPLO:
			case GameDefine.BulletTypeID.DRILL_EXPLO:
				// The first shot starts the drill; the walls it hits only bring the bullet IDs
				// that its hits are sent with (another seat's drill bounces by itself).
				if (fort.m_bulletDrill == null && info.m_cBulletType == (sbyte)GameDefine.BulletTypeID.DRILL)
				{
					m_bSpecialShootSent = false;
					fort.GunID = (int)GameDefine.BarrelID.DRILL;
					Vector3 v3St = fort.getShootStartPos();
					fort.onShootDrill(info.m_cCanHitTimes, v3St);
					fort.m_bulletDrill.setShootContinue((int)v3St.x, (int)v3St.y, info.m_iDx, info.m_iDy, info.m_cBulletType, true);
				}
				if (fort.m_bulletDrill != null && fort.isMyFort)
				{
					fort.m_bulletDrill.vecBulletID.Add(info.m_iBulletID);
				}
				break;
			case GameDefine.BulletTypeID.BOMB:
				if (fort.m_fishBomb != null)
				{
					fort.m_fishBomb.shootBomb(info.m_iDx, info.m_iDy, info.m_iBulletID, info.m_cCanHitTimes, fort.chkBombCollsion);
				}
				break;
			default:
				fort.setShootPoint(info.m_iDx, info.m_iDy, info.m_iBulletID, info.m_cBulletType, info.m_iTagtSID);
				break;
		}
	}

	/// <summary>
	/// A blast result: the player's own (isAck) at once, another seat's through the fish
	/// manager's queue. The fort's credit is the server's.
	/// </summary>
	public void RecvBlast(iG06_BlastResultInfo res, int iCredit, bool isAck)
	{
		OK2_FortCtrl fort = GlobalResource.FortMgr.getFort(res.m_cPlayerID);
		if (isAck)
		{
			GlobalResource.ServerBlastTimeOut.StopCdToPool(res.m_iBulletID);
			GameData.m_sBlastResult = res;
			GlobalResource.AllFishMgr.RecvBlastAck();
		}
		else
		{
			GameData.m_vecBlastResult.Add(res);
		}
		if (fort != null)
		{
			fort.PlayerMoney = iCredit;
		}
	}

	//==============================================
	// stages
	//==============================================
	private void _setNextScript(iG06_MainScriptInfo script, int iTimeMs)
	{
		m_nextScript = script;
		m_iNextScriptTime = iTimeMs;
		m_fNextScriptRecvTime = Time.time;
	}

	private void _startScript(iG06_MainScriptInfo script, int iTimeMs)
	{
		GameData.m_vecMainScript.Clear();
		GameData.m_vecMainScript.Add(script);
		GameData.m_iMainScriptID = script.m_iMainScriptID;
		int iState = script.m_cNowScriptState;
		GlobalResource.BgCtrlMgr.chgBG(iState);
		GlobalResource.PathMgr.SetMainGroup(script.m_iMainScriptID);
		GlobalResource.AllFishMgr.ScriptTime = iTimeMs;
		GlobalResource.TagtListCtrl.updTagtList((GameDefine.ScriptStatusID)iState);
		List<OK2_FortCtrl> vecFort = GlobalResource.FortMgr.m_vecFort;
		for (int i = 0, imax = vecFort.Count; i < imax; i++)
		{
			vecFort[i].chkUpdTagtKingIcon(script.m_cNowScriptState);
		}
		GlobalResource.SndMgr.PlayBGM(iState);
	}

	private void _chgStage()
	{
		m_sStu = Status.CHANGE_STAGE;
		GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.CHANGE_STAGE);
		GlobalResource.KingWarning.show(m_nextScript.m_cNowScriptState);
		GlobalResource.ChgStgMgr.fadeInFG();
		GlobalResource.AllFishMgr.fishFadeOut();
	}

	/// <summary>
	/// The old fish are gone: the next main group starts behind the foreground, which fades out.
	/// </summary>
	private void _onFishFadeOutOK()
	{
		OK2_AllFishMgr allFishMgr = GlobalResource.AllFishMgr;
		allFishMgr.clear();
		List<OK2_fishHnd> vecFish = new List<OK2_fishHnd>(allFishMgr.m_vecInSceneFish);
		for (int i = 0; i < vecFish.Count; i++)
		{
			if (vecFish[i] != null)
			{
				vecFish[i].clear(0f);
			}
		}
		allFishMgr.m_vecInSceneFish.Clear();
		GameData.m_arrFishHnd = new OK2_fishHnd[0];
		GlobalResource.ChgStgMgr.chgBG(m_nextScript.m_cNowScriptState);
		_startScript(m_nextScript, m_iNextScriptTime + (int)((Time.time - m_fNextScriptRecvTime) * 1000));
		GlobalResource.ChgStgMgr.fadeOutFg(_onFgFadeOutOK);
	}

	private void _onFgFadeOutOK()
	{
		if (m_sStu != Status.CHANGE_STAGE)
		{
			return;
		}
		m_sStu = Status.MAIN_GAME;
		if (m_bAgreed)
		{
			GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.MAIN_GAME_NORMAL);
		}
	}

	private void _onAgree()
	{
		m_bAgreed = true;
		if (m_sStu == Status.MAIN_GAME)
		{
			GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.MAIN_GAME_NORMAL);
		}
	}

	//==============================================
	// special awards
	//==============================================
	/// <summary>
	/// The player's awards that the fort leaves to the game: the electric barrel and the drill take
	/// the barrel (their bet came with the result), the bomb crab asks for its next bomb, and the
	/// end of a fire storm gives the controls back.
	/// </summary>
	private void _chkAward()
	{
		OK2_FortCtrl fort = GlobalResource.FortMgr.myFort;
		if (fort == null)
		{
			return;
		}
		if (m_bWaitToSendBombShoot && fort.m_fishBomb != null)
		{
			m_bWaitToSendBombShoot = false;
			Vector3 v3To = fort.m_fishBomb.ShootToPos;
			OK2_Join_Send.Instance.Send_Shoot_Req(0, (int)v3To.x, (int)v3To.y, -1, (sbyte)GameDefine.BulletTypeID.BOMB,
				0, 0, (sbyte)fort.m_fishBomb.BombTimes, false);
		}
		if (!fort.m_bLockGun && (fort.m_iElecBet > 0 || fort.m_iDrillBet > 0))
		{
			GlobalResource.FortMgr.AwardShootLock = true;
			fort.GunID = (int)(fort.m_iElecBet > 0 ? GameDefine.BarrelID.ELEC : GameDefine.BarrelID.DRILL);
			GlobalResource.UsrCtrlBtn.m_ShootCDTimer.startCD(m_iSpecialShootCD, _onSpecialShoot);
		}
		if (fort.m_iFireBet > 0 && !m_bFireShootStart)
		{
			GlobalResource.FortMgr.AwardShootLock = true;
		}
		if (m_bFireShootStart && fort.m_iFireBet == 0 && m_mgsSte == MainGameState.WAIT_USR_SHOOT)
		{
			m_bFireShootStart = false;
			m_bFireShootEnd = false;
			GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.MAIN_GAME_NORMAL);
		}
	}

	/// <summary>
	/// The shoot buttons (or their countdown) fire the electric barrel or the drill once, where the
	/// barrel aims.
	/// </summary>
	private void _onSpecialShoot()
	{
		OK2_FortCtrl fort = GlobalResource.FortMgr.myFort;
		if (fort == null || m_bSpecialShootSent || !isPlaying && m_sStu != Status.CHANGE_STAGE)
		{
			return;
		}
		int iGun = fort.GunID;
		if (iGun != (int)GameDefine.BarrelID.ELEC && (iGun != (int)GameDefine.BarrelID.DRILL || fort.m_bulletDrill != null))
		{
			return;
		}
		m_bSpecialShootSent = true;
		GlobalResource.UsrCtrlBtn.m_ShootCDTimer.stopCD();
		GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.SPECIAL_SHOOT_DISABLE);
		OK2_Join_Send.Instance.Send_Shoot_Req(0, fort.BulletDx, fort.BulletDy, -1, (sbyte)iGun,
			(int)fort.BulletSt.x, (int)fort.BulletSt.y, 0, false);
	}

	/// <summary>
	/// The fire storm's countdown is over: its shots begin.
	/// </summary>
	public void OnFireShootStart()
	{
		OK2_FortCtrl fort = GlobalResource.FortMgr.myFort;
		m_bFireShootStart = true;
		m_bFireShootEnd = false;
		fort.GunID = (int)GameDefine.BarrelID.FIRE;
		m_mgsSte = MainGameState.WAIT_FIRE_USR_SHOOT;
		GlobalResource.FortMgr.AwardShootLock = false;
		GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.FIRE_LOCK);
	}

	public void OnFireShootEnd()
	{
		m_bFireShootEnd = true;
	}

	//==============================================
	// leaving
	//==============================================
	/// <summary>
	/// After fDelay seconds the error errCode (and szMsg) shows; confirmed, the game leaves when
	/// bLeave, else the player may shoot again.
	/// </summary>
	public void OnServerTimeout(float fDelay, uint errCode, string szMsg, bool bLeave)
	{
		if (m_sStu == Status.LEAVE)
		{
			return;
		}
		if (bLeave)
		{
			m_sStu = Status.LEAVE;
			GlobalResource.ServerShootTimeOut.StopCD();
			GlobalResource.ServerBlastTimeOut.clear();
		}
		StartCoroutine(_showErr(fDelay, errCode, szMsg, bLeave));
	}

	private IEnumerator _showErr(float fDelay, uint errCode, string szMsg, bool bLeave)
	{
		if (fDelay > 0f)
		{
			yield return new WaitForSeconds(fDelay);
		}
		string szText = lannelio.GameErrorCode.instance.GetMsg(errCode) + szMsg + "\n(" + errCode + ")";
		TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm,
			szText, bLeave ? (TopViewModel.TopMenuEventDelegate)_leaveGame : _resetShoot);
	}

	private void _resetShoot()
	{
		m_mgsSte = MainGameState.WAIT_USR_SHOOT;
		GlobalResource.FortMgr.ShootLock = false;
		GameData.m_iWaitTagtBlastAck = -1;
	}

	private void _leaveGame()
	{
		OK2_Client.Instance.Leave();
		if (iG_cmdSender.Instance.isLocalMode)
		{
			Application.Quit();
		}
		else
		{
			ClientNetwork.Instance.OnReturnSelectGame();
		}
	}

	/// <summary>
	/// Home: the theme is left (the controls then go back to the lobby's game choice); a game
	/// started on its own has no lobby, so it quits.
	/// </summary>
	private void _onHome()
	{
		m_sStu = Status.LEAVE;
		OK2_Client.Instance.Leave();
		if (iG_cmdSender.Instance.isLocalMode)
		{
			Application.Quit();
		}
	}
}
