/*
 * Runs one player's cannon seat in a fish shooting game: it switches barrels, aims, asks the
 * server to shoot, spawns the bullet once a shot is confirmed, and tests bullets against fish
 * rectangles to build hit (blast) requests for the server. Only the local fort (isMyFort) sends
 * shoot and blast packets; other forts replay shots that arrive through the integer overload of
 * setShootPoint. Each special weapon (drill, electric, fire, targeted) and each award (bomb, wind,
 * chain lightning) has a start step, a report step and a finish step. The finish step shows the
 * win through AwardMsgCtrl, pops the oldest ID for that type from m_arrMsgInx, and returns to the
 * barrel saved in m_iBefBarrelInx. Unity calls Awake before Start, so the lists and helper
 * transform exist before Start sets GunID and looks up the shared singletons.
 */
using UnityEngine;
using System.Collections.Generic;

using OceanKing2;
using lannelio;
using OK2;
using static OceanKing2.GameDefine;

public class OK2_FortCtrl : MonoBehaviour {
	#region ===[[[[[ inner enum variable ]]]]]===
	/// <summary>
	/// for DEF_BULLET_REQ_MAX
	/// in order to reserve award msg, to separation
	/// </summary>
	public class AwardIDList {
		public List<int> vecID;
		
		public AwardIDList() {
			vecID = new List<int>();
		}
		public void Add(int ID) { vecID.Add(ID); }
		public bool Contains(int ID) { return vecID.Contains(ID); }
		/// <summary>
		/// Returns the oldest queued award message ID, or -1 when the queue is empty. Finishers
		/// call this and then Remove, which drops the same front entry and does nothing on an empty
		/// queue.
		/// </summary>
		public int GetID() {
			if(vecID.Count>=1) return vecID[0];
			return -1;
		}
		public void Remove() {
			if(vecID.Count>=1) vecID.RemoveAt(0);
		}

		public int Count { get { return vecID.Count; }}
	}

	/// <summary>
	/// One collision request. The bullet type is cast to sbyte when sent, and _sendBlastReq trims
	/// the hit list in m_sBlastInfo to at most 20 entries before sending.
	/// </summary>
	public class BlastReqInfo {
		public int m_iBulletID;
		public BulletTypeID m_cBulletType;
		public iG06_BlastInfo m_sBlastInfo = new iG06_BlastInfo();
	}

	/// <summary>
	/// Stored per wind fish serial ID in m_dicWindBlastFish by saveWindBlastFish and read back by
	/// sendWindTypeFish, which copies WindTypeID into m_iWindFishType for the wind win message.
	/// </summary>
	public struct WindBlastInfo {
		public int WindTypeID;
		public OK2_FortCtrl.BlastReqInfo BlastInfo;
	}
	#endregion
	#region ===[[[[[ inner Prefab variable ]]]]]===
	public GameObject	m_goFortCntr;		// parent obj of this fort
	public GameObject	m_goBarrelCntr;		// barrel center (barrel's rotate obj)
	public UILabel		m_txtUsrName;		// 目前沒用到
	public UILabel		m_txtMoney;			// 玩家餘額顯示
	public UILabel		m_txtBet;			// 玩家賭注顯示
	public Vector3		m_v3GetFishPos;		// 拿魚位置設定(從target去座標計算位移)
	public UIButton		m_btnBarrel;		// 尋找下一把槍的捷徑按鈕
	
	public OK2_Barrel_Nor[]			m_arrBarrel;		// 所有砲台
	public OK2_ChainLightningHnd	m_ChainLightning;	// 連鎖閃電UI控制的handle
	public OK2_FireUICtrl			m_FireUICtrl;		// 火焰UI
	public OK2_AwardMsgCtrl			AwardMsgCtrl;		// 特殊廣播控制
	#endregion
	#region ===[[[[[ inner private variable ]]]]]===
	// resource
	private OK2_GlobalResource	GlobalResource;
	private OK2_GameData		GameData;
	private OK2_SoundMgr		SndMgr;
	// transform variable
	private TweenScale		m_twScale;
	/// <summary>
	/// Hidden helper transform used to convert positions between spaces: parent it to a source
	/// transform, set its local position, reparent it to the barrel's parent (world position is
	/// kept), then read localPosition.
	/// </summary>
	private Transform		m_tfFishPos;		// get fish point of self
	private Vector3			m_v3ToThumb;
	private Vector3			m_v3To, m_v3St,						// 準星位置計算
							m_v3R, m_v3TagtSt, m_v3TagtBefFishPos,	// 槍垂直度
							m_v3BarrelR;							// 切換砲台記數
	// logic variable
	private int				m_iBarrelIndex;			// targeted index num
	/// <summary>
	/// Tick count of the last accepted shot, read and updated by _chkInterval.
	/// </summary>
	private long			m_lBefTime;
	/// <summary>
	/// Bullet ID from the last confirmed shot, given to the bullet or targeted shot created in
	/// _Shoot.
	/// </summary>
	private int				m_iNewBulletID,			// 碰撞初始化用ID
							m_iTagtFishMSID;	
	private OK2_fishHnd		m_fishTagt;				// 鎖定目標魚
	private bool			m_bWaitSpBlastAck;		// 標示碰撞特效送出時，如果有特殊砲命中，等特殊魚爆掉再送
	private bool			m_bChkFireShowResult;
	public	List<int>		m_vecWaitSpBlastBulletID;// 特殊魚碰撞砲彈
	// collision child class variable
	private List<OK2_BulletHnd>			m_vecDieBullet;
	private List<ControlManager.sFishStatus>	
										m_vecHitFish, m_vecTmpFishInfo;
	private List<int>					m_vecDrillHitSID;	// 鑽頭的特殊，一邊雷射一邊repeat送碰撞
	private List<BlastReqInfo>			m_vecBlastReqInfo;	// 紀錄送碰撞包的資訊
	private int							m_iTagtSID=-1;		// 鎖定SID
	private Transform					m_tfBulletTagt;		// 鎖定子彈
	private int		m_iBefBarrelInx=-1;		// 記錄結算前的砲台ID
	private string	m_szChgGunErr=string.Empty;
	/// <summary>
	/// Drill hits reported through _onHitToShootReq that still need a blast packet;
	/// _chkSendDrillBlast drains one per frame.
	/// </summary>
	private int		m_iSendDrillBlast;
	// special gun & award
	public	Dictionary<int, OK2_FortCtrl.WindBlastInfo>	m_dicWindBlastFish;
	[HideInInspector] public int						m_iWindFishType;
	[HideInInspector] public List<OK2_fishHnd>			m_vecWindFish;
	/// <summary>
	/// One FIFO queue per AwardMsgType, indexed by the enum value cast to int.
	/// </summary>
	[HideInInspector] public AwardIDList[]				m_arrMsgInx;
	[HideInInspector] public Transform					m_tfBarrelCntr;
	/// <summary>
	/// Live normal bullets of this fort; chkCollision tests only these, and _sendShootReq refuses
	/// to shoot once it holds DEF_BULLET_MAX entries.
	/// </summary>
	[HideInInspector] public List<OK2_BulletHnd>		m_vecMyBullet;
	[HideInInspector] public List<OK2_Bullet_Fire>		m_vecFireBullet;
	/// <summary>
	/// IDs of confirmed bullets that are not yet resolved; the integer setShootPoint rejects an ID
	/// already present, and chkRemoveBulletID takes IDs out.
	/// </summary>
	[HideInInspector] public List<int>					m_vecBulletID;
	/// <summary>
	/// Fire barrel bullet IDs that still owe a blast request; chkCollision removes an ID when its
	/// hit is reported during the fire display, and setFireFinish sends one FIRE request for each
	/// ID left.
	/// </summary>
	[HideInInspector] public List<int>					m_vecFireBulletID;
	[HideInInspector] public OK2_Bullet_Drill			m_bulletDrill;
	[HideInInspector] public OK2_Barrel_Targeted		m_barrelTagt;
	[HideInInspector] public OK2_Bullet_Targeted		m_btTagtHnd;
	[HideInInspector] public OK2_fishBombHnd			m_fishBomb;
	/// <summary>
	/// Win amount passed to every showWin call; clear resets it to 0.
	/// </summary>
	[HideInInspector] public int						m_iWinCredit;
	/// <summary>
	/// A positive electric, drill or fire bet blocks normal shooting in _sendShootReq; _chgBarrel
	/// uses the electric and drill bets for their award messages and then zeroes them.
	/// </summary>
	[HideInInspector] public int						m_iElecBet;
	[HideInInspector] public int						m_iDrillBet;
	[HideInInspector] public int						m_iFireBet;
	/// <summary>
	/// Set when GunID moves to a special barrel (index 3 or more); while it is set, the GunID
	/// setter refuses to leave that barrel.
	/// </summary>
	[HideInInspector] public bool						m_bLockGun;
	// message check
	private bool	m_bMsgBoxShowing;
	/// <summary>
	/// Counts consecutive shots from another fort that arrive while that fort still looks busy with
	/// a special state; above DEF_BULLET_REQ_MAX (50) the special state is forced to finish.
	/// </summary>
	private int		m_iSpToNorCount;
	// define
	private readonly int		DEF_CAN_SHOOT_WITHOUT_ACK_NUM = 20;
	private readonly int		DEF_BULLET_MAX = 20;
	/// <summary>
	/// Cap on entries in m_vecBulletID before _sendShootReq refuses to shoot.
	/// </summary>
	private readonly int		DEF_BULLET_REQ_MAX = 50;
	/// <summary>
	/// Other forts stop spawning bullets once this many of theirs are on screen.
	/// </summary>
	private readonly int		DEF_BULLET_SHOW_MAX = 20;
	/// <summary>
	/// Muzzle offset in the barrel's local space; it rotates with the barrel when converted through
	/// m_tfFishPos.
	/// </summary>
	private readonly Vector3	DEF_BULLET_START_Y = new Vector3(0f, 120f, 0f);
	/// <summary>
	/// Y of the targeted shot start; Awake gives it the sign of the barrel's own y.
	/// </summary>
	private readonly float		DEF_TARGETED_START_Y = 125f;
	/// <summary>
	/// Barrel indices below this value are normal barrels cycled by the button; indices at or above
	/// it are special barrels that set m_bLockGun.
	/// </summary>
	private readonly int		DEF_BARREL_CAN_CHANGE_NUM = 3;
	/// <summary>
	/// Seconds for the barrel scale tween in _chgBarrel.
	/// </summary>
	private readonly float		DEF_BARREL_CHANGE_TIME = 0.5f;

