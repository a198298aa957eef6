/*
 * Holds the scene's shared manager references, assigned in the Inspector, and exposes itself
 * through the static Instance. Awake logs each missing reference without stopping. Start disables
 * this behaviour and calls init, which initializes the pool manager and the sub-managers in a
 * fixed order and hides m_bk. OnDestroy calls clear, which releases the network, local server and
 * worker singletons, kills every DOTween tween and then drops the references.
 */
using System;
using DG.Tweening;
using OceanKing2;
using UnityEngine;

public class OK2_GlobalResource : MonoBehaviour
{
	/// <summary>
	/// The values are cast from DrawGizmos.eFishKind, so each kind converts to and from that enum
	/// with the same number; Normal is 0.
	/// </summary>
	public enum sFishKind { Normal = 0, Lightning = (int)DrawGizmos.eFishKind.Flash_Fish, Wind = (int)DrawGizmos.eFishKind.Wind_Fish }

	/// <summary>
	/// Tied numerically to OK2_AwardMsgCtrl.AwardMsgType in the same way.
	/// </summary>
	public enum eMSG_IDX { AALL_BIG = (int)OK2_AwardMsgCtrl.AwardMsgType.WaleKing }

	public int LocalTestScriptID = 1;

	public GameDefine.ScriptStatusID LocalTestNowBg;

	public GameDefine.ScriptStatusID LocalTestNextBg;

	public OceanKing2_MainGame MainGame;

	public OK2_ChgStgMgr ChgStgMgr;

	public OK2_UsrCtrlBtn UsrCtrlBtn;

	public OK2_FortCtrlMgr FortMgr;

	public OK2_TargetedListCtrl TagtListCtrl;

	public OK2_AllFishMgr AllFishMgr;

	public OK2_dragonHnd DragonHnd;

	public OK2_winShowCtrl WinShowCtrl;

	public Transform m_tfMaskCntr;

	public ControlManager PathMgr;

	public OK2_SoundMgr SndMgr;

	public iG_ShowInfoHnd InfoHnd;

	public OK2_AnnounceCtrl AnnouceCtrl;

	public OK2_bgCtrlMgr BgCtrlMgr;

	public OK2_kingWarning KingWarning;

	public UILabel m_txtFPS;

	public UILabel m_txtFixedFPS;

	public UILabel m_txtTime;

	public UILabel m_txtScriptName;

	public UILabel m_txtErrLog;

	public UILabel m_BtnTest1;

	public UILabel m_BtnTest2;

	public GameObject m_bk;

	public OK2_ShootTimeOut ServerShootTimeOut;

	public OK2_BlastTimeOutMgr ServerBlastTimeOut;

	private static OK2_GlobalResource m_Instance;

	public static OK2_GlobalResource Instance => m_Instance;

