/*
 * Shows a king-fish head after a catch, plays an effect, then passes the score to the fort and
 * follows the score display. showEfft picks the sprite and starts the effect. When the effect
 * ends, the loop scale starts and _showScoreToFort runs; it retries each second while no display
 * comes back, then posts an award message. Update follows the display until it stops moving, then
 * schedules clear. clear releases the display, pays any remaining score as coins and returns the
 * head to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OK2_winHeadHnd : MonoBehaviour {
	
	public enum winHeadType{//For Fish !!!
		Taco,
		Crab,
		Lantern,
		Crocodile,
		Dragon
	}
	
	[System.Serializable]
	public class winHeadName{
		public winHeadType	m_Type;
		public string		m_szName;
	}
	
	public	UISprite						m_spt;
	public	TweenScale						m_twScaleLoop;
	public	iG_UISpriteAnimation			m_aniEfft;
	public	TweenScale						m_twScaleHead;
	public 	List<winHeadName>				m_vecHeadNameInfo;
	
	Transform								m_tf;
	
	private	OK2_winScoreHnd					m_winScore;
	[HideInInspector]
	public	OK2_fishHnd.scoreInfo			m_scoreInfo;
	
	private Dictionary<winHeadType , string> m_dicHeadName;
	
	private	readonly float DEF_SHOW_GET_TIME = 3.0f;
	/// <summary>
	/// -1 means no award message is posted; _chkToDelAward resets it to this.
	/// </summary>
	private	int	m_iMsgID = -1;
	private int m_iReCallShowScoreCount;
	
	private winHeadType	m_winHeadType;
	
	void Awake()
	{
		if(m_twScaleLoop == null){
			Debug.LogError("m_twScaleLoop is null");
		}
		if(m_aniEfft == null){
			Debug.LogError("m_aniEfft is null");
		}
		if(m_twScaleHead == null){
			Debug.LogError("m_twScaleHead is null");
		}

		m_tf = transform;
		init();
		m_aniEfft.callWhenFinished	= _onEfftFinish;
		m_scoreInfo					= new OK2_fishHnd.scoreInfo();
		
		m_dicHeadName				= new Dictionary<winHeadType, string>();
		// A type listed twice in the inspector list makes Add throw.
		for(int i = 0 , loop = m_vecHeadNameInfo.Count ; i < loop ; i++){
			m_dicHeadName.Add(m_vecHeadNameInfo[i].m_Type , m_vecHeadNameInfo[i].m_szName);
		}
	}
	
	void Start()
	{
		// Stays disabled until a score display exists; _showScoreToFort enables it.
		if(m_winScore == null){
			this.enabled = false;
		}
	}
	
	void Update()
	{
		if(m_winScore != null){
			// The head follows the display each frame. On the first frame it has not moved, clear
			// is scheduled for 3 seconds later and the award message is timed out.
			if(m_tf.localPosition != m_winScore.transform.localPosition){
				m_tf.localPosition = m_winScore.transform.localPosition;
			}else{
				this.enabled = false;
				Invoke("clear" , DEF_SHOW_GET_TIME);
				
				_chkToDelAward();
			}
		}
	}
	
	public void init()
	{
		m_twScaleLoop.enabled						= false;
		m_aniEfft.enabled							= false;
		m_aniEfft.ResetToBeginning(false);
		m_aniEfft.gameObject.SetActive(false);
		m_twScaleHead.enabled						= false;
		m_twScaleHead.ResetToBeginning();
		
		// Safety timer that clears the head after 60 seconds.
		Invoke("clear" , 60.0f);
	}

	public void clear()
	{
		this.enabled = false;
		if(m_winScore != null){
			m_winScore.clear();
			m_winScore = null;
		}
		
		_chkToDelAward();
		
		init();
		
		if(m_scoreInfo.Score > 0){
			OK2_GlobalResource.Instance.WinShowCtrl.showCoin(m_tf.localPosition , m_scoreInfo.Odds, m_scoreInfo.v3ToPos , m_scoreInfo.hitFort.isMyFort, null);
			m_scoreInfo.Score = 0;
		}
		OK2_PoolMgr.Instance.ClearHead(m_tf , 0);

		// This runs last so it also cancels the 60-second timer that init just scheduled.
		CancelInvoke("clear");
	}
	
	public void showEfft(winHeadType type = winHeadType.Dragon)
	{
		this.enabled = false;
		
		// An unknown type keeps the current sprite.
		if(m_dicHeadName.ContainsKey(type)){
			m_spt.spriteName = m_dicHeadName[type];
		}
		
		m_winHeadType = type;
		if(!m_aniEfft.gameObject.activeInHierarchy){
			m_aniEfft.gameObject.SetActive(true);
		}
		m_aniEfft.ResetToBeginning(false);
		m_aniEfft.enabled = true;
		m_twScaleHead.ResetToBeginning();
		StartCoroutine(_waitToShowHead());
	}
	
	private IEnumerator _waitToShowHead()
	{
		// The head starts scaling 0.8 seconds into the effect.
		yield	return new WaitForSeconds(0.8f);
		m_twScaleHead.enabled				= true;
	}
	
	private void _onEfftFinish()
	{
		if(m_twScaleHead.enabled){
			m_twScaleHead.enabled = false;
		}
		m_twScaleHead.transform.localScale = Vector3.one;
		
		m_twScaleLoop.ResetToBeginning();
		m_twScaleLoop.enabled				= true;
		
		if(m_aniEfft.gameObject.activeInHierarchy){
			m_aniEfft.gameObject.SetActive(false);
		}
		
		m_iReCallShowScoreCount = 0;
		_showScoreToFort();
	}
	
	private void _showScoreToFort()
	{
		CancelInvoke("_showScoreToFort");
		m_winScore = OK2_GlobalResource.Instance.WinShowCtrl.showScore(m_tf.localPosition, m_scoreInfo.Score, m_scoreInfo.Odds, 23, m_scoreInfo.BarrelID, m_scoreInfo.v3ToGetten, m_scoreInfo.hitFort.isMyFort, true , null);
		
		// Counts 0 to 10 allow 11 retries one second apart; after that it continues with a null
		// display, and Update then does nothing.
		if(m_winScore == null && m_iReCallShowScoreCount <= 10){
			m_iReCallShowScoreCount++;
			Invoke("_showScoreToFort" , 1.0f);
			return ;
		}else{
			this.enabled = true;
			// Dragon is the default and also covers winHeadType.Dragon.
			OK2_AwardMsgCtrl.AwardMsgType type = OK2_AwardMsgCtrl.AwardMsgType.Dragon;
			
			switch(m_winHeadType){
			case winHeadType.Taco:
				type = OK2_AwardMsgCtrl.AwardMsgType.Taco;
				break;
			case winHeadType.Crab:
				type = OK2_AwardMsgCtrl.AwardMsgType.Crab;
				break;
			case winHeadType.Lantern:
				type = OK2_AwardMsgCtrl.AwardMsgType.Lantern;
				break;
			case winHeadType.Crocodile:
				type = OK2_AwardMsgCtrl.AwardMsgType.Crocodile;
				break;
			}
			
			// Errors while posting, such as a BarrelID outside the fort list, are logged rather
			// than thrown.
			try{
				m_iMsgID = OK2_GlobalResource.Instance.FortMgr.m_vecFort[m_scoreInfo.BarrelID].AwardMsgCtrl.newAwardMsg(type , 0 , m_scoreInfo.hitFort.isMyFort);
				OK2_GlobalResource.Instance.FortMgr.m_vecFort[m_scoreInfo.BarrelID].m_arrMsgInx[(int)type].Add(m_iMsgID);
			}catch(System.Exception ex){
				Debug.LogError("OK2_winHeadHnd::_showScoreToFort newAwardMsg Err: "+ ex.ToString());
			}
		}
	}

	private void _chkToDelAward()
	{
		// Times out the fort message after 3 seconds and removes the first matching id from the
		// win index list.
		if(m_iMsgID != -1){
			OK2_GlobalResource.Instance.FortMgr.m_vecFort[m_scoreInfo.BarrelID].AwardMsgCtrl.cdToDel(m_iMsgID , DEF_SHOW_GET_TIME);
			
			List<int> vecIndex = OK2_GlobalResource.Instance.FortMgr.m_vecFort[m_scoreInfo.BarrelID].m_arrMsgInx[(int)OK2_AwardMsgCtrl.MsgArrIndex.win].vecID;
			if(vecIndex.Contains(m_iMsgID)){
				vecIndex.RemoveAt(vecIndex.IndexOf(m_iMsgID));
			}
			
			m_iMsgID = -1;
		}
	}
}