	#endregion
	#region ===[[[[[ init and get prop ]]]]]===
	// 固有ID，與在畫面上的位置有關，用來找barrelHandle的info
	// server提供的，用來制定服務器的其他相關玩家的數字(例如怎樣算是自己的子彈)
	private int m_iFortID;
	/// <summary>
	/// FortID below 2 marks the forts whose aim y is clamped to the start y in both setShootPoint
	/// and setBarrelRot.
	/// </summary>
	public	int FortID {	get { return m_iFortID;	}
							set { m_iFortID = value; }}
	// 控制是不是本座 (發送shoot包 & 收後服務器的結果)
	private bool m_isMyFort;
	public	bool isMyFort {	get { return m_isMyFort;	}
							set { m_isMyFort = value; }}
	// barrelID, 實際作用在換武器
	public	int GunID {
					get { return m_iBarrelIndex;	}
					set {
						try  {
						// A set to the current index, or to an index past the end of m_arrBarrel,
						// does nothing.
						if(m_iBarrelIndex==value || value>=m_arrBarrel.Length) return;
						
						// Only a normal barrel is remembered as the one to return to. Leaving a
						// special barrel is refused while m_bLockGun is set, so finish handlers
						// clear m_bLockGun before they assign GunID.
						if(m_iBarrelIndex<DEF_BARREL_CAN_CHANGE_NUM) 
							m_iBefBarrelInx = m_iBarrelIndex;
						else if(m_bLockGun)	return;
						
						// Index 2 is the targeted barrel here; its bullet is cleared when that
						// barrel is left.
						if(m_iBarrelIndex==2) m_btTagtHnd.clear(0f);
						m_arrBarrel[m_iBarrelIndex].clear();
						// Entering a special barrel locks the gun. Only the local fort plays the
						// add-gun sound, and only for indices 4, 3 and 7.
						if(value>=DEF_BARREL_CAN_CHANGE_NUM) {
							m_bLockGun=true;
							if(isMyFort) {
								if(value==4) SndMgr.Play(SndMgr.SE_DRILL_ADD_GUN, false);	// 加槍
								if(value==3) SndMgr.Play(SndMgr.SE_ELEC_ADD_GUN,  false);
								if(value==7) SndMgr.Play(SndMgr.SE_FIRE_ADD_GUN,  false);
							}
						} else if(isMyFort) {
							// Auto shoot is switched off only when moving from one normal barrel
							// to another, not when returning from a special barrel.
							if(m_iBarrelIndex<DEF_BARREL_CAN_CHANGE_NUM) GlobalResource.UsrCtrlBtn.setAutoShoot(false);	// 自動打
							if(value==0) SndMgr.Play(SndMgr.SE_CHANGE_GUN_OFF,false);						// 不加槍
							else SndMgr.Play(SndMgr.SE_CHANGE_GUN_ON, false);
						}
						// The index must be stored before _chgBarrel, which activates and
						// initialises m_arrBarrel[m_iBarrelIndex].
						m_iBarrelIndex = value;
						_chgBarrel();
						} catch(System.Exception e) {
							// The error text is kept so setShootPoint can append it to its
							// targeted wait warning.
							m_szChgGunErr = " "+e.ToString();
							DebugConsole.LogError(m_szChgGunErr);
						}
					}
	}
	// 用準心發射子彈使用的偏移值
	public int		BulletDx {	get {
					// Rounded offset from the shot start to the aim point. For example, aim x
					// 120.6 and start x 20 give Dx 101.
					return (int)System.Math.Round((float)(m_v3ToThumb.x-m_v3St.x));
	}}
	public int		BulletDy {	get {
					return (int)System.Math.Round((float)(m_v3ToThumb.y-m_v3St.y));
	}}
	// 普通子彈的發射起點
	public Vector3	BulletSt {	get { return m_v3St; }}

	// 玩家餘額
	private int m_iCreditMoney;
	public	int PlayerMoney {	get { return m_iCreditMoney; }
								set {
									// The label is refreshed only when the value changes, after
									// converting credits to the displayed unit.
									if(m_iCreditMoney!=value) {
										m_iCreditMoney=value;
										m_txtMoney.text = iG_RatioCtrl.Instance.CreditToCent(value)+"";
	}}}
	// 玩家賭注
	private int m_iCreditBet;
	public	int Bet {	get { return m_iCreditBet; }
						set {
							// Zero is ignored, so Bet keeps its last nonzero value, and
							// _sendShootReq also refuses to shoot when Bet is 0 or less.
							if(value!=0 && m_iCreditBet!=value) {
								m_iCreditBet=value;
								m_txtBet.text = iG_RatioCtrl.Instance.CreditToCent(value)+"";
	}}}

	#endregion
	#region ===[[[[[ Unity's message ]]]]]===
	/// <summary>
	/// Awake this instance.
	/// init variable resource
	/// show debug msg if wrong
	/// </summary>
	void Awake() {
		// INIT check
		if(m_goBarrelCntr==null)
			Debug.LogError("GameObject m_goBarrelCntr is null");
		// These checks only log; Awake continues, and later lines dereference several of these
		// fields.
		if(m_v3GetFishPos==Vector3.zero)
			Debug.LogWarning("Vector3 m_v3GetFishPos hasn't set ?");
		if(m_btnBarrel==null)
			Debug.LogError("UIButton m_btnBarrel is null");
		if(m_arrBarrel.Length==0)
			Debug.LogError("Please set OK2_Barrel_Nor[] m_arrBarrel content");
		if(AwardMsgCtrl==null)
			Debug.LogError("OK2_AwardMsgCtrl AwardMsgCtrl is null");
		if(m_ChainLightning==null)
			Debug.LogError("m_ChainLightning is null");
		if(m_FireUICtrl==null)
			Debug.LogError("m_FireUICtrl is null");

		// Every list is created here, so other methods must not run before Awake.
		m_vecDieBullet = new List<OK2_BulletHnd>();
		m_vecHitFish = new List<ControlManager.sFishStatus>();
		m_vecBlastReqInfo = new List<BlastReqInfo>();
		m_vecDrillHitSID = new List<int>();
		m_vecTmpFishInfo = new List<ControlManager.sFishStatus>();
		m_vecBulletID = new List<int>();
		m_vecFireBulletID = new List<int>();
		m_vecWindFish = new List<OK2_fishHnd>();
		m_dicWindBlastFish = new Dictionary<int, OK2_FortCtrl.WindBlastInfo>();
		m_vecWaitSpBlastBulletID = new List<int>();

		// inner resource init
		int iTypesNum = System.Enum.GetNames(typeof(OK2_AwardMsgCtrl.AwardMsgType)).Length;
		m_arrMsgInx = new AwardIDList[iTypesNum];
		for(int ti=0; ti<iTypesNum; ti++) m_arrMsgInx[ti] = new AwardIDList();

		// 切換時使用的關鍵物件
		for(int i=0, imax=m_arrBarrel.Length; i<imax; i++) {
			// The first targeted barrel found is kept in m_barrelTagt for aiming, icon updates and
			// target selection.
			if(m_arrBarrel[i] is OK2_Barrel_Targeted) {
				m_barrelTagt = (m_arrBarrel[i] as OK2_Barrel_Targeted);
				break;
			}
		}
		// The chain lightning object is forced active so init and showChainFishDie can drive it.
		if(!m_ChainLightning.gameObject.activeInHierarchy)
			m_ChainLightning.gameObject.SetActive(true);
		// The barrel switch button starts disabled.
		m_btnBarrel.isEnabled = false;	// 切換槍按鈕 off

		// set logic variable
		m_vecMyBullet = new List<OK2_BulletHnd>();
		m_vecFireBullet = new List<OK2_Bullet_Fire>();
		m_tfBarrelCntr = m_goBarrelCntr.transform;
		m_v3R = Vector3.zero;
		// The shot start is the barrel centre's local position. With y = -280, m_v3TagtSt becomes
		// (x, -125, 0), while m_v3ToThumb starts at (x, 125, 0).
		m_v3St = m_tfBarrelCntr.localPosition;
		m_v3TagtSt = new Vector3(m_v3St.x, DEF_TARGETED_START_Y*((m_v3St.y>0f)?1:-1), 0f);
		m_v3To = m_v3TagtSt;
		m_v3BarrelR = m_tfBarrelCntr.localEulerAngles;
		m_v3ToThumb = m_v3St;
		m_v3ToThumb.y = DEF_TARGETED_START_Y;
		// set get fish child object, 拿魚計算為相對位移
		GameObject goFishPos = new GameObject();
		goFishPos.name = "___FishPosition___";
		m_tfFishPos = goFishPos.transform;
		m_tfFishPos.parent = m_tfBarrelCntr.parent;
		m_tfFishPos.localScale = Vector3.one;
		goFishPos.SetActive(false);

		// Start's GunID = 0 relies on this starting value.
		m_iBarrelIndex = 0;
	}
	/// <summary>
	/// Start this instance.
	/// init resource variable
	/// </summary>
	void Start() {
		// The singletons are fetched in Start rather than Awake, so anything that uses them (GunID
		// sounds, shooting, Update) needs Start to have run.
		GlobalResource = OK2_GlobalResource.Instance;
		GameData = OK2_GameData.Instance;
		SndMgr = GlobalResource.SndMgr;
		m_lBefTime = System.DateTime.Now.Ticks;
		// The barrel button cycles the normal barrels through _onBarrelClick.
		UIEventListener.Get(m_btnBarrel.gameObject).onClick = _onBarrelClick;

		// A targeted bullet is taken from the pool up front; _Shoot creates another one only if
		// this reference is null.
		m_tfBulletTagt = OK2_PoolMgr.Instance.CreateBullet(
								(int)BarrelID.TARGETED, m_tfBarrelCntr.localPosition);
		m_btTagtHnd = m_tfBulletTagt.GetComponent<OK2_Bullet_Targeted>();
		
		// m_iBarrelIndex is already 0 from Awake, so this set returns at the equality check and
		// does not run _chgBarrel.
		GunID = 0;
	}
	void Update() {
		// Drill packets are checked every frame, and targeted aiming only while the fish manager
		// flags an update.
		_chkSendDrillBlast();
		if(GlobalResource.AllFishMgr.m_bUpdateFish) {
			_chkTagtInScene();
			_chkUpdTagtXY();
		}
		// The fire result check runs only on every 30th frame.
		if(Time.frameCount%30!=0) return;
		_chkToShowFireResult();
	}
	#endregion
	#region ===[[[[[ public func ]]]]]===
	/// <summary>
	/// Call after Awake. It prepares the award messages, the chain lightning start point (computed
	/// through the helper transform) and the fire UI anchored at the barrel.
	/// </summary>
	public void init() {
		AwardMsgCtrl.init();
		m_ChainLightning.init(getChainStartPos());
		m_FireUICtrl.init(m_tfBarrelCntr.localPosition, this);
	}
	public void clear() {
		// A running barrel tween is stopped so it does not call back after the reset.
		if(m_twScale!=null) {
			m_twScale.enabled=false;
			m_twScale=null;
			_onChgBarrelOK();
		}
		m_ChainLightning.showChainFishDie();
		m_FireUICtrl.clear();
		if(m_bulletDrill!=null) m_bulletDrill.clear(0f);
		if(m_fishBomb!=null) m_fishBomb.setCanClear();

		// Wind fish still held are released before the list is emptied, as in setWindFinish.
		for(int i=0, imax=m_vecWindFish.Count; i<imax; i++)
			m_vecWindFish[i].setWindToGetten();
		m_vecWindFish.Clear();

		// The current barrel is cleared, but the index stays, so the fort keeps its barrel.
		m_arrBarrel[m_iBarrelIndex].clear();
		AwardMsgCtrl.clear();
		m_vecBulletID.Clear();
		m_vecFireBulletID.Clear();
		m_iWinCredit = 0;
		m_iElecBet = 0;
		m_iDrillBet = 0;
		m_iFireBet = 0;
		m_bLockGun = false;

		m_bWaitSpBlastAck = false;
		m_bChkFireShowResult = false;
		m_vecWaitSpBlastBulletID.Clear();
	}

