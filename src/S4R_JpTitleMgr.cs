/*
 * Shows the jackpot title intro and the win panel with tweens. showTitle stores a callback, resets
 * the tweens, sets up the slot bar buttons and starts the title scale. When that tween ends, a
 * coroutine waits one second and fades the background in, and only then does the stored callback
 * run. fadeOutBk reverses the alpha tween and calls clear once it finishes. showYouWin reactivates
 * the container to show the award word and roll the win amount, and setTakeEnable connects the
 * slot bar's Take button to m_cbTakePressed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class S4R_JpTitleMgr : MonoBehaviour 
{
	public GameObject m_goCntr = null;
	public TweenScale m_twScaleTitle = null;
	public GameObject m_goBKunder = null;
	public TweenAlpha m_twAlphaBk = null;
	
	
	public TweenScale m_twScaleYouWin = null;
	public UISprite m_sptAwardWord = null;
	public IG_NumberAnimation m_numAniWin = null;
	
	/// <summary>
	/// The win type is appended to this prefix, so type 2 gives the sprite name "JpAwardWord_02".
	/// </summary>
	private readonly string DEF_JP_AWARD_WORD_PREFIX = "JpAwardWord_0";
	
	public delegate void cbFunc();
	/// <summary>
	/// setTakeEnable(true) reads this field, so it has to be assigned before Take is enabled.
	/// </summary>
	public TakeBtnClickedCB m_cbTakePressed;
	
	/// <summary>
	/// Optional. While it is null, showTitle and setTakeEnable skip all slot bar button changes.
	/// </summary>
	private IG_SlotBar m_SlotBar;
	public void setSlotBarUI(IG_SlotBar SlotBar)
	{
		m_SlotBar = SlotBar;
	}
	
	private EventDelegate m_evntDlgtBkShow;
	private EventDelegate m_evntDlgtBkHide;
	private cbFunc m_cb;
	
	
	
	void Awake(){
		if(m_goCntr == null){
			Debug.LogError ("m_goCntr is null");
		}
		if(m_twScaleTitle == null){
			Debug.LogError ("m_twScaleTitle is null");
		}
		if(m_twAlphaBk == null){
			Debug.LogError ("m_twAlphaBk is null");
		}
		if(m_twScaleYouWin == null){
			Debug.LogError ("m_twScaleYouWin is null");
		}
		if(m_sptAwardWord == null){
			Debug.LogError ("m_sptAwardWord is null");
		}
		if(m_numAniWin == null){
			Debug.LogError ("m_numAniWin is null");
		}
		
		// The title-finished handler is registered once here. showTitle only resets the tween and
		// enables it.
		m_twScaleTitle.SetOnFinished(_onTitleScaleOK);
		m_twScaleTitle.enabled = false;
		
		m_evntDlgtBkShow = new EventDelegate(_onBkShowOK);
		m_evntDlgtBkHide = new EventDelegate(_onBkHideOK);
		m_twAlphaBk.enabled = false;
		
		m_twScaleYouWin.enabled = false;
		m_twScaleYouWin.ResetToBeginning();
		m_numAniWin.SetTargetNumberNow(0);
		
		m_twAlphaBk.enabled = false;
	}//end func Awake
	
	void Start(){
		enabled = false;
	}
	
	public void init(){

	}
	
	public void clear(){
		
		m_twScaleTitle.enabled = false;
		m_twAlphaBk.enabled = false;
		
		m_goCntr.SetActive(false);
		
		// Cancels a pending background fade if clear runs during the one-second wait.
		StopCoroutine("_waitToShowBk");
		
		m_twScaleYouWin.enabled = false;
		m_twScaleYouWin.ResetToBeginning();
		m_numAniWin.SetTargetNumberNow(0);
			
		setTakeEnable(false);
	}//end func clear
	
	public void showTitle(cbFunc callback){
		m_cb = callback;
		m_twScaleTitle.ResetToBeginning();
		
		// Sets the alpha tween to fade in from 0 to 1. fadeOutBk flips these values for the
		// fade-out.
		m_twAlphaBk.from = 0;	m_twAlphaBk.value = 0;	m_twAlphaBk.to = 1;
		m_twAlphaBk.ResetToBeginning();
		
		m_goBKunder.SetActive(true);
		m_goCntr.SetActive(true);
		
		if(m_SlotBar != null){
			m_SlotBar.SetTakeBtnActive(true);
			m_SlotBar.SetPositiveNegativeBtnsDisable(true);
			m_SlotBar.SetSpinBtnActive(false);
			m_SlotBar.SetAutoSpinBtnActive(false);
			m_SlotBar.SetStartBtnActive(false);
		}
		
		m_twScaleTitle.enabled = true;
	}//end function showTitle
	
	void _onTitleScaleOK(){
		StartCoroutine("_waitToShowBk");
	}//end function _onTitleScaleOK
	
	IEnumerator _waitToShowBk(){
		yield return new WaitForSeconds(1f);
		
		m_twAlphaBk.SetOnFinished(m_evntDlgtBkShow);
		m_twAlphaBk.enabled = true;
		
		// Keeps Take disabled during the intro fade.
		setTakeEnable(false);
	}//end function _waitToShowBk
	
	/// <summary>
	/// Runs the stored callback only after the fade-in completes, so the caller's setup happens
	/// behind a fully opaque background.
	/// </summary>
	void _onBkShowOK(){
		m_twScaleTitle.enabled = false;
		m_twScaleTitle.ResetToBeginning();
		m_goBKunder.SetActive(false);
		if(m_cb != null){ m_cb(); }
	}//end function _onBkShowOK
	
	public void fadeOutBk(){
		m_twAlphaBk.enabled = false;
		
		m_twAlphaBk.from = 1;	m_twAlphaBk.value = 1;	m_twAlphaBk.to = 0;
		m_twAlphaBk.ResetToBeginning();
		
		// Detaches the fade-in handler so the end of the fade-out does not run the title callback
		// a second time.
		m_twAlphaBk.RemoveOnFinished(m_evntDlgtBkShow);
		m_twAlphaBk.SetOnFinished(m_evntDlgtBkHide);
		m_twAlphaBk.enabled = true;
	}//end function fadeOutBk
	
	/// <summary>
	/// clear hides m_goCntr, which is why showYouWin reactivates it.
	/// </summary>
	void _onBkHideOK(){
		clear();
	}//end function _onBkHideOK
	
	/******************** You Win Panel ********************/
	public void showYouWin(int winCredit, int winJpType,FinishRollingCB cb){
		
		if(!m_goCntr.activeInHierarchy) m_goCntr.SetActive(true);
		
		m_sptAwardWord.spriteName = DEF_JP_AWARD_WORD_PREFIX + winJpType;
		
		m_twScaleTitle.ResetToBeginning();
		// The background is set to 0.8 alpha directly, without a tween.
		m_twAlphaBk.value = 0.8f;
		
		m_twScaleYouWin.ResetToBeginning();
		m_twScaleYouWin.enabled = true;
		
		// Converts the credits to cents for display. The caller's callback fires when the number
		// finishes rolling.
		m_numAniWin.SetTargetNumber(iG_RatioCtrl.Instance.CreditToCent(winCredit));
		m_numAniWin.SetFinishRollingCB(cb);
	}//end function showYouWin
	
	/// <summary>
	/// Disabling also detaches the click callback, so presses made while the button is off reach no
	/// handler.
	/// </summary>
	public void setTakeEnable(bool bEnable){
		if(m_SlotBar == null) return;
		
		m_SlotBar.SetTakeBtnDisable(!bEnable);
		m_SlotBar.SetTakeLightActive(bEnable);
		if(bEnable){
			m_SlotBar.SetTakeBtnClickedCB(m_cbTakePressed);
		}
		else{
			m_SlotBar.SetTakeBtnClickedCB(null);
		}
	}//end function setTakeEnable
	
	/// <summary>
	/// Forwards only the press, not the release.
	/// </summary>
	private void _onTakePress(GameObject btn, bool isPressed){ 
		if(isPressed){
			if(m_cbTakePressed != null){ m_cbTakePressed(); }
		}
	}//end function _onTakePress
}//end class S4R_JpTitleMgr
