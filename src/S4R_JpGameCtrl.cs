/*
 * Runs the jackpot bonus round as a state machine that Update polls once per frame. Spin4RichStart
 * plays the title, and the title's completion callback sends the start request and enables Update.
 * Each state handler waits for one flag, which a server-ack method or an animation callback sets,
 * then starts the next request or animation and moves m_sStu on. After settlement the round loops
 * back to another start or another pick, or it shows the win panel and waits for Take, then clears
 * and ends in EXIT. Update also lights goal markers and schedules the repeating second pick sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// m_Instance exposes the component as a singleton. Start leaves it disabled until a round begins.
/// </summary>
public class S4R_JpGameCtrl : MonoBehaviour 
{	
	/// <summary>
	/// The declaration order is relied on: onBroadcastJpAck treats NONE, WAIT, WAIT_START_ACK and
	/// WAIT_CLICK as "before a pick's result" by comparing against WAIT_SPIN_ACK.
	/// </summary>
	public enum State{
		NONE = 0,
		WAIT,
		WAIT_START_ACK,
		WAIT_CLICK,
		WAIT_SPIN_ACK,
		WAIT_SHOW_REMAIN_RESULT,
		WAIT_SEND_SETTLE_REQ,
		WAIT_SETTLE_ACK,
		SHOW_YOU_WIN,
		WAIT_TAKE_PRESS,
		EXIT,
	}
	/// <summary>
	/// Assigned in Awake and nulled in OnDestroy, so the most recently awakened controller wins.
	/// </summary>
	private static S4R_JpGameCtrl m_Instance = null;
	public static S4R_JpGameCtrl Instance{
		get{ return m_Instance; }
	}
	private State m_sStu;
	private State m_sPreStu;
	/// <summary>
	/// Becomes true only after _waitTakePressed has run clear, which makes it a completion test for
	/// whoever started the round.
	/// </summary>
	public bool IsJpGameFinish{
		get{ return m_sStu == State.EXIT; }
	}
	
	/// <summary>
	/// Compared with JpGameData.m_iNextStatus in _waitSettleAck. A status other than JP_GAME or
	/// MAIN_GAME matches neither branch, and the state stays WAIT_SETTLE_ACK.
	/// </summary>
	public enum GAME_STATE:int
	{
		MAIN_GAME = 0,
		FREE_GAME,
		BONUS_GAME,
		JP_GAME = 4,
	}
	
	public S4R_JpTitleMgr	m_JpTitleMgr = null;
	public S4R_GoalBarMgr	m_GoalBarMgr = null;
	public S4R_TreasureMgr	m_TreasureMgr = null;
	public S4R_JpBoardMgr	m_JpBoardMgr = null;
	
	public GameObject m_goMainCntr = null;
	
	public S4R_SoundMgr	m_SndMgr = null;
	
	/// <summary>
	/// Index into m_GoalBarMgr.m_vecGoalY of the next goal marker not yet reached. It runs from 0
	/// to 4 and init resets it.
	/// </summary>
	private int m_iWaterLever = 0;
	
	// Pick1 Audio
	private float m_fPick1Timer=1.8f;
	/// <summary>
	/// Set when the first pick sound starts. Update then counts m_fPick1Timer down from 1.8 before
	/// it starts the second pick sound.
	/// </summary>
	private bool m_bPick1Over = false;
	private int m_iAudioCount = 0;
	
	/// <summary>
	/// Countdown length passed to m_CDHnd.StartCD each time picking opens.
	/// </summary>
	private readonly int DEF_CD_TIME = 5;
	private readonly int DEF_FULL_JP_BET_GATE = 100;
	
	/// <summary>
	/// The treasure picked in the current round. While it is non-null, both _onSymbolBtn and
	/// _onCountDownOut ignore further picks. _initFlag clears it.
	/// </summary>
	private S4R_UISymbolHnd m_btnHndClicked;
	// Flag
	private bool m_bRecvStartAck;
	private bool m_bRecvSpinAck;
	private bool m_bRecvSettleAck;
	private bool m_bGoalRollingOK;
	private bool m_bSetScoresMapOK;
	private bool m_bShowYouWinOK;
	private bool m_bWinFullJp;
	private bool m_bTakePressed;
	// Event Function
	private EventDelegate m_evntDlgtScoreEfft;
	
	private S4R_GameData JpGameData;

	public delegate void cbFunc();
	public delegate void cbFuncSpin(int iSelectLocation);
	/// <summary>
	/// Supplied from outside to send server requests. When one is null nothing is sent, but the
	/// state still advances and waits for an ack.
	/// </summary>
	public cbFunc m_sendStartReq;
	public cbFuncSpin m_sendSpinReq;
	public cbFunc m_sendSettleReq;

	void Awake(){
		m_Instance = this;
		
		if(m_GoalBarMgr == null){
			Debug.LogError ("m_GoalBarMgr is null");
		}
		if(m_TreasureMgr == null){
			Debug.LogError ("m_TreasureMgr is null");
		}
		if(m_JpBoardMgr == null){
			Debug.LogError ("m_JpBoardMgr is null");
		}
						
		// The play area stays hidden until _onTitleShow activates it.
		m_goMainCntr.SetActive( false );
		
		// Created once so every score effect reuses the same delegate instance.
		m_evntDlgtScoreEfft = new EventDelegate(_onScoreEfftOK);
	}
	
	/// <summary>
	/// Disabled so Update does not poll until _onTitleShow enables it.
	/// </summary>
	void Start(){ enabled = false;
		JpGameData = S4R_GameData.Instance;
	}
	
	void Update(){
		// NONE, WAIT and EXIT have no handler, so in those states only the goal and sound checks
		// below run.
		switch(m_sStu){
		case State.WAIT_START_ACK:		_waitStartAck();		break;
		case State.WAIT_CLICK:			_waitClick();			break;
		case State.WAIT_SPIN_ACK:		_waitSpinAck();			break;
		case State.WAIT_SHOW_REMAIN_RESULT:		_waitShowRemainResult();	break;
		case State.WAIT_SEND_SETTLE_REQ:	_waitSendSettleReq();			break;
		case State.WAIT_SETTLE_ACK:			_waitSettleAck();				break;
		case State.SHOW_YOU_WIN:			_showYouWin();					break;
		case State.WAIT_TAKE_PRESS:			_waitTakePressed();				break;
		}//end switch
		
		// Goal Level Flag
		if(m_iWaterLever < 4){
			// When the power line's y reaches the next goal, the code plays a cue, moves the award
			// frame to that goal's y and advances the index. Only one goal is checked per frame,
			// so a line that jumps past two goals lights the second one on the next frame.
			if(m_GoalBarMgr.m_pwrHnd.m_tfLineCntr.localPosition.y >= m_GoalBarMgr.m_vecGoalY[m_iWaterLever]){
				m_SndMgr.Play(m_SndMgr.JP_MINI,false,0.8f);
				m_GoalBarMgr.m_goAwardFrame.transform.localPosition = new Vector3(0,(int)m_GoalBarMgr.m_vecGoalY[m_iWaterLever],0);
				m_GoalBarMgr.m_goAwardFrame.SetActive(true);
				m_iWaterLever++;
			}//end if
		}
		//end if
		// Pick1 Altermate Sound
		if(m_bPick1Over){
			// Once 1.8 seconds have passed since the first pick sound, the repeating second pick
			// sound starts and the timer re-arms.
			m_fPick1Timer -= Time.deltaTime;	if(m_fPick1Timer <= 0){
				_onPick2Play();
				m_bPick1Over = false;
				m_fPick1Timer = 1.8f;
			}
		}
	}//end function update
	/*----------------- Public Function -----------------*/
	public void init(){
		// Called from _onTitleShow at every round start, and it resets the goal-marker index and
		// the pick-sound timer.
		m_GoalBarMgr.init();	m_TreasureMgr.init();	m_JpBoardMgr.init();
		m_iWaterLever = 0;
		m_fPick1Timer = 1.8f;	m_bPick1Over = false;
	}//end function init
	
	/// <summary>
	/// Called once Take is pressed. It hides every part, detaches all callbacks and stops Update.
	/// </summary>
	public void clear(){
		m_JpTitleMgr.clear();	m_GoalBarMgr.clear();	m_TreasureMgr.clear();	m_JpBoardMgr.clear();
		m_goMainCntr.SetActive( false );
		// Delete button cb listener
		_rmBtnListener();
		enabled = false;
	}//end function clear
	/*----------------- Game Function -----------------*/
	public void Spin4RichStart(int totalBet){
		// NONE keeps Update idle while the title plays. With the gate of 100, a totalBet of 100
		// sets m_bWinFullJp and 99 does not.
		m_sStu = State.NONE;
		m_bWinFullJp = totalBet >= DEF_FULL_JP_BET_GATE;
		m_JpTitleMgr.showTitle(_onTitleShow);
		m_SndMgr.Play(m_SndMgr.JP_TRANS,false,0.8f);
	}
	
	/// <summary>
	/// The order matters: flags and listeners must be reset before the start request goes out,
	/// because an ack arriving early is only recorded by its flag.
	/// </summary>
	private void _onTitleShow(){
		init();
		_initFlag();
		// Add button cb listener
		_addBtnListener();
		m_goMainCntr.SetActive( true );
		m_JpTitleMgr.fadeOutBk();
		// Send Start Req
		if(m_sendStartReq != null){ m_sendStartReq(); }
		m_sStu = State.WAIT_START_ACK;
		enabled = true;
	}//end function _onTitleShow
	
	/// <summary>
	/// Uses the level to pick the background clip, so JP_BG needs an entry for every level the
	/// server sends. For levels above 0 the button callbacks are detached here; _onSymbolStartOK
	/// re-adds them together with the countdown once the symbols are ready.
	/// </summary>
	private void _waitStartAck(){
		if(m_bRecvStartAck){
			int tmp_JP_Level = JpGameData.m_iCurJPLevel;
			Debug.Log ("JpGameData.m_iCurJPLevel = " + JpGameData.m_iCurJPLevel);
			Debug.Log ("JpGameData.m_iJPTargetScores = " + JpGameData.m_iJPTargetScores);
			// Play JP Music
			m_SndMgr.Play(m_SndMgr.JP_BG[tmp_JP_Level],true,0.8f);
			m_TreasureMgr.m_txtSelectCount.text = "3";
			// Set Goal bar
			m_GoalBarMgr.setGoal(JpGameData.m_iJPTargetScores,tmp_JP_Level,false);
			// Sound Flag : if level 1~ 3
			if(tmp_JP_Level > 0){
				m_SndMgr.Play(m_SndMgr.JP_ARROR,false,0.8f);
			}//end if
			// Symbol fadein
			m_TreasureMgr.setSymbolReady(tmp_JP_Level,(tmp_JP_Level == 0),_onSymbolStartOK);
			if(tmp_JP_Level != 0) {
				_rmBtnListener();
			}
			m_sStu = State.WAIT_CLICK;
		}
	}//end function _waitStartAck
	
	/// <summary>
	/// A pick comes from either a button press or a countdown timeout. The chosen index goes into
	/// the spin request, and the first pick sound arms the delayed second one.
	/// </summary>
	private void _waitClick(){
		if(m_btnHndClicked != null){
			// send spin request with select location
			if(m_sendSpinReq != null){ m_sendSpinReq(m_btnHndClicked.m_index); }
			
			m_SndMgr.Play(m_SndMgr.JP_PICK_1,false,0.8f);
			m_bPick1Over = true;
			m_sStu = State.WAIT_SPIN_ACK;
		}
	}//end function _waitClick
	
	/// <summary>
	/// Opening the treasure starts a callback chain: _onScoreRollingOK, then _onScoreEfftOK, then
	/// _onGoalRollingOK, which sets the flag for the next state.
	/// </summary>
	private void _waitSpinAck(){
		if(m_bRecvSpinAck){
			// Open treasure layre of click index
			m_btnHndClicked.showClickOpen(JpGameData.m_iThisJPScores,_onScoreRollingOK);
			// Set selection counter
			m_TreasureMgr.m_txtSelectCount.text = JpGameData.m_iCurLvRemainingJPTimes + "";
			
			m_sStu = State.WAIT_SHOW_REMAIN_RESULT;
		}
	}//end function _waitSpinAck
	
	/// <summary>
	/// The second argument is true while picks remain on this level.
	/// </summary>
	private void _waitShowRemainResult(){
		if(m_bGoalRollingOK){
			m_TreasureMgr.setScoresMap(JpGameData.m_vecCurLvJPScoresMap, JpGameData.m_iCurLvRemainingJPTimes > 0 ,_onSetMapOK);
			m_sStu = State.WAIT_SEND_SETTLE_REQ;
		}
	}//end function _waitShowRemainResult
	
	private void _waitSendSettleReq(){
		if(m_bSetScoresMapOK){
			if(m_sendSettleReq != null){ m_sendSettleReq(); }
			
			m_sStu = State.WAIT_SETTLE_ACK;
		}
	}//end function _waitSendSettleReq
	
	/// <summary>
	/// If the server keeps the jackpot round and no picks remain, the level is finished and a new
	/// start request fetches the next level. Otherwise picking reopens with a fresh countdown.
	/// </summary>
	private void _waitSettleAck(){
		if(m_bRecvSettleAck){
			if(JpGameData.m_iNextStatus == (int)GAME_STATE.JP_GAME){ // keep JP
				_initFlag();
				
				if(JpGameData.m_iCurLvRemainingJPTimes == 0){
					if(m_sendStartReq != null){ m_sendStartReq(); }	m_sStu = State.WAIT_START_ACK;
				}else{
					m_TreasureMgr.setSymbolBtnStatus(S4R_UISymbolHnd.Status.CAN_CLICK);
					m_TreasureMgr.m_CDHnd.StartCD(DEF_CD_TIME,_onCountDownOut);
					m_sStu = State.WAIT_CLICK;
				}
			}else if(JpGameData.m_iNextStatus == (int)GAME_STATE.MAIN_GAME){ // quit JP
				// Copies the jackpot values and replaces the won type's entry with the final win.
				// For example, type 2 with a win of 500 turns [a,b,c,d] into [a,b,500,d]. A type
				// of -1 leaves the list as it is and plays no win music.
				List<int> lastJpValue = new List<int>();
				JpGameData.m_vecJPValues.ForEach( (i) => { lastJpValue.Add(i); });
				if(JpGameData.m_iFinalWinJPType != -1)lastJpValue[JpGameData.m_iFinalWinJPType] = JpGameData.m_iFinalJPWin;
				m_JpBoardMgr.SetJpValues(lastJpValue);
				// show YOU WIN panel
				m_JpTitleMgr.showYouWin(JpGameData.m_iFinalJPWin,JpGameData.m_iFinalWinJPType,_onShowYouWinOK);
				m_sStu = State.SHOW_YOU_WIN;
				// Play music
				if(JpGameData.m_iFinalWinJPType != -1)m_SndMgr.Play(m_SndMgr.JP_WIN[JpGameData.m_iFinalWinJPType],true,0.8f);
			}
		}
	}//end function _waitSettleAck
	
	/// <summary>
	/// Take is enabled only after the win number has finished rolling.
	/// </summary>
	private void _showYouWin(){
		if(m_bShowYouWinOK){
			m_bTakePressed = false;
			m_JpTitleMgr.setTakeEnable(true);
			m_sStu = State.WAIT_TAKE_PRESS;
		}
	}//end function _showYouWin
	
	/// <summary>
	/// clear runs before EXIT, so IsJpGameFinish turns true only after everything is hidden.
	/// </summary>
	private void _waitTakePressed(){
		if(m_bTakePressed){
			clear();
			m_sStu = State.EXIT;
		}
	}//end function _waitTakePressed
	/*----------------- Recv Server Ack -----------------*/
	public void onRecvStartAck(){ m_bRecvStartAck = true;	}
	public void onRecvSpinAck(){ m_bRecvSpinAck = true;	}
	public void onRecvSettleAck(){ m_bRecvSettleAck = true;	}
	/// <summary>
	/// Before a pick's result or after exit, broadcast values go straight to the board. While a
	/// result and its settlement are in progress they are only logged.
	/// </summary>
	public void onBroadcastJpAck(){
		if(m_sStu < State.WAIT_SPIN_ACK || m_sStu == State.EXIT){
			Debug.LogError("onBroadcastJpAck----------------- " + m_sStu);
			m_JpBoardMgr.SetJpValues(JpGameData.m_vecJPValues,false);
		}else{
			Debug.Log("onBroadcastJpAck----------------- " + m_sStu + ", " + iG_ArrayToStringEx.toString(JpGameData.m_vecJPValues));
		}
	}//end function onBroadcastJpAck
	/****************** private CallBack function ******************/
	// Callback when click a symbol button
	private void _onSymbolBtn(S4R_UISymbolHnd symbolHnd){
		// Accepted only while waiting for a click and before any pick. It stops the countdown and
		// locks every button.
		if(m_sStu == State.WAIT_CLICK  && m_btnHndClicked == null){
			m_TreasureMgr.m_CDHnd.StopCD();
			m_TreasureMgr.setSymbolBtnStatus(S4R_UISymbolHnd.Status.LOCK_Btn);
			m_btnHndClicked = symbolHnd;
		}//end if
	}//end function _onSymbolBtn
	
	/// <summary>
	/// Runs once the symbols have faded in. It opens picking, starts the countdown and re-attaches
	/// the button callbacks.
	/// </summary>
	private void _onSymbolStartOK(){
		m_TreasureMgr.setSymbolBtnStatus(S4R_UISymbolHnd.Status.CAN_CLICK);
		m_TreasureMgr.m_CDHnd.StartCD(DEF_CD_TIME,_onCountDownOut);
		_addBtnListener();
	}//end function _onSymbolStartOK
	
	/// <summary>
	/// On timeout with no pick, it draws random indices until it finds a treasure whose score text
	/// is inactive. Range's upper bound is exclusive, so the index stays within m_vecSymbolHnd.
	/// </summary>
	private void _onCountDownOut(){
		if(m_btnHndClicked == null){
			int chooseTreasure;
			
			do{
				chooseTreasure = UnityEngine.Random.Range(0,m_TreasureMgr.m_vecSymbolHnd.Count);
			}while(m_TreasureMgr.m_vecSymbolHnd[chooseTreasure].m_txtScore.gameObject.activeSelf);
			
			m_TreasureMgr.setSymbolBtnStatus(S4R_UISymbolHnd.Status.LOCK_Btn);
			m_btnHndClicked = m_TreasureMgr.m_vecSymbolHnd[chooseTreasure];
			
			Debug.Log ("chooseTreasure = " + chooseTreasure);
		}
	}//end function _onCountDownOut
	private void _onScoreRollingOK(){
		m_TreasureMgr.showScoreEfft(m_btnHndClicked.m_tf.localPosition,m_evntDlgtScoreEfft);
		m_SndMgr.Play(m_SndMgr.JP_SCORE_1,false,0.8f);
	}//end function _onScoreRollingOK
	
	/// <summary>
	/// Rolls the goal number and the power bar to the accumulated score. The arrow appears once the
	/// target is met on any level except 3; for example, 120 against a target of 100 on level 1
	/// shows it.
	/// </summary>
	private void _onScoreEfftOK(){
		m_TreasureMgr.m_twPosEfft.gameObject.SetActive(false);
		m_GoalBarMgr.rollGoalValue(JpGameData.m_iCurLvAccumulateJPScores,_onGoalRollingOK);
		m_GoalBarMgr.setPower(JpGameData.m_iCurLvAccumulateJPScores,false);
		m_SndMgr.Play(m_SndMgr.JP_SCORE_2,false,0.8f);
		if( JpGameData.m_iCurLvAccumulateJPScores >= JpGameData.m_iJPTargetScores && JpGameData.m_iCurJPLevel != 3 ){
			m_GoalBarMgr.m_GlArrwHnd.showAlphaArrow();
		}
	}//end function _onScoreEfftOK
	
	private void _onGoalRollingOK(){ 
		m_bGoalRollingOK = true;
	}//end function _onGoalRollingOK
	
	private void _onSetMapOK(){ m_bSetScoresMapOK = true; }
	private void _onShowYouWinOK(){ m_bShowYouWinOK = true; }
	private void _onTakePress(){ 
		m_bTakePressed = true; 
		m_SndMgr.StopMusic();
		m_SndMgr.StopSound();
		
	}
	
	/// <summary>
	/// Clears the per-round flags and the current pick. The listeners and m_sStu are left
	/// unchanged.
	/// </summary>
	private void _initFlag(){
		m_bRecvStartAck = false;
		m_bRecvSpinAck = false;
		m_bRecvSettleAck = false;
		m_btnHndClicked = null;
		m_bGoalRollingOK = false;
		m_bSetScoresMapOK = false;
		m_bShowYouWinOK = false;
		m_bTakePressed = false;
	}//end function _initFlag
	
	/// <summary>
	/// Replaces each symbol's press callback and the Take callback, and appends the goal bar's
	/// updater to the board's callback list. _rmBtnListener undoes each of these steps.
	/// </summary>
	private void _addBtnListener(){
		for(int i = 0,imax = m_TreasureMgr.m_vecSymbolHnd.Count;i < imax;++i){
			m_TreasureMgr.m_vecSymbolHnd[i].m_cbOnBtnPressed = _onSymbolBtn;
		}//end for
		
		m_JpTitleMgr.m_cbTakePressed = _onTakePress;
		m_JpBoardMgr.m_vecCB.Add(m_GoalBarMgr.updJpValue);
	}//end function _addBtnListener
	
	private void _rmBtnListener(){
		for(int i = 0,imax = m_TreasureMgr.m_vecSymbolHnd.Count;i < imax;++i){
			m_TreasureMgr.m_vecSymbolHnd[i].m_cbOnBtnPressed = null;
		}//end for
		
		m_JpTitleMgr.m_cbTakePressed = null;
		m_JpBoardMgr.m_vecCB.Remove(m_GoalBarMgr.updJpValue);
	}//end function _rmBtnListener
	
	
	// Pick2 sound
	private void _onPick2Play(){ InvokeRepeating("_onPick2Sound", 0.001f, 0.15f); }
	/// <summary>
	/// Restarts the clip on channel 2 every 0.15 seconds. The counter cancels the repeat once it
	/// exceeds 6, so the clip plays seven times.
	/// </summary>
	private void _onPick2Sound(){
		m_SndMgr.StopSoundbyOrder(2);
		m_SndMgr.PlaySoundByOrder(2,m_SndMgr.JP_PICK_2,0.5f,false);
		m_iAudioCount++; if( m_iAudioCount>6 ) { CancelInvoke("_onPick2Sound"); m_iAudioCount = 0; }
	}//end function _onPick2Sound
	
	/// <summary>
	/// Drops the references and the singleton so Instance is null after destruction.
	/// </summary>
	private void OnDestroy(){
		m_JpTitleMgr = null;
		m_GoalBarMgr = null;
		m_TreasureMgr = null;
		m_JpBoardMgr = null;
		
		m_goMainCntr = null;
		m_SndMgr = null;
		
		m_Instance = null;
	}//end function OnDestroy
}//end class S4R_JpGameCtrl