	/// <summary>
	/// Drops every reference so nothing keeps the destroyed fort's objects alive.
	/// </summary>
	public void OnDestroy() {
		m_goFortCntr=null;	m_goBarrelCntr=null;
		m_txtUsrName=null;	m_txtMoney=null;		m_txtBet=null;
		m_btnBarrel=null;
		m_arrBarrel=null;	m_ChainLightning=null;	m_FireUICtrl=null;
		AwardMsgCtrl=null;	GlobalResource=null;	GameData=null;
		SndMgr=null;
		m_twScale=null;		m_tfFishPos=null;		m_vecWaitSpBlastBulletID=null;
		m_fishTagt=null;
		m_vecDieBullet=null;m_vecHitFish=null;		m_vecBlastReqInfo=null;
		m_vecTmpFishInfo=null;
		m_vecDrillHitSID=null;
		m_tfBulletTagt=null;
		m_dicWindBlastFish=null;	m_vecWindFish=null;
		m_arrMsgInx=null;
		m_tfBarrelCntr=null;		m_vecMyBullet=null;	m_vecFireBullet=null;
		m_vecBulletID=null;		m_vecFireBulletID=null;
		m_bulletDrill=null;		m_barrelTagt=null;	m_btTagtHnd=null;
		m_fishBomb=null;
	}
	#endregion
	#region ===[[[[[ private func ]]]]]===
	// ***************************300 Collision****************************** //
	// 可參考: 300 - Collision
	/// <summary>
	/// 檢查所有子彈，是否命中魚
	/// </summary>
	public void chkCollision() {
		// Fish info is scanned in array order until the first SerialID of -1, which ends the live
		// part of the array.
		OK2_fishHnd[]					arrFishHnd = GameData.m_arrFishHnd;
		ControlManager.sFishStatus[]	arrFishInfo = GameData.m_arrFishInfo;
		List<OK2_BulletHnd>				vecMyBullet = m_vecMyBullet;
		int i,imax, j,jmax, SID=-1;
		imax = vecMyBullet.Count;
		jmax = arrFishInfo.Length;
		m_vecDieBullet.Clear();
		m_vecHitFish.Clear();
		m_vecBlastReqInfo.Clear();
		OK2_fishHnd fishHnd;
		ControlManager.sFishStatus fishInfo;

		for(i=0; i<imax; i++) {
			OK2_BulletHnd bullet = vecMyBullet[i];
			// Bullets already spent (isLife false) are skipped.
			if(!bullet.isLife) continue;

			// Once this bullet has hit a chain lightning fish, it ignores further chain lightning
			// fish for the rest of this pass.
			bool isLightingHit = false;
			BlastReqInfo blastInfo = null;
			for(j=0; j<jmax; j++) {
				fishInfo = arrFishInfo[j];
				SID = fishInfo.SerialID;
				// SerialID -1 marks the end of the live entries.
				if(SID==-1) break;
				// A serial ID past the handle array is logged and skipped rather than indexed.
				if(SID>=arrFishHnd.Length) {
					Debug.LogError("SID out of range!!!!!!!!!!!!! SID = "+SID+
										", len = "+arrFishHnd.Length);
					continue;
				}
				fishHnd = arrFishHnd[SID];
				if(!_isFishCanHit(fishHnd)) continue;
				if(isLightingHit && fishInfo.ID==FishID_Define.CHAIN_LIGHTING)
					continue;	// 連鎖閃電不進碰撞

				// check collision
				List<Rect> vecRect = fishHnd.vecRect;
				for(int k=0, kmax=vecRect.Count; k<kmax; k++) {
					// The j loop continues after a hit, so one bullet can hit every fish it
					// overlaps in the same pass, but it is added to m_vecDieBullet only once
					// because isLife is cleared.
					if(bullet.rect.Overlaps(vecRect[k])) {
						// scene child set
						if(bullet.isLife) m_vecDieBullet.Add(bullet);
						bullet.isLife = false;
						m_vecHitFish.Add(fishInfo);

						if(!isLightingHit && fishInfo.ID==FishID_Define.CHAIN_LIGHTING)
							isLightingHit = true;	// 命中魚，爆炸後會送出連鎖閃電

						// For the sky serpent king, the rectangle that was hit is passed on as the
						// hit position.
						if(fishInfo.ID==FishID_Define.SKYSERPENT_KING_TRAGET) {
							OK2_fishCrcdlKingHnd kingHnd = fishHnd as OK2_fishCrcdlKingHnd;
							if(kingHnd!=null) kingHnd.setHitPOS(vecRect[k]);// 天龍王
						}

						if(isMyFort) {
							// message set
							if(blastInfo==null) {
								blastInfo = new BlastReqInfo();
								blastInfo.m_iBulletID = bullet.BulletID;
								blastInfo.m_cBulletType = bullet.DEF_BULLET_TYPE;
							}
							blastInfo.m_sBlastInfo.m_vecHitFishInfo.Add(
								_setHitInfo(fishInfo, fishHnd.MainScriptID) );
							
							// When the fire display is showing, a fire bullet's ID is removed from
							// m_vecFireBulletID so setFireFinish does not report it again.
							if(bullet.DEF_BULLET_TYPE==BulletTypeID.FIRE) {
								// 狂暴特效
								if(m_FireUICtrl.isNowShowFire) {
									int fIndex = m_vecFireBulletID.IndexOf(bullet.BulletID);
									if(fIndex>=0)
										m_vecFireBulletID.RemoveAt(fIndex);
								} else	continue; // 不發送碰撞包
							}

							// _setHitInfo raises m_bWaitSpBlastAck for bosses and special kinds.
							// The bullet ID is queued here, and while that queue is not empty
							// _isFishCanHit keeps special fish out of reach.
							if(m_bWaitSpBlastAck) {		// 不是特殊砲，但命中特殊魚，要等特殊砲送來再送
								m_vecWaitSpBlastBulletID.Add(blastInfo.m_iBulletID);
								m_bWaitSpBlastAck = false;
							}
						}
							break;
					}
				}
			}
			// Only requests with at least one hit fish are kept for sending.
			if(blastInfo!=null && blastInfo.m_sBlastInfo.m_vecHitFishInfo.Count>0)
				m_vecBlastReqInfo.Add(blastInfo);
		}

		// chk drill collision
		if(m_bulletDrill!=null && m_bulletDrill.isLife) {
			for(j=0; j<jmax; j++) {
				fishInfo = arrFishInfo[j];
				SID = fishInfo.SerialID;
				if(SID==-1) break;
				fishHnd = arrFishHnd[SID];
				if(!_isFishCanHit(fishHnd)) continue;
				if(fishHnd.isHit) continue;
				// check collision
				List<Rect> vecRect = fishHnd.vecRect;
				for(int k=0, kmax=vecRect.Count; k<kmax; k++) {
					if(m_bulletDrill.rect.Overlaps(vecRect[k])) {
						if(isMyFort) SndMgr.Play(SndMgr.SE_DRILL_HIT_FISH, false);
						m_bulletDrill.showGetEffect(FortID);
						m_vecHitFish.Add(fishInfo);

						if(!m_vecDrillHitSID.Contains(SID))
							m_vecDrillHitSID.Add(SID);
						break;
					}
				}
			}
		}

		// blast ctrl
		if(isMyFort) _sendBlastReq();

		if(m_vecDieBullet.Count>0) {
			imax = m_vecDieBullet.Count;
			for(i=0; i<imax; i++) {
				// Order: remove the bullet from the bullet list, remove it from the fire list,
				// then play its hit effect. If the effect throws, the bullet is cleared at once
				// instead.
				vecMyBullet.Remove(m_vecDieBullet[i]);	// 第一，從管理清單移除

				if(m_vecFireBullet.Contains(m_vecDieBullet[i] as OK2_Bullet_Fire))
					m_vecFireBullet.Remove(m_vecDieBullet[i] as OK2_Bullet_Fire);

				try { m_vecDieBullet[i].showGetEffect(FortID);	// 第二，因為簡易閃爍動畫檢查問題，必須另外開子彈設為爆炸效果
				} catch(System.Exception e) {
					Debug.LogError(e.ToString());
					m_vecDieBullet[i].clear(0f);
				}
			}
		}
		// Hit fish get their hit animation only on the local fort.
		imax = m_vecHitFish.Count;
		for(i=0; i<imax; i++) {
			fishHnd = arrFishHnd[m_vecHitFish[i].SerialID];
			if(isMyFort) fishHnd.beHit();	// 被打中
		}
	}	// end chkCollision()