	private void Awake()
	{
		// The checks below only log, so a missing reference shows up later as an exception where
		// it is used, for example when init calls into it.
		m_Instance = this;
		if ((UnityEngine.Object)MainGame == (UnityEngine.Object)null)
		{
			Debug.LogError("MainGame is null");
		}
		if ((UnityEngine.Object)ChgStgMgr == (UnityEngine.Object)null)
		{
			Debug.LogError("OK2_ChgStgMgr ChgStgMgr is null");
		}
		if ((UnityEngine.Object)UsrCtrlBtn == (UnityEngine.Object)null)
		{
			Debug.LogError("OK2_UsrCtrlBtn UsrCtrlBtn is null");
		}
		if ((UnityEngine.Object)FortMgr == (UnityEngine.Object)null)
		{
			Debug.LogError("OK2_FortCtrlMgr is null");
		}
		if ((UnityEngine.Object)TagtListCtrl == (UnityEngine.Object)null)
		{
			Debug.LogError("OK2_TargetedListCtrl TagtListCtrl is null");
		}
		if ((UnityEngine.Object)AllFishMgr == (UnityEngine.Object)null)
		{
			Debug.LogError("OK2_AllFishMgr AllFishMgr is null");
		}
		if ((UnityEngine.Object)DragonHnd == (UnityEngine.Object)null)
		{
			Debug.LogError("OK2_dragonHnd DragonHnd is null");
		}
		if ((UnityEngine.Object)WinShowCtrl == (UnityEngine.Object)null)
		{
			Debug.LogError("OK2_winShowCtrl WinShowCtrl is null");
		}
		if ((UnityEngine.Object)m_tfMaskCntr == (UnityEngine.Object)null)
		{
			Debug.LogError("m_vecMaskTf Count is 0");
		}
		if ((UnityEngine.Object)PathMgr == (UnityEngine.Object)null)
		{
			Debug.LogError("ControlManager PathMgr is null");
		}
		if ((UnityEngine.Object)SndMgr == (UnityEngine.Object)null)
		{
			Debug.LogError("SndMgr is null");
		}
		if ((UnityEngine.Object)InfoHnd == (UnityEngine.Object)null)
		{
			Debug.LogError("InfoHnd is null");
		}
		if ((UnityEngine.Object)AnnouceCtrl == (UnityEngine.Object)null)
		{
			Debug.LogError("AnnouceCtrl is null");
		}
		if ((UnityEngine.Object)BgCtrlMgr == (UnityEngine.Object)null)
		{
			Debug.LogError("BgCtrlMgr is null");
		}
		if ((UnityEngine.Object)KingWarning == (UnityEngine.Object)null)
		{
			Debug.LogError("KingWarning is null");
		}
		if ((UnityEngine.Object)m_bk == (UnityEngine.Object)null)
		{
			Debug.LogError("m_bk is null");
		}
		if ((UnityEngine.Object)ServerShootTimeOut == (UnityEngine.Object)null)
		{
			Debug.LogError("ServerTimeOut is null");
		}
		if ((UnityEngine.Object)ServerBlastTimeOut == (UnityEngine.Object)null)
		{
			Debug.LogError("ServerTimeOut is null");
		}
	}

	private void Start()
	{
		// Start runs after the Awake of every object loaded with the scene, so by the time init
		// runs, the managers it calls have already been awakened.
		base.enabled = false;
		init();
	}

	private void OnDestroy()
	{
		clear();
	}

	public void init()
	{
		OK2_PoolMgr.Instance.init();
		ChgStgMgr.init();
		UsrCtrlBtn.init();
		FortMgr.init();
		TagtListCtrl.init();
		AllFishMgr.init();
		DragonHnd.init();
		WinShowCtrl.init();
		PathMgr.Clear();
		m_bk.SetActive(false);
	}

	public void clear()
	{
		// If any release call throws, the exception is logged as a warning and the calls after it
		// are skipped, but the finally block still runs.
		try
		{
			OK2_Join_Recv.Instance.clear();
			OK2_Join_Send.Instance.clear();
			OK2_LocalSever.Instance.clear();
			OK2_RecvCommandWorker.Instance.Release();
			OK2_FishPathWorker.Instance.Release();
			DOTween.KillAll();
		}
		catch (Exception ex)
		{
			Debug.LogWarning(ex.ToString());
		}
		finally
		{
			// Clearing the static makes Instance return null after destruction, and nulling the
			// fields drops this component's hold on the objects they reference.
			m_Instance = null;
			MainGame = null;
			ChgStgMgr = null;
			UsrCtrlBtn = null;
			FortMgr = null;
			TagtListCtrl = null;
			AllFishMgr = null;
			DragonHnd = null;
			WinShowCtrl = null;
			m_tfMaskCntr = null;
			PathMgr = null;
			SndMgr = null;
			InfoHnd = null;
			AnnouceCtrl = null;
			m_txtFPS = null;
			m_txtTime = null;
			m_txtScriptName = null;
			m_txtErrLog = null;
			m_BtnTest1 = null;
			m_BtnTest2 = null;
			m_bk = null;
			ServerShootTimeOut = null;
			ServerBlastTimeOut = null;
		}
	}
}