	/// <summary>
	/// 抓畫面中的所有魚，使符合距離的為FishStatus清單
	/// </summary>
	/// <returns>符合距離的魚的內容清單</returns>
	/// <param name="O">爆炸中心位置</param>
	/// <param name="r">爆炸範圍的半徑</param>
	private List<ControlManager.sFishStatus> _getCircleCollsion(Vector3 O, int r) {
		// Returns every on-screen hittable fish within distance r of O, inclusive. With O = (0, 0)
		// and r = 200, a fish at (120, 160) is exactly 200 away and is included.
		List<ControlManager.sFishStatus> vec = new List<ControlManager.sFishStatus>();
		OK2_fishHnd[] arrFishhnd = GameData.m_arrFishHnd;
		ControlManager.sFishStatus[] arrFishInfo = GameData.m_arrFishInfo;

		float len = 0f;
		for(int i=0, imax= arrFishInfo.Length; i<imax; i++) {
			ControlManager.sFishStatus fishInfo = arrFishInfo[i];
			int SID = fishInfo.SerialID;
			Vector3 v = fishInfo.Position;
			if(SID==-1) break;	// 到畫面外
			// Fish outside x -568..568 or y -320..320 are skipped.
			if(v.x<-568f || v.x>568f || v.y<-320f || v.y>320f) continue;	// 不在畫面內

			OK2_fishHnd fh = arrFishhnd[SID];
			if(!_isFishCanHit(fh)) continue;

			// 是否延爆炸中心對稱
			if(GameData.m_cPlayerID>=2) {
				v.x = -v.x;
				v.y = -v.y;
			}
			len = Vector3.Distance(O, v);
			if(len<=r) {
				vec.Add(fishInfo);
			} // end if(len<r)
		}	// end for i
		return vec;
	}
	/// <summary>
	/// Determines if is fish can hit the specified fishHnd.
	/// </summary>
	/// <returns><c>true</c> if is fish can hit the specified fishHnd; otherwise, <c>false</c>.</returns>
	/// <param name="fishHnd">Fish hnd.</param>
	private bool _isFishCanHit(OK2_fishHnd fishHnd) {
		// Null or dead handles are never hittable.
		if(fishHnd==null || !fishHnd.isLife) return false;
		
		// While any special state is active (a pending special wait, any bomb, electric, drill,
		// wind or chain lightning message, or the fire barrel selected), bosses and wind or
		// electric kind fish cannot be hit; ordinary fish still can.
		if(m_vecWaitSpBlastBulletID.Count>0 ||
			AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Bomb].vecID ) ||// 特殊魚、捕獲獎勵與下面的節奏相符
			AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Elec].vecID ) ||
			AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Drill].vecID ) ||
			AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Wind].vecID ) ||
			AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.ChainLightning].vecID ) ||
			m_iBarrelIndex==(int)BarrelID.FIRE) {
			if(fishHnd.m_fishInfo.ID==FishID_Define.FISH_EMPEROR ||
				fishHnd.m_fishInfo.ID==FishID_Define.WITCH_PRINCESS ||
				fishHnd.m_fishInfo.ID==FishID_Define.FISH_QUEEN ||
				fishHnd.m_fishInfo.FishKind==FishID_Define.KIND_WIND ||	// 特殊魚種廣播出來前，不能碰到其他魚
				fishHnd.m_fishInfo.FishKind==FishID_Define.KIND_ELEC)
				return false;
		}
		return true;
	}	// end _isFishCanHit(fishHnd)

	/// <summary>
	/// Sets the hit info, 特殊魚、死亡魚有各自的紀錄方式
	/// </summary>
	/// <returns>The hit info.</returns>
	/// <param name="fishInfo">Fish info.</param>
	/// <param name="MainScriptID">Main script I.</param>
	private iG06_HitFishInfo _setHitInfo(ControlManager.sFishStatus fishInfo, int MainScriptID) { 
		// Builds the server's description of one hit fish and may set m_bWaitSpBlastAck, which its
		// callers consume right after.
		iG06_HitFishInfo	info = new iG06_HitFishInfo();

		info.m_iMainScriptID = MainScriptID;
		int GroupID = fishInfo.GroupID;
		// A negative group ID is sent as 0.
		if(GroupID>=0) info.m_iGroupIndexID = GroupID;// 同組破壞
		else info.m_iGroupIndexID = 0;
		info.m_iLineID = fishInfo.LineID;
		info.m_iFishIndexID = fishInfo.ID;
		if(info.m_iFishIndexID==FishID_Define.FISH_EMPEROR ||
			info.m_iFishIndexID==FishID_Define.WITCH_PRINCESS ||
			info.m_iFishIndexID==FishID_Define.FISH_QUEEN)
			m_bWaitSpBlastAck=true;
		// 特殊魚種
		info.m_cFishKind = 	(fishInfo.FishKind==FishID_Define.KIND_WIND)?(sbyte)1:
							(fishInfo.FishKind==FishID_Define.KIND_ELEC)?(sbyte)2:(sbyte)0;
		if(info.m_cFishKind!=0) m_bWaitSpBlastAck = true;	// 不是特殊砲，但命中特殊魚，要等特殊砲送來再送
		
		// 範圍中各類特殊魚數量
		List<ControlManager.sFishStatus> vecTypeFish = _getTypeFish(fishInfo.ID);
		if(!vecTypeFish.Contains(fishInfo)) vecTypeFish.Add(fishInfo);
		info.m_iFishAliveNum = vecTypeFish.Count;
		// A wind kind hit saves its wind request at once, through saveWindBlastFish.
		if(info.m_cFishKind==1) {
			saveWindBlastFish(fishInfo.SerialID, fishInfo.ID, vecTypeFish);
		}
		// 魚編號，為客戶端找滿足條件隨機魚
		info.m_cFishSpecialID = (sbyte)fishInfo.FishKind;
		// The fish's current path index comes from the path manager by serial ID.
		info.m_iFishNowHitIndexID = GlobalResource.PathMgr.GetDataIndex(fishInfo.SerialID).nIndex;
		info.m_iFishSerialID = fishInfo.SerialID;

		return info;
	}	// end _setHitInfo()

	// 主要碰撞送包
	/// <summary>
	/// Sets the send blast req.
	/// </summary>
	public void setSendBlastReq(int iBulletID, BulletTypeID BulletType, List<ControlManager.sFishStatus> vecHitFish=null) {
		// Replaces any queued requests with a single one and sends it at once; a null list sends a
		// request with no hit fish.
		if(isMyFort) {
			// save req msg
			m_vecBlastReqInfo.Clear();
			BlastReqInfo blastInfo = new BlastReqInfo();
			blastInfo.m_iBulletID = iBulletID;
			blastInfo.m_cBulletType = BulletType;
			if(vecHitFish!=null) {
				for(int i=0, imax=vecHitFish.Count; i<imax; i++) {
					blastInfo.m_sBlastInfo.m_vecHitFishInfo.Add (
						_setHitInfo(vecHitFish[i], GameData.m_arrFishHnd[vecHitFish[i].SerialID].MainScriptID) );
				}
			}
			m_vecBlastReqInfo.Add(blastInfo);
			// go
			_sendBlastReq();
		}
	}

	/// <summary>
	/// Sends the blast req.
	/// </summary>
	private void _sendBlastReq() {
		// A request with more than 20 hits has random entries removed until 20 remain, so 23 hits
		// lose 3 chosen at random.
		for(int i=0, imax=m_vecBlastReqInfo.Count; i<imax; i++) {
			List<iG06_HitFishInfo> vec = m_vecBlastReqInfo[i].m_sBlastInfo.m_vecHitFishInfo;
			if(vec.Count>20) {
				while(vec.Count>20)
					vec.RemoveAt(Random.Range(0,vec.Count));
				m_vecBlastReqInfo[i].m_sBlastInfo.m_vecHitFishInfo = vec;
			}
			OK2_Join_Send.Instance.Send_Blast_Req(
					m_vecBlastReqInfo[i].m_iBulletID,
					(sbyte)m_vecBlastReqInfo[i].m_cBulletType,
					m_vecBlastReqInfo[i].m_sBlastInfo);
		}
	}

	/// <summary>
	/// set the bomb fish and create its award msg
	/// </summary>
	/// <param name="fishBomb">bomb fish</param>
	/// <param name="iBet">bet</param>
	public void setBombInfo(OK2_fishBombHnd fishBomb, int iBet) {
		// Queues a Bomb award message for this fort's bet and zeroes the bomb fish's own score.
		m_fishBomb = fishBomb;
		m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Bomb].Add(
												AwardMsgCtrl.newAwardMsg(
												OK2_AwardMsgCtrl.AwardMsgType.Bomb, iBet, isMyFort));
		if(fishBomb!=null)
			fishBomb.m_scoreInfo.Score = 0;	// clear bomb self
	}

	// 服務器規範稍微有些不同，要特別save blast req
	/// <summary>
	/// Saves blast info while get wind fish.
	/// </summary>
	/// <param name="SID">S I.</param>
	/// <param name="FishTypeID">Fish type I.</param>
	public void saveWindBlastFish(int SID, int FishTypeID, List<ControlManager.sFishStatus> vecTypeFish) {
		// The stored request uses bullet ID 0 and the WIND type, and lists every other hittable
		// fish of the same ID but not the wind fish itself. A later call for the same SID
		// overwrites the entry. The other wind fish listed store no requests of their own.
		if(m_bSavingWind) return;
		// _setHitInfo calls back into this method for every other wind kind fish in the list; the
		// flag makes those nested calls return at once.
		m_bSavingWind = true;
		BlastReqInfo blastInfo = new BlastReqInfo();
		blastInfo.m_iBulletID = 0;
		blastInfo.m_cBulletType = BulletTypeID.WIND;
		for(int i=0, imax=vecTypeFish.Count; i<imax; i++) {
			// An error on one fish is logged and that fish is skipped, so the loop always reaches
			// the line that clears m_bSavingWind.
			try {
			if(vecTypeFish[i].SerialID!=SID) {
				if(_isFishCanHit(GameData.m_arrFishHnd[vecTypeFish[i].SerialID]))
					blastInfo.m_sBlastInfo.m_vecHitFishInfo.Add(
						_setHitInfo(vecTypeFish[i], GameData.m_arrFishHnd[vecTypeFish[i].SerialID].MainScriptID) );
			}} catch(System.Exception e) {
				Debug.LogError("saveWindBlastFish: error --- "+e.ToString());
			}
		}
		WindBlastInfo info;
		info = new OK2_FortCtrl.WindBlastInfo();
		info.WindTypeID = FishTypeID;
		info.BlastInfo = blastInfo;
		if(m_dicWindBlastFish.ContainsKey(SID)) m_dicWindBlastFish[SID]=info;
		else m_dicWindBlastFish.Add(SID, info);
		m_bSavingWind = false;
	}
	private bool m_bSavingWind;

	/// <summary>
	/// 當風爆炸後，以另外的格式送出碰撞包
	/// </summary>
	/// <param name="SID">特殊魚種類編號</param>
	/// <param name="FishTypeID">魚ID，決定魚種類</param>
	public void sendWindTypeFish(int SID, int FishTypeID) {
		// With no saved entry, one is built from the same-ID fish now on screen before the error
		// is logged, so the read below has an entry.
		if(!m_dicWindBlastFish.ContainsKey(SID)) {
			saveWindBlastFish(SID, FishTypeID, _getTypeFish(FishTypeID));
			Debug.LogError("sendWindTypeFish: dicWindBlastFish doesn't contains the SID: "+SID);
		}
		m_iWindFishType = m_dicWindBlastFish[SID].WindTypeID;
		// Only the stored wind request is sent; the dictionary entry stays in place.
		m_vecBlastReqInfo.Clear();
		m_vecBlastReqInfo.Add(m_dicWindBlastFish[SID].BlastInfo);
		_sendBlastReq();
	}
	
	/// <summary>
	/// Sets the wind finish.
	/// </summary>
	public void setWindFinish() {
		// Releases the wind fish, shows the win for the oldest Wind message, pops it, and resets
		// the wind type to -3, the same type value the other finishers pass to showWin.
		for(int i=0, imax=m_vecWindFish.Count; i<imax; i++)
			m_vecWindFish[i].setWindToGetten();
		m_vecWindFish.Clear();
		AwardMsgCtrl.showWin( 	m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Wind].GetID(),
								m_iWinCredit, m_iWindFishType, isMyFort, _onWindWinShowOK );
		m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Wind].Remove();
		m_iWindFishType = -3;
	}
	private void _onWindWinShowOK() {
	}

	/// <summary>
	/// Gets the start position of the chain-lightning because fire child using
	/// </summary>
	/// <returns>The chain start position.</returns>
	public Vector3 getChainStartPos() {
		// Converts AwardMsgCtrl's origin into the barrel parent's space through the helper
		// transform.
		m_tfFishPos.parent = AwardMsgCtrl.transform;
		m_tfFishPos.localPosition = Vector3.zero;
		m_tfFishPos.parent = m_tfBarrelCntr.parent;
		return m_tfFishPos.localPosition;
	}
	/// <summary>
	/// fire do its job (ChainLightning) to chain-lightning so we need send blast by chain-lightning
	/// </summary>
	public void sendChainBlastReq() {
		// Collects every live, hittable fish inside the scene with margin -100 and sends them as
		// one LIGHTING request with bullet ID 0. When GameData.m_iMainScriptID is 0, an empty
		// request is still sent.
		if(isMyFort) {
			m_vecTmpFishInfo.Clear();
			if(GameData.m_iMainScriptID!=0) {
				ControlManager.sFishStatus[] fishInfo = GameData.m_arrFishInfo;
				for(int i=0, imax=fishInfo.Length; i<imax; i++) {
					if(fishInfo[i].SerialID==-1) break;
					ControlManager.sFishStatus info = fishInfo[i];
					if(	GameData.isInScene(info.Position, -100)
						&& GameData.m_arrFishHnd[info.SerialID]!=null
						&& GameData.m_arrFishHnd[info.SerialID].isLife
						&& _isFishCanHit(GameData.m_arrFishHnd[info.SerialID])) {
						
						m_vecTmpFishInfo.Add(fishInfo[i]);
					}
				}
			} // end if(GameData.m_iMainScriptID!=0)
			setSendBlastReq(0, BulletTypeID.LIGHTING, m_vecTmpFishInfo);
		}}

	/// <summary>
	/// Sets the chain-lightning finish.
	/// </summary>
	public void setChainFinish() {
		m_ChainLightning.showChainFishDie();
		AwardMsgCtrl.showWin( 	m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.ChainLightning].GetID(),
								m_iWinCredit, -3, isMyFort, _onChainWinShowOK);
		m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.ChainLightning].Remove();
	}
	private void _onChainWinShowOK() {
		// The chain award flag on the main game is cleared only after the local fort's win display
		// ends.
		if(isMyFort) GlobalResource.MainGame.m_bChainAward=false;
	}

	/// <summary>
	/// Sets the fire finish.
	/// </summary>
	public void setFireFinish() {
		// Sends one FIRE request with no hit list for every fire bullet ID not yet reported, then
		// removes each remaining fire bullet from all lists and returns it.
		if(isMyFort) {
			for(int i=0, imax=m_vecFireBulletID.Count; i<imax; i++) {
				Debug.LogWarning("⊙⊙ m_vecFireBulletID[i] = "+m_vecFireBulletID[i]);
				setSendBlastReq(m_vecFireBulletID[i], BulletTypeID.FIRE, null);
			}
			m_vecFireBulletID.Clear();
		}
		while(m_vecFireBullet.Count>0) {
			int id = m_vecFireBullet[0].BulletID;
			if(m_vecBulletID.Contains(id))
				m_vecBulletID.Remove(id);
			if(m_vecMyBullet.Contains(m_vecFireBullet[0]))
				m_vecMyBullet.Remove(m_vecFireBullet[0]);
			Debug.LogWarning("███ remove fire bullet: "+id);
			m_vecFireBullet[0].clear(0f);
			m_vecFireBullet.RemoveAt(0);
		}
		// Polled by _chkToShowFireResult, which shows the fire result once the award messages
		// allow it.
		this.m_bChkFireShowResult = true;
	}
	
	private void _chkToShowFireResult() {
		// Runs at most every 30 frames. It waits until the fire UI is showing and no fire win or
		// fort win message is on screen; the flag is cleared first so the result is shown once.
		if( this.m_bChkFireShowResult
			&& this.m_FireUICtrl.isNowShowFire
			&& !this.AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.FireWin2].vecID )
			&& !this.AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.FireWin3].vecID )
			&& !this.AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.FireWin5].vecID )
			&& !this.AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.FireWin7].vecID )
			&& !this.AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.FireWin10].vecID )
			&& !this.AwardMsgCtrl.isMsgShow( m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.FortWin].vecID ) )
		{
			m_bChkFireShowResult = false;
			_showFireResult();
		}
	}
	/// <summary>
	/// Shows the fire result in fire ui child.
	/// </summary>
	private void _showFireResult() {
		m_FireUICtrl.showFireResult(_onFireWinOK);
	}
	/// <summary>
	/// m_bLockGun is cleared before GunID is set, otherwise the setter would refuse to leave the
	/// fire barrel; the local fort then returns to waiting for a user shot.
	/// </summary>
	private void _onFireWinOK() {
		m_iFireBet = 0;
		m_bLockGun = false;
		if(isMyFort) GunID = m_iBefBarrelInx;	// 砲台切換應該
		if(isMyFort) {
			GlobalResource.FortMgr.AwardShootLock = false;
			GlobalResource.MainGame.m_mgsSte = OceanKing2_MainGame.MainGameState.WAIT_USR_SHOOT;
		}
	}

	/// <summary>
	/// call this func after set fish as hit.
	/// set some scoreInfo variable then get score after fish death ani playing
	/// </summary>
	/// <param name="fish hnd">fish</param>
	/// <param name="score">resource</param>
	/// <param name="odds">odds</param>
	/// <param name="score msg y pos">score msg y pos</param>
	public void setScoreInfo(OK2_fishHnd fish, int score, int odds, float getFishPosY=-1) {
		setScoreInfo(ref fish.m_scoreInfo, score, odds, getFishPosY);
	}
	/// <summary>
	/// getFishPosY of -1 keeps the default y of m_v3GetFishPos. The catch point is set in
	/// AwardMsgCtrl's parent space and read back in the barrel parent's space.
	/// </summary>
	public void setScoreInfo(ref OK2_fishHnd.scoreInfo scoreInfo, int score, int odds, float getFishPosY=-1) {
		Vector3 v3 = m_v3GetFishPos;
		if(getFishPosY!=-1f) v3.y = getFishPosY;
		scoreInfo.Score = score;
		scoreInfo.Odds = odds;
		scoreInfo.BarrelID = FortID;
		scoreInfo.v3ToPos = m_tfBarrelCntr.localPosition;
		m_tfFishPos.parent = AwardMsgCtrl.transform.parent;
		m_tfFishPos.localPosition = v3;
		m_tfFishPos.parent = m_tfBarrelCntr.parent;
		scoreInfo.v3ToGetten = m_tfFishPos.localPosition;
		scoreInfo.hitFort = this;
	}
	#endregion
	#region ===[[[[[ 以下為修改內容 ]]]]]===
	//======================================
	/// <summary>
	/// 檢查是否可發射子彈
	/// </summary>
	private bool _sendShootReq(sbyte cBulletType) {
		// A shot is refused when any cap is reached. For example, 20 live bullets block shooting
		// even if no ack is pending, and the targeted bullet is allowed to hide.
		if(m_vecBulletID.Count>=DEF_BULLET_REQ_MAX 
			|| m_vecMyBullet.Count>=DEF_BULLET_MAX
			|| GameData.m_iSendShootReqNum>=DEF_CAN_SHOOT_WITHOUT_ACK_NUM) {
			DebugConsole.Log("子彈數已到容許的上限 return!! 等待爆炸的子彈數 = "+m_vecBulletID.Count
										+", 場上子彈數 = "+m_vecMyBullet.Count
										+", 等待serverShootAck累積數 = "+GameData.m_iSendShootReqNum);
			if(m_btTagtHnd!=null) m_btTagtHnd.setCanHide();
			return false;
		}
		
		// A normal shot needs the main game waiting for a user shot, no bomb shot pending, no
		// positive special bet, and no wind or chain award running.
		if(GlobalResource.MainGame.m_mgsSte==OceanKing2_MainGame.MainGameState.WAIT_USR_SHOOT
				&& !GlobalResource.MainGame.m_bWaitToSendBombShoot)
		{	// not special	鎖定槍也有可能
			if(m_iElecBet<=0 && m_iDrillBet<=0 && m_iFireBet<=0
				&& !GlobalResource.MainGame.m_bWindAward
				&& !GlobalResource.MainGame.m_bChainAward)
			{
				// Local mode skips the bet and money checks.
				if(!iG_cmdSender.Instance.isLocalMode) {
					if(Bet<=0) return false;
					int usrCredit = iG_RatioCtrl.Instance.CentToCredit(OK2.OK2_Client.Instance.m_userClient.money);
			
					if(!_chkMaxMinGate(usrCredit)) {
						return false;
					}
					if(usrCredit<Bet) {
						showMsgBox(lannelio.GameErrorCode.ERRORID_COIN_NOT_ENOUGH);
						return false;
					}
				}
			
				// After sending, ShootLock is set and the state moves to WAIT_SHOOT_ACK, so no
				// further shot passes the state check until the ack brings the state back.
				OK2_Join_Send.Instance.Send_Shoot_Req(Bet, BulletDx, BulletDy, m_iTagtSID,
													cBulletType,
													(int)m_v3St.x,		// 發射的起始位置，
													(int)m_v3St.y,		// 標準計算以巨神兵位置為準
													0, false);	// 剩餘被打的次數(特殊砲道具才會有這個設定)
				GlobalResource.FortMgr.ShootLock = true;
				GlobalResource.MainGame.m_mgsSte = OceanKing2_MainGame.MainGameState.WAIT_SHOOT_ACK;
				return true;
			}
		} else if(GlobalResource.MainGame.m_mgsSte==OceanKing2_MainGame.MainGameState.WAIT_FIRE_USR_SHOOT
				&& !GlobalResource.MainGame.m_bFireShootEnd)
		{	// fire special shoot
			OK2_Join_Send.Instance.Send_Shoot_Req(0, BulletDx, BulletDy, m_iTagtSID, 7,
												(int)m_v3St.x, (int)m_v3St.y, 0, false);
			GlobalResource.FortMgr.ShootLock = true;
			GlobalResource.MainGame.m_mgsSte = OceanKing2_MainGame.MainGameState.WAIT_FIRE_SHOOT_ACK;
			return true;
		}
		return false;
	}
	private bool _chkMaxMinGate(int usrCredit) {
		iG06_ThemeSettings settings = GameData.m_sThemeSetting;

		// The minimum is always checked; the maximum only when it is positive, and a balance equal
		// to it is refused. With a maximum of 1000, a balance of 1000 fails.
		if(usrCredit < settings.m_iMinGate) {
			showMsgBox(lannelio.GameErrorCode.JOINGAME_MONEY_IS_BELOW_MINIMUM);
			return false;
		}

		if(settings.m_iMaxGate > 0 && usrCredit >= settings.m_iMaxGate) {
			showMsgBox(lannelio.GameErrorCode.JOINGAME_MONEY_IS_ABOVE_MAXIMUM);
			return false;
		}

		return true;
	}

	public void showMsgBox(uint errCode) {
		// Only one message box is shown at a time; _onMsgBoxOK clears the flag. Auto shoot is also
		// stopped.
		if(!m_bMsgBoxShowing) {
			m_bMsgBoxShowing = true;

			string szText = lannelio.GameErrorCode.instance.GetMsg(errCode)+"\n("+errCode+")";
			TopViewModel.Instance().ShowMessageUI(
				TopViewModel.MessageUI_Priority.Critical,
				TopViewModel.MessageUI_BtnType.OnlyConfirm, szText,
				_onMsgBoxOK, null);

			GlobalResource.UsrCtrlBtn.setAutoShoot(false);									// stop auto shoot
		}
	}
	private void _onMsgBoxOK() {
		m_bMsgBoxShowing = false;
	}

	public void setShootPoint(Vector3 v3, bool bSetToPos=true) {
		// For FortID below 2, an aim point below the start y is raised to it.
		if(FortID<2 && v3.y<m_v3St.y) v3.y = m_v3St.y;
		if(bSetToPos) m_v3ToThumb = v3;
		// The current barrel's interval gates the shot; a rejected call also leaves the barrel
		// unrotated.
		if(_chkInterval(m_arrBarrel[m_iBarrelIndex].m_iShootInterval)) {
			switch(m_arrBarrel[m_iBarrelIndex].m_btType) {
				// Electric and drill barrels only rotate here; their shots start from onShootElec
				// and onShootDrill.
				case BarrelID.ELEC:
				case BarrelID.DRILL:
				if(bSetToPos) setBarrelRot(m_v3ToThumb);
					break;
				case BarrelID.TARGETED:
					// No new targeted shot is sent until the previous one resets
					// m_iWaitTagtBlastAck to -1.
					if(GameData.m_iWaitTagtBlastAck!=-1) {
						if(bSetToPos) DebugConsole.LogWarning("setShootPoint to sendReq: WaitTagtBlastAck, return!! "+GameData.m_iWaitTagtBlastAck+m_szChgGunErr);
						return;		// 未得ack不送
					}
					// Icon IDs below 9 abort the targeted shot.
					if(m_barrelTagt.iconID<9) {
						if(bSetToPos) DebugConsole.LogWarning("setShootPoint to sendReq: m_barrelTagt.iconID err: "+m_barrelTagt.iconID+", return!!");
						return;		// 不明問題被換成非目標射擊
					}
					OK2_fishHnd[] arrFishHnd = GameData.m_arrFishHnd;
					
					// A new target is picked when the targeted bullet is inactive, the held target
					// is missing, dead or of another type, or it has moved off screen.
					if(m_tfBulletTagt==null || !m_tfBulletTagt.gameObject.activeInHierarchy) {
						_getTagtFish();
					} else if(m_iTagtSID==-1 || arrFishHnd[m_iTagtSID]==null || !arrFishHnd[m_iTagtSID].isLife
								|| arrFishHnd[m_iTagtSID].m_fishInfo.ID != m_barrelTagt.iconID)
					{	// 以前打到的shootLock送到server
						_getTagtFish();
					} else {	// 還是一樣的魚，但要注意在尋找過程換到戰場外的魚
						Vector3 v3Check = arrFishHnd[m_iTagtSID].position;
						if(v3Check.x>=568f || v3Check.x<=-568f || v3Check.y>=320f || v3Check.y<=-320f) {
							_getTagtFish();
						}
					}
					// A valid target is remembered with its main script ID for _Shoot; a sent shot
					// marks the wait value as -2.
					if(m_iTagtSID!=-1) {
						m_fishTagt = arrFishHnd[m_iTagtSID];
						m_iTagtFishMSID = m_fishTagt.MainScriptID;
						if( _sendShootReq(2) )	// 目標可射擊ACK
							GameData.m_iWaitTagtBlastAck = -2;	// -2 = 發送射擊請求尚未得到ACK
						else Debug.LogError("not send shoot --------------------------------!!!");
					}
					break;
				default:
					_sendShootReq((sbyte)m_arrBarrel[m_iBarrelIndex].m_btType);
					break;
			}	// end switch
		}
	}
	public bool setShootPoint(int dx, int dy, int iBulletID, int iGunID, int iTagtSID) {
		// A duplicate bullet ID is rejected, which keeps a repeated ack from spawning a second
		// bullet.
		if(m_vecBulletID.Contains(iBulletID))
			return false;
		m_vecBulletID.Add(iBulletID);
		// Checked against the current barrel before the switch below; another fort that is not in
		// the fire display records the ID but spawns nothing.
		if(GunID==7) {
			m_vecFireBulletID.Add(iBulletID);
			// 如果對方不在火焰狀態，完全不做串連發射
			if(!isMyFort && !m_FireUICtrl.isNowShowFire)
				return false;
		}
		// The target is the start offset by the server's dx and dy.
		m_v3To.x = m_v3St.x+dx;
		m_v3To.y = m_v3St.y+dy;
		m_v3To.z = 0;
		m_iNewBulletID = iBulletID;
		m_iTagtSID = iTagtSID;
		// The negative values written into m_iWaitTagtBlastAck across these steps mark how far a
		// targeted shot got; _Shoot finally stores the bullet ID.
		if(iGunID==2 && isMyFort) GameData.m_iWaitTagtBlastAck = -3;

		// 新壓制其他砲台
		if(!isMyFort) {
			int iControlLockNum = -1;
			if(iGunID==0 || iGunID==1 || iGunID==2) {
				if(m_iBarrelIndex>=DEF_BARREL_CAN_CHANGE_NUM) iControlLockNum=1;
				else if(m_FireUICtrl.isNowShowFire || m_iBarrelIndex==7) iControlLockNum=2;
				else if(m_FireUICtrl.m_twAlphaUIAll.value>0f) iControlLockNum=3;
			}
			else if(AwardMsgCtrl.isMsgShow(m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.ChainLightning].vecID)) iControlLockNum=4;
			else if(AwardMsgCtrl.isMsgShow(m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Wind].vecID)) iControlLockNum=5;
			else if(AwardMsgCtrl.isMsgShow(m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Bomb].vecID)) iControlLockNum=6;
			
			if(iControlLockNum!=-1) {
				m_iSpToNorCount++;
				// After more than 50 consecutive busy shots, every special state that is still
				// active is forced to finish and the counter restarts; any shot with no reason
				// also resets the counter.
				if(m_iSpToNorCount>DEF_BULLET_REQ_MAX) {
					m_iSpToNorCount = 0;
					m_bLockGun = false;
					Debug.LogWarning("FortID = "+FortID+", force del award!! reason = "
							+iControlLockNum+" !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
					if(m_iBarrelIndex==4) setDrillFinish();
					if(m_iBarrelIndex==3) setElecFinish();
					if(AwardMsgCtrl.isMsgShow(m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.ChainLightning].vecID))
						setChainFinish();
					if(AwardMsgCtrl.isMsgShow(m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Wind].vecID))
						setWindFinish();
					if(AwardMsgCtrl.isMsgShow(m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Bomb].vecID))
						setBombFinish();
					if(m_FireUICtrl.isNowShowFire || m_FireUICtrl.m_twAlphaUIAll.value>0f)
						setFireFinish();
				}
			} else m_iSpToNorCount = 0;
		}	// end if(!isMyFort)
		if(iGunID==2 && isMyFort) GameData.m_iWaitTagtBlastAck = -4;
		// The fort switches to the gun the server reported before rotating and shooting.
		GunID = iGunID;
		if(iGunID==2 && isMyFort) GameData.m_iWaitTagtBlastAck = -41;
		_setRotToShoot();
		return true;
	}
	
	public void setBarrelRot(Vector3 v3To, bool bSetToPos=false) {
		// Targeted barrels never rotate here.
		if(m_arrBarrel[m_iBarrelIndex].m_btType==BarrelID.TARGETED) return;
		if(FortID<2 && v3To.y<m_v3St.y) v3To.y = m_v3St.y;
		if(bSetToPos) m_v3ToThumb = v3To;
		float 	x = v3To.x-m_v3St.x,
				y = v3To.y-m_v3St.y;
		m_v3R = Vector3.zero;
		// 0 degrees points straight up and angles grow clockwise. From start (0, 0) to target
		// (100, 100): Atan2(100, -100) is 135, 90 - 135 = -45, plus 360 gives 315.
		float ang = 90 -(Mathf.Atan2(y, -x)*Mathf.Rad2Deg);
		if(ang<0) ang+=360;
		
		// For FortID 2 and up, angles from 0 to below 90 become 90. For lower IDs, angles over 90
		// up to 180 become 90, and those between 180 and 270 become -90.
		if(FortID>=2) { // 下方巨神兵
			if(ang<90f && ang>=0f) ang = 90f;
			if(ang>270f && ang<0f) ang = -90f;
		} else {		// 上方巨神兵
			if(ang>90f && ang<=180f) ang = 90f;
			if(ang<270f && ang>180f) ang = -90f;
		}
		m_v3R.z = ang;
		m_tfBarrelCntr.localEulerAngles = m_v3R;
	}

	/// <summary>
	/// 在瞄準位置構成後，射出子彈
	/// </summary>
	private void _setRotToShoot() {
		if(m_iBarrelIndex==2 && isMyFort) GameData.m_iWaitTagtBlastAck = -5;
		// Targeted shots fire at once. Electric and drill barrels only turn toward the target.
		// Other barrels turn, play their shoot animation, which calls _Shoot, and play a sound on
		// the local fort.
		switch(m_arrBarrel[m_iBarrelIndex].m_btType) {	// target 在 _sendShootReq才會有，特別處理
			case BarrelID.TARGETED: _Shoot();
			break;
			case BarrelID.ELEC: case BarrelID.DRILL:
				setBarrelRot(m_v3To);	// 面向目的地面
			break;
			default:				// normal
				setBarrelRot(m_v3To);
				m_arrBarrel[m_iBarrelIndex].showShoot(_Shoot);
				if(isMyFort) {
					if(m_iBarrelIndex==(int)BarrelID.FIRE) SndMgr.Play(SndMgr.SE_FIRE_SHOOT, false);
					else SndMgr.Play(SndMgr.SE_SHOOT, false, 1, 0.5f);
				}
			break;
		}
	}

	/// <summary>
	/// 射擊發射，最後階段(創建並發射)，碰撞特殊砲放非組合如鑽頭、閃電這一塊獨立
	/// </summary>
	private void _Shoot() {
		Transform tfBullet = null;
		switch(m_arrBarrel[m_iBarrelIndex].m_btType) {
			case BarrelID.TARGETED:
				// The target's serial ID must be set and inside the handle array.
				if(m_iTagtSID!=-1 && GameData.m_arrFishHnd.Length>m_iTagtSID) {
					if(isMyFort) GameData.m_iWaitTagtBlastAck = -6;
					// The targeted bullet is recreated from the pool if the reference was lost.
					if(m_tfBulletTagt==null) {
						m_tfBulletTagt = OK2_PoolMgr.Instance.CreateBullet(
								(int)BarrelID.TARGETED, m_tfBarrelCntr.localPosition);
						m_btTagtHnd = m_tfBulletTagt.GetComponent<OK2_Bullet_Targeted>();
						m_btTagtHnd.setIsMyFort(isMyFort);
					}
					if(isMyFort) GameData.m_iWaitTagtBlastAck = -7;
					m_btTagtHnd.BulletID = m_iNewBulletID;
					// The local fort reports the hit when firing, with no collision test; the wait
					// value then holds the bullet ID until the ack.
					if(isMyFort) {
						GameData.m_iWaitTagtBlastAck = -8;
						m_vecBlastReqInfo.Clear();
						BlastReqInfo req = new BlastReqInfo();
						req.m_iBulletID = m_iNewBulletID;
						req.m_cBulletType = m_btTagtHnd.DEF_BULLET_TYPE;
						GameData.m_iWaitTagtBlastAck = -12;
						req.m_sBlastInfo.m_vecHitFishInfo.Add(
								_setHitInfo(m_fishTagt.m_fishInfo, m_iTagtFishMSID) );
						m_vecBlastReqInfo.Add(req);
						if(m_bWaitSpBlastAck) {		// 不是特殊砲，但命中特殊魚，要等特殊砲送來再送
							m_vecWaitSpBlastBulletID.Add(m_iNewBulletID);
							m_bWaitSpBlastAck = false;
						}
						GameData.m_iWaitTagtBlastAck = m_iNewBulletID;
						_sendBlastReq();
					}
					// A missing fish handle drops the target instead of shooting.
					OK2_fishHnd fishHnd = GameData.m_arrFishHnd[m_iTagtSID];
					if(fishHnd!=null) {
						m_btTagtHnd.shoot();
						m_arrBarrel[m_iBarrelIndex].showShoot(null);
						_chkUpdTagtXY();
						if(isMyFort) fishHnd.beHit();	// 被打中，動畫切換
					} else {
						m_iTagtSID = -1;
					}
				} else {
					DebugConsole.LogError("鎖定魚SID錯誤! SID = "+m_iTagtSID);
					// For the local fort, a target ID of -1 here is reported as a server data
					// error.
					if(m_iTagtSID==-1 && isMyFort)
						GlobalResource.MainGame.OnServerTimeout(0f, lannelio.GameErrorCode.SERVER_RESPONSE_DATA_ERROR, 
																string.Empty, false);
				}
			break;
			default:
				// Other forts drop bullets beyond DEF_BULLET_SHOW_MAX.
				if(!isMyFort && m_vecMyBullet.Count>=DEF_BULLET_SHOW_MAX) return;	// 子彈上限過濾
				// The muzzle point is converted from the rotated barrel's space into the barrel
				// parent's space, the same way getShootStartPos does it.
				m_tfFishPos.parent = m_tfBarrelCntr;
				m_tfFishPos.localPosition = DEF_BULLET_START_Y;
				m_tfFishPos.parent = m_tfBarrelCntr.parent;
				tfBullet = OK2_PoolMgr.Instance.CreateBullet(m_iBarrelIndex, m_tfFishPos.localPosition);
				// The pool can return null, and then nothing is shot.
				if(tfBullet==null) return;
				OK2_BulletHnd bulletHnd = tfBullet.GetComponent<OK2_BulletHnd>();
				bulletHnd.BulletID = m_iNewBulletID;
				m_vecMyBullet.Add(bulletHnd);
				if((bulletHnd as OK2_Bullet_Fire)!=null)
					m_vecFireBullet.Add(bulletHnd as OK2_Bullet_Fire);

				// The rotation is reapplied before setDXY sends the bullet from the start toward
				// m_v3To.
				m_tfBarrelCntr.localEulerAngles = m_v3R;
				bulletHnd.setDXY(m_v3St, m_v3To.x, m_v3To.y, m_v3R);
			break;
		}	// end switch
	}

	/// <summary>
	/// Chks the remove bulletID.
	/// send is safe, but shoot don't or server isn't ack, remove it, waiting tagt bullet too
	/// </summary>
	/// <param name="ID">Bullet ID</param>
	public void chkRemoveBulletID(int ID) {
		// Removes the ID from both ID lists, and lets the targeted bullet hide if it carries this
		// ID.
		int index = m_vecBulletID.IndexOf(ID);
		if(index>=0) m_vecBulletID.RemoveAt(index);

		index = m_vecFireBulletID.IndexOf(ID);
		if(index>=0) m_vecFireBulletID.RemoveAt(index);

		if(m_btTagtHnd.BulletID==ID)
			m_btTagtHnd.setCanHide();
	}

	public void chkUpdTagtKingIcon(sbyte nowState) {
		// Only when the current icon is one of the five king group IDs, the state picks the icon:
		// 1 to 4 map to the first four, anything else to chain lightning.
		int iIcon = m_barrelTagt.iconID;
		if(m_barrelTagt.iconID!=-1) {
			int id_FISH_COOMANDO_KINGGODZILLA = FishID_Define.FISH_COOMANDO_KINGGODZILLA; //19
			int id_FISH_ARMY_KINGGODZILLA = FishID_Define.FISH_ARMY_KINGGODZILLA;		  //20
			int id_FISH_COOMANDO_IDAKING = FishID_Define.FISH_COOMANDO_IDAKING;			  //21
			int id_SKYSERPENT_KING_TRAGET = FishID_Define.SKYSERPENT_KING_TRAGET;		  //22
			int id_CHAIN_LIGHTING = FishID_Define.CHAIN_LIGHTING;						  //23
			if(iIcon==id_FISH_COOMANDO_KINGGODZILLA ||
				iIcon==id_FISH_ARMY_KINGGODZILLA ||
				iIcon==id_FISH_COOMANDO_IDAKING ||
				iIcon==id_SKYSERPENT_KING_TRAGET ||
				iIcon==id_CHAIN_LIGHTING)
			{
				if(nowState==1) iIcon = id_FISH_COOMANDO_KINGGODZILLA;
				else if(nowState==2) iIcon = id_FISH_ARMY_KINGGODZILLA;
				else if(nowState==3) iIcon = id_FISH_COOMANDO_IDAKING;
				else if(nowState==4) iIcon = id_SKYSERPENT_KING_TRAGET;
				else iIcon = id_CHAIN_LIGHTING;

				if(m_barrelTagt.iconID!=iIcon) {
					m_barrelTagt.iconID = iIcon;
					// The local fort also stores the new icon in GameData.m_cSetLastFishID.
					if(isMyFort) {
						GameData.m_cSetLastFishID = (sbyte)iIcon;
						Debug.LogWarning("更新傳給server的鎖定ID: "+GameData.m_cSetLastFishID);
					}
				}
			} // end if is special
		} // end if(m_barrelTagt.iconID!=-1) {
	}
	private bool _chkInterval(float time) {
		long lNow = System.DateTime.Now.Ticks;
		// Ticks are 100 ns units, so multiplying by 1e-7 gives seconds. With a 0.25 s interval,
		// 3,000,000 elapsed ticks (0.3 s) pass and restart the timer. The timer is shared by all
		// barrels.
		if((lNow-m_lBefTime)*1e-7>=time) {
			m_lBefTime = lNow;
			return true;
		}
		return false;
	}

	private void _chkTagtInScene() {
		// Only for a targeted barrel. An icon of -1 leaves the icon enabled.
		if(m_arrBarrel[m_iBarrelIndex] is OK2_Barrel_Targeted) {
			bool isInScene = true;
			int iconID = m_barrelTagt.iconID;
			if(m_barrelTagt.iconID!=-1) {
				int id_FISH_EMPEROR = FishID_Define.FISH_EMPEROR;			//24
				int id_WITCH_PRINCESS = FishID_Define.WITCH_PRINCESS;		//25
				int id_FISH_QUEEN = FishID_Define.FISH_QUEEN;				//26
				
				if(iconID==id_FISH_EMPEROR ||
					iconID==id_WITCH_PRINCESS ||
					iconID==id_FISH_QUEEN) 
				{
					// The three boss icons act as one group: whichever of emperor, princess or
					// queen is on screen is chosen, in that order; if none is, the icon is
					// disabled.
					if(GlobalResource.TagtListCtrl.isFishInScene(id_FISH_EMPEROR)) {
						iconID = id_FISH_EMPEROR;
					} else if(GlobalResource.TagtListCtrl.isFishInScene(id_WITCH_PRINCESS)) {
						iconID = id_WITCH_PRINCESS;
					} else if(GlobalResource.TagtListCtrl.isFishInScene(id_FISH_QUEEN)) {
						iconID = id_FISH_QUEEN;
					} else {
						isInScene = false;
					}
					
					if(m_barrelTagt.iconID!=iconID) {
						m_barrelTagt.iconID = iconID;
					}
				} else {
					isInScene = GlobalResource.TagtListCtrl.isFishInScene(iconID);
				}
			}
			m_barrelTagt.iconEnable = isInScene;
		} // end if(m_arrBarrel[m_iBarrelIndex] is OK2_Barrel_Targeted) {
	}

	// 鎖定子彈頭對準目標魚
	private void _chkUpdTagtXY() {
		// Aims the targeted bullet at the live fish, or at the last known position of a deleted
		// fish, or at its own start when neither exists.
		if(m_arrBarrel[m_iBarrelIndex] is OK2_Barrel_Targeted)
		if(m_btTagtHnd!=null && m_btTagtHnd.isLife)
		if(m_iTagtSID!=-1 && GameData.m_arrFishHnd.Length>m_iTagtSID)
		if(GameData.m_arrFishHnd[m_iTagtSID]!=null) {
			m_btTagtHnd.setDXY(m_v3TagtSt, GameData.m_arrFishHnd[m_iTagtSID].position, m_v3R);
		} else if(GlobalResource.AllFishMgr.m_dicDelFishInfo.ContainsKey(m_iTagtSID)) {
			m_btTagtHnd.setDXY(m_v3TagtSt,
					GlobalResource.AllFishMgr.m_dicDelFishInfo[m_iTagtSID].Position, m_v3R);
		} else {
			m_btTagtHnd.setDXY(m_v3TagtSt, m_v3TagtSt, m_v3R);
		}
	}
	
	// for special gun
	private List<ControlManager.sFishStatus> _getTypeFish(int TypeID) {
		// A negative type gives an empty list; otherwise live fish of that ID inside the scene
		// with margin 0.
		List<ControlManager.sFishStatus> vec = new List<ControlManager.sFishStatus>();
		if(TypeID>=0) {
			ControlManager.sFishStatus[] fishInfo = GameData.m_arrFishInfo;
			for(int i=0, imax=fishInfo.Length; i<imax; i++) {
				ControlManager.sFishStatus info = fishInfo[i];
				if(info.SerialID==-1) break;
				if( info.ID==TypeID
					&& GameData.isInScene(info.Position, 0)
					&& GameData.m_arrFishHnd[info.SerialID]!=null
					&& GameData.m_arrFishHnd[info.SerialID].isLife)
				{
					vec.Add (fishInfo[i]);
				}
			}
		}
		return vec;
	}
	
	/// <summary>
	/// Lightning and wind icons match by fish kind; any other icon matches by fish ID.
	/// </summary>
	private void _getTagtFish() {
		List<ControlManager.sFishStatus> vec = new List<ControlManager.sFishStatus>();
		ControlManager.sFishStatus[] fishInfo = GameData.m_arrFishInfo;
		for(int i=0, imax=fishInfo.Length; i<imax; i++) {
			ControlManager.sFishStatus info = fishInfo[i];
			if(info.SerialID==-1) break;
			// 特殊魚種比照同種類
			bool isSameType=false;
			if(m_barrelTagt.iconID==GlobalResource.TagtListCtrl.DEF_ID_LIGHTNING &&
				info.FishKind==FishID_Define.KIND_ELEC) isSameType = true;
			else if(m_barrelTagt.iconID==GlobalResource.TagtListCtrl.DEF_ID_WIND &&
				info.FishKind==FishID_Define.KIND_WIND) isSameType = true;
			else if(info.ID==m_barrelTagt.iconID) isSameType = true;
			// 一般魚的Y，最大值
			int maxY = 0;
			// The scene margin is 20 percent of the fish's size entry minus 10; an entry of 150
			// gives 30 - 10 = 20. IDs outside the table use 0 - 10 = -10.
			if(info.ID>=0 && info.ID<OK2_GlobalResource.Instance.AllFishMgr.m_arrFishWH.Length)
				maxY = (int)(OK2_GlobalResource.Instance.AllFishMgr.m_arrFishWH[info.ID]*0.2f);
			// 處理
			if(isSameType
				&& GameData.isInScene(info.Position, maxY-10)
				&& _isFishCanHit(GameData.m_arrFishHnd[info.SerialID]))
			{
				vec.Add (fishInfo[i]);
			}
		}
		// 隨機
		if(vec.Count>=1) {
			int rand = Random.Range(0, vec.Count);
			m_iTagtSID = vec[rand].SerialID;
		} else {
			m_iTagtSID = -1;
		}
	}
	
	/// <summary>
	/// Shows only the selected barrel and scales it from 2 to 1 over DEF_BARREL_CHANGE_TIME.
	/// </summary>
	private void _chgBarrel() {
		if(isMyFort)
			GlobalResource.FortMgr.closeTagtList();	// 關閉目標魚清單
		// 切換砲台
		for(int i=0, imax=m_arrBarrel.Length; i<imax; i++) {
			if(m_arrBarrel[i]==null) continue;
			m_arrBarrel[i].gameObject.SetActive(i==m_iBarrelIndex);
			if(i==m_iBarrelIndex) {
				GameObject goUITw = m_arrBarrel[i].gameObject;
				goUITw.transform.localScale = new Vector3(2f,2f,1f);
				m_twScale = TweenScale.Begin(goUITw, DEF_BARREL_CHANGE_TIME, new Vector3(1f,1f,1f));
				m_twScale.callWhenFinished = "_onChgBarrelOK";
			}
		}
		OK2_Barrel_Nor barrelNor = m_arrBarrel[m_iBarrelIndex];
		barrelNor.init(FortID);
		bool isBetShow=true;		// 鑽頭、閃電使用if(isDefaultBarrel) 才顯示bet
		// Special barrels reset the rotation; the targeted barrel also restores the saved barrel
		// angles and aim points.
		if(barrelNor.m_btType==BarrelID.TARGETED ||
		   barrelNor.m_btType==BarrelID.DRILL ||
		   barrelNor.m_btType==BarrelID.ELEC ||
		   barrelNor.m_btType==BarrelID.FIRE)	// fire中途切換
		{
			if(barrelNor.m_btType==BarrelID.TARGETED) {
				m_tfBarrelCntr.localEulerAngles = m_v3BarrelR;
				m_v3To = m_v3TagtSt;
				m_v3ToThumb = m_v3TagtSt;
			}
			m_v3R.z = 0f;
			// Electric and drill barrels queue their award message with the stored bet and then
			// zero it, so the bet must be set before the switch. They also hide the bet label and
			// barrel button.
			if(barrelNor.m_btType==BarrelID.ELEC) { isBetShow=false;
				OK2_AwardMsgCtrl.AwardMsgType type = OK2_AwardMsgCtrl.AwardMsgType.Elec;
				m_arrMsgInx[(int)type].Add(AwardMsgCtrl.newAwardMsg(
												type,
												m_iElecBet, isMyFort));
				m_iElecBet = 0;
				if(isMyFort)
					GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.SPECIAL_SHOOT);
			}
			if(barrelNor.m_btType==BarrelID.DRILL) { isBetShow=false;
				OK2_AwardMsgCtrl.AwardMsgType type = OK2_AwardMsgCtrl.AwardMsgType.Drill;
				m_arrMsgInx[(int)type].Add(AwardMsgCtrl.newAwardMsg(
												type,
												m_iDrillBet, isMyFort));
				m_iDrillBet = 0;
				if(isMyFort)
					GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.SPECIAL_SHOOT);		// 移除自動射擊按鈕
			}
		}
		
		if(m_txtBet.gameObject.activeInHierarchy != isBetShow)
			m_txtBet.gameObject.SetActive(isBetShow);
		if(m_btnBarrel.gameObject.activeInHierarchy != isBetShow)
			m_btnBarrel.gameObject.SetActive(isBetShow);
	}
	private void _onChgBarrelOK() {	
	}
	#endregion
	#region ===[[[[[ bomb ]]]]]===
	/// <summary>
	/// 300-Collision_Request, Send
	/// </summary>
	/// <param name="iBulletID">bullet ID resource</param>
	public void chkBombCollsion(int iBulletID) {
		// Uses the bomb set by setBombInfo: every hittable fish within its explosion radius is
		// sent as one BOMB request.
		if(isMyFort) {
			m_vecTmpFishInfo = _getCircleCollsion(m_fishBomb.BombEffectPos, m_fishBomb.DEF_EXPLO_R);
			setSendBlastReq(iBulletID, BulletTypeID.BOMB, m_vecTmpFishInfo);
		}
	}
	/// <summary>
	/// Sets the bomb finish.
	/// </summary>
	public void setBombFinish() {
		// Runs once per bomb; clearing m_fishBomb first makes a repeated call do nothing.
		if(m_fishBomb!=null) {
			m_fishBomb = null;
			AwardMsgCtrl.showWin( 	m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Bomb].GetID(),
									m_iWinCredit, -3, isMyFort, null);
			m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Bomb].Remove();
		}
	}
	#endregion
	#region ===[[[[[ drill ]]]]]===
	/// <summary>
	/// Drill callback. A value of 0 or more counts one pending hit packet; -1, the drill exploding,
	/// is not counted. The shot is sent with target -1.
	/// </summary>
	void _onHitToShootReq(int iLocX, int iLocY, sbyte BulletType, int iStX, int iStY, int iCanHitTimes) {
		if(isMyFort) {
			if(iCanHitTimes>=0)	// -1是鑽頭本身爆炸
				m_iSendDrillBlast++;// 鑽頭打到魚，並顯示，然後換新位置
			OK2_Join_Send.Instance.Send_Shoot_Req(
				0, iLocX, iLocY, -1,	// 鑽頭使用
				BulletType, iStX, iStY,
				(sbyte)iCanHitTimes, false);
		}
	}
	private void _chkSendDrillBlast() {
		if(m_bulletDrill!=null) {
			// At most one pending hit is sent per frame, and only while the drill still has bullet
			// IDs to use.
			if(m_iSendDrillBlast>0 && m_bulletDrill.vecBulletID.Count>0) {
				m_iSendDrillBlast--;				// 出連鎖
				_sendDrillHitFish();
			}
			// The explosion request goes first; after it, one hit send runs for each bullet ID the
			// drill still holds at that moment.
			if(m_bSendDrillExploBlast && m_bulletDrill.vecBulletID.Count>0) {	// 出爆炸碰撞
				m_bSendDrillExploBlast=false;
				_sendDrillExploBlast();
				if(m_bulletDrill.vecBulletID.Count>0) {
					// 優先處理爆炸後，繼續進行的可能連鎖送出
					for(int i=0, imax=m_bulletDrill.vecBulletID.Count; i<imax; i++)
						_sendDrillHitFish();
				}
			}
		}
	}
	
	/// <summary>
	/// 送出鑽頭命中魚的碰撞包
	/// </summary>
	private void _sendDrillHitFish() {
		// With no bullet ID available the collected SIDs are kept for a later call. Otherwise
		// every still-live SID goes into one DRILL request and the list is cleared.
		int BulletID = m_bulletDrill.BulletIDToSend;
		if(BulletID==-1) {
			Debug.LogError("get drill bulletID Error!!!!!!!!!!!");
			return;
		}
		m_vecBlastReqInfo.Clear();
		BlastReqInfo req = new BlastReqInfo();
		req.m_iBulletID = BulletID;
		req.m_cBulletType = BulletTypeID.DRILL;
		
		for(int i=0, imax=m_vecDrillHitSID.Count; i<imax; i++) {
			OK2_fishHnd fishHnd = GameData.m_arrFishHnd[m_vecDrillHitSID[i]];
			if(fishHnd!=null && fishHnd.isLife) {
				ControlManager.sFishStatus info = fishHnd.m_fishInfo;
				req.m_sBlastInfo.m_vecHitFishInfo.Add(
						_setHitInfo(fishHnd.m_fishInfo, fishHnd.MainScriptID) );
			}
		}
		m_vecBlastReqInfo.Add(req);
		_sendBlastReq();
		m_vecDrillHitSID.Clear();
	}
	/// <summary>
	/// 鑽頭爆炸時呼叫，標記要送出爆炸碰撞
	/// </summary>
	private void _chkDrillCollsion() {
		// Only raises a flag, so the explosion request is sent from the next Update.
		if(!isMyFort) return;
		m_bSendDrillExploBlast = true;
	}	// end _chkDrillCollsion()
	private bool m_bSendDrillExploBlast;
	
	/// <summary>
	/// Sends the drill explo blast.
	/// </summary>
	private void _sendDrillExploBlast() {
		int BulletID = m_bulletDrill.BulletIDToSend;
		m_vecTmpFishInfo = _getCircleCollsion(m_bulletDrill.position, m_bulletDrill.DEF_EXPLO_R);
		setSendBlastReq(BulletID, BulletTypeID.DRILL_EXPLO, m_vecTmpFishInfo);
	}
	// drill end
	/// <summary>
	/// Shows the drill explo.
	/// </summary>
	public void showDrillExplo() {
		// Plays the drill explosion and calls setDrillFinish when it ends.
		m_bulletDrill.showExplo(setDrillFinish);
	}
	/// <summary>
	/// Ons the battle gear excessive fish get.
	/// </summary>
	private void _onDrillExploToFishGet() {
		OK2_fishHnd[] arrFishHnd = GameData.m_arrFishHnd;
		for(int i=0, imax=m_vecTmpFishInfo.Count; i<imax; i++) {
			// Each fish is picked with a one in two chance and dies with a fixed score of 20 and
			// odds of 2.
			if(Random.Range(0,2)==1) {	// 隨機挑選送出的數量
				ControlManager.sFishStatus info = m_vecTmpFishInfo[i];
				OK2_fishHnd fishHnd = arrFishHnd[info.SerialID];
				setScoreInfo(fishHnd, 20, 2, -1f);	// 分數與倍數
				fishHnd.Die(null, true);
				GlobalResource.PathMgr.SetFishDeath(info.SerialID);
			}
		}
	}
	/// <summary>
	/// Sets the drill finish.
	/// </summary>
	private void setDrillFinish() {
		// The null check makes a repeated finish do nothing. The lock is cleared before GunID so
		// the switch back is accepted.
		if(m_bulletDrill==null) return;
		m_bulletDrill.clear(0f);
		m_bulletDrill = null;
		m_iSendDrillBlast = 0;
		m_bSendDrillExploBlast = false;
		if(isMyFort) GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.MAIN_GAME_NORMAL);
		m_bLockGun = false;
		GunID = m_iBefBarrelInx;
		AwardMsgCtrl.showWin( 	m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Drill].GetID(),
								m_iWinCredit, -3, isMyFort, null);
		m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Drill].Remove();
		
		if(isMyFort) {
			GlobalResource.FortMgr.AwardShootLock = false;
			GlobalResource.MainGame.m_mgsSte = OceanKing2_MainGame.MainGameState.WAIT_USR_SHOOT;
		}
	}
	#endregion
	#region ===[[[[[ electric ]]]]]===
	/// <summary>
	/// Each on-screen hittable fish's origin is converted into the electric barrel's parent space
	/// and tested by that barrel. The result goes out as one ELEC request, even when it is empty.
	/// </summary>
	private void _chkElecCollision(int iBulletID) {
		if( !isMyFort ) return;
		m_vecTmpFishInfo.Clear();

		OK2_fishHnd[] arrFishHnd = GameData.m_arrFishHnd;
		ControlManager.sFishStatus[] arrFishInfo = GameData.m_arrFishInfo;

		for(int i=0, imax=arrFishInfo.Length; i<imax; i++) {
			ControlManager.sFishStatus fishInfo = arrFishInfo[i];
			int SID = fishInfo.SerialID;
			Vector3 v = fishInfo.Position;
			if(SID==-1) break;	// 到畫面外
			if(v.x<-568f || v.x>568f || v.y<-320f || v.y>320f) continue;	// 不在畫面內
			
			OK2_fishHnd fh = arrFishHnd[SID];
			if(!_isFishCanHit(fh)) continue;
			m_tfFishPos.parent = fh.transform;
			m_tfFishPos.localPosition = Vector3.zero;
			OK2_Barrel_Elec barrelElec = m_arrBarrel[m_iBarrelIndex] as OK2_Barrel_Elec;
			m_tfFishPos.parent = barrelElec.transform.parent;
			if(barrelElec.chkCollision(m_tfFishPos.localPosition))
				m_vecTmpFishInfo.Add(fishInfo);
		}
		setSendBlastReq(iBulletID, BulletTypeID.ELEC, m_vecTmpFishInfo);
	}	// end _chkElecCollsion
	
	/// <summary>
	/// Ons the battle gear excessive fish get.
	/// </summary>
	private void _onElecShootToFishGet() {
		OK2_fishHnd[] arrFishHnd = GameData.m_arrFishHnd;
		for(int i=0, imax=m_vecTmpFishInfo.Count; i<imax; i++) {
			// Each fish is picked with a one in two chance, but the last one always dies, and its
			// death callback runs setElecFinish once.
			if(Random.Range(0,2)==1 || i==imax-1 /* 要送最後一條魚 */) {	// 隨機挑選送出的數量
				ControlManager.sFishStatus info = m_vecTmpFishInfo[i];
				OK2_fishHnd fishHnd = arrFishHnd[info.SerialID];
				setScoreInfo(fishHnd, 50, 5, -1f);	// 分數與倍數
				fishHnd.Die(i==imax-1?setElecFinish:(OK2_fishHnd.cbFunc)null, true);
				GlobalResource.PathMgr.SetFishDeath(info.SerialID);
			}
		}
	}
	
	public void setElecFinish() {
		DebugConsole.LogWarning( "setElecFinish");
		if(isMyFort) GlobalResource.UsrCtrlBtn.setStatus(OK2_UsrCtrlBtn.Status.MAIN_GAME_NORMAL);
		// 選結束播放動畫再切換
		OK2_Barrel_Elec barrelElec = m_arrBarrel[m_iBarrelIndex] as OK2_Barrel_Elec;
		barrelElec.setShootAniEnd(_onElecAniEnd);
		AwardMsgCtrl.showWin( 	m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Elec].GetID(),
								m_iWinCredit, -3, isMyFort, null);
		m_arrMsgInx[(int)OK2_AwardMsgCtrl.AwardMsgType.Elec].Remove();
	}
	private void _onElecAniEnd() {
		DebugConsole.LogWarning("_onElecAniEnd[][]");
		// The lock is cleared before GunID so the setter accepts leaving the electric barrel.
		m_bLockGun = false;
		GunID = m_iBefBarrelInx;
		if(isMyFort) {
			GlobalResource.FortMgr.AwardShootLock = false;
			GlobalResource.MainGame.m_mgsSte = OceanKing2_MainGame.MainGameState.WAIT_USR_SHOOT;
		}
	}
	#endregion
	#region ===[[[[[ Button event ]]]]]===
	private void _onBarrelClick(GameObject button) {
		// Cycles through the first min(3, barrel count) barrels; with three normal barrels, index
		// 2 goes to 0. The setter refuses the change while a locked special barrel is active.
		GunID = (m_iBarrelIndex+1)%((DEF_BARREL_CAN_CHANGE_NUM < m_arrBarrel.Length)?
									DEF_BARREL_CAN_CHANGE_NUM:m_arrBarrel.Length);
		_chgBarrel();
	}
	/// <summary>
	/// On list targeted button from umGame.panel.
	/// </summary>
	/// <param name="typeID">Type I.</param>
	public void onListTagtBtn(int typeID) {
		// A held target whose fish type differs from the new icon is dropped, so the next targeted
		// shot picks again.
		m_barrelTagt.iconID = typeID;
		GlobalResource.FortMgr.closeTagtList();	// 關閉目標魚清單
		// 目前持有的目標若不符 重新找新目標
		if(m_iTagtSID>0 && GameData.m_arrFishHnd[m_iTagtSID]!=null &&
			GameData.m_arrFishHnd[m_iTagtSID].m_fishInfo.ID != typeID)
			m_iTagtSID = -1;
	}
	
	public void onShootElec(int BulletID) {
		// Switches to the electric barrel; its shoot animation then calls _chkElecCollision with
		// this bullet ID.
		GunID = (int)BarrelID.ELEC;
		OK2_Barrel_Nor battleGear = m_arrBarrel[m_iBarrelIndex];
		battleGear.showShoot(null, _chkElecCollision, BulletID);
	}
	public void onShootDrill(int canHitTimes, Vector3 BulletStPos) {
		// The current barrel index is used as the bullet type. The drill reports hits through
		// _onHitToShootReq and its explosion through _chkDrillCollsion.
		OK2_Barrel_Nor battleGear = m_arrBarrel[m_iBarrelIndex];
		Transform tfBullet = OK2_PoolMgr.Instance.CreateBullet(m_iBarrelIndex, BulletStPos);
		if(tfBullet==null) return;
		m_bulletDrill = tfBullet.GetComponent<OK2_Bullet_Drill>();
		m_bulletDrill.setIsMyFort(isMyFort);
		m_bulletDrill.setCanHitTimes(canHitTimes, _chkDrillCollsion);
		m_bulletDrill.m_shootReqCB = _onHitToShootReq;
		battleGear.showShoot(null, null);
	}
	#endregion
	#region ===[[[[[ public not unity func ]]]]]===
	public Vector3 getShootStartPos() {
		// Returns the muzzle point in the barrel parent's space, converted through the helper
		// transform as in _Shoot.
		m_tfFishPos.parent = m_tfBarrelCntr;
		m_tfFishPos.localPosition = DEF_BULLET_START_Y;
		m_tfFishPos.parent = m_tfBarrelCntr.parent;
		return m_tfFishPos.localPosition;
	}
	#endregion
}	// end public class OK2_FortCtrl
