/*
 * Drives the top bar in lobby mode (m_iMode 0) or game mode (any other value in Start). Start
 * shows or hides the Info, Home, Logout and top-up buttons by mode and by config strings, and
 * caches their UIButton components. Clicks arrive as static flags that Update consumes once per
 * frame, running a handler only when that button isn't disabled, then matching each button's look
 * to the disable fields. Money calls go to the IG_NumberAnimation under "Credit/Number".
 * Settingclick opens or closes the settings panel, picking the lobby or game menu by mode.
 */
using UnityEngine;
using lannelio;

public class IG_TopBar : MonoBehaviour {

	/// <summary>
	/// Mode 0 is lobby. In Start every other value takes the game branch, but Settingclick only
	/// acts on 0 and 1.
	/// </summary>
	public int m_iMode = 1;

	/// <summary>
	/// Config switches read in Start, where the value "0" hides the matching feature: ScoreWeb
	/// hides top-up in the lobby, and Password, CustomerService and Social hide their settings
	/// entries.
	/// </summary>
	string Password = string.Empty;
	string CustomerService = string.Empty;
	string Social = string.Empty;
	string ScoreWeb = string.Empty;

	
	GameObject m_Number;
	/// <summary>
	/// Static, so the mute choice is shared by every top bar and outlives a scene change within the
	/// same run. OnSpeakerClicked flips it and SetSpeakerState applies it.
	/// </summary>
	static bool m_bMusicMute;

	/// <summary>
	/// Other code sets these to true to report a click. Update clears the flag on the next frame
	/// and runs the handler only if that button isn't disabled, so a click made while disabled is
	/// dropped, not queued.
	/// </summary>
	public static bool m_bSpeakerClicked = false;
	public static bool m_bHomeClicked = false;
	public static bool m_bInfoClicked = false;

	UIButton m_HomeUIButton;
	UIButton m_InfoUIButton;
	UIButton m_SpeakerOnUIButton;
	UIButton m_SpeakerOffUIButton;

	bool m_bHomeBtnDisable;
	bool m_bInfoBtnDisable;
	bool m_bSpeakerBtnDisable;

	InfoBtnClickedCB m_InfoBtnClickedCB;
	HomeBtnClickedCB m_HomeBtnClickedCB;

	public GameObject m_social;
	public GameObject m_customerService;
	public GameObject m_systemnewbtn;
	public GameObject m_speaker;
	public GameObject m_history;
	public GameObject m_closebutton;
	public GameObject m_settingBtn;
	public GameObject m_plus;
	public GameObject m_record;
	public GameObject m_Password;
	public UIButton m_LogoutBtn;
	UIButton m_Setting;
	bool m_bSettingDisable;
	/// <summary>
	/// True while the score shows plain credits; CreditClick flips it when switching to and from
	/// the ratio-converted display.
	/// </summary>
	bool OnCreditclick = true;



	public AudioClip s_Webview_open;
	public AudioClip s_close;

	
	bool m_bStart = false;
	/// <summary>
	/// Conversion ratio read in Start and applied by CreditClick to the displayed score.
	/// </summary>
	double sRatio;
	public UILabel m_ScoreLabel;
	public UILabel m_ScoreNumber;
	
	void Start()
	{
		if(m_bStart)
			return;
					
		// Applies the stored mute state first, so the sound managers and the On/Off speaker
		// buttons agree before the menu is used.
		SetSpeakerState();
		
		
		Transform goCredit = gameObject.transform.Find( "Credit" );
		if(goCredit != null)
			goCredit.gameObject.SetActive (true);

		if(m_iMode==0){//Lobby
			Transform goInfoBtn = gameObject.transform.Find("InfoBtn");
			if(goInfoBtn != null){
				goInfoBtn.gameObject.SetActive(false);
				if(m_InfoUIButton == null){
					m_InfoUIButton = goInfoBtn.gameObject.GetComponent<UIButton>();
				}
			}
			Transform goHomeBtn = gameObject.transform.Find("HomeBtn");
			if(goHomeBtn != null){
				goHomeBtn.gameObject.SetActive(false);
				if(m_HomeUIButton == null){
					m_HomeUIButton = goHomeBtn.gameObject.GetComponent<UIButton>();
				}
			}
			// m_LogoutBtn is assigned in the Inspector and isn't null-checked, so it must be set
			// in both modes.
			m_LogoutBtn.gameObject.SetActive(true);
		}
		else{//Game
			Transform goInfoBtn = gameObject.transform.Find("InfoBtn");
			if(goInfoBtn != null){
				goInfoBtn.gameObject.SetActive(true);
				if(m_InfoUIButton == null){
					m_InfoUIButton = goInfoBtn.gameObject.GetComponent<UIButton>();
				}
			}
			Transform goHomeBtn = gameObject.transform.Find("HomeBtn");
			if(goHomeBtn != null){
				goHomeBtn.gameObject.SetActive(true);
				if(m_HomeUIButton == null){
					m_HomeUIButton = goHomeBtn.gameObject.GetComponent<UIButton>();
				}
			}
			Transform goSetting = gameObject.transform.Find("Setting");
			if(goSetting != null && m_Setting == null){
				m_Setting = goSetting.gameObject.GetComponent<UIButton>();
			}
			m_systemnewbtn.SetActive(false);
			m_LogoutBtn.gameObject.SetActive(false);
		}

		m_speaker.SetActive(false);

		ScoreWeb = lannelio.GameConfig_IG.instance.GetScoreWeb();
		Password = lannelio.GameConfig_IG.instance.GetPassword();
		CustomerService = lannelio.GameConfig_IG.instance.GetCustomerService();
		Social = lannelio.GameConfig_IG.instance.GetSocial();
		
		
		if(m_iMode==0){
			if(ScoreWeb == "0"){
				m_plus.SetActive(false);
				// Found by a scene-wide path rather than under this bar, and expected to exist
				// whenever the lobby's ScoreWeb is "0".
				GameObject Creditbg = GameObject.Find("Credit/CreditBg");
				Creditbg.GetComponent<UIButton>().isEnabled = false;
			}
		}
		else{
			// In game mode the top-up button is hidden whatever ScoreWeb says.
			m_plus.SetActive(false);
		}

		sRatio = lannelio.GameConfig_IG.instance.GetRatio();
		
	}

	/// <summary>
	/// Runs the same setup as Start on demand, for callers that need the buttons cached and the
	/// mode applied before Unity calls Start.
	/// </summary>
	public void ForceStart()
	{
		Start();
	}
	
	
	void Update()
	{
		
		if (m_bSpeakerClicked)
		{
			m_bSpeakerClicked = false;
			if (!m_bSpeakerBtnDisable)
			{
				OnSpeakerClicked();		
			}
		}		
			
		if(m_bHomeClicked)
		{
			m_bHomeClicked = false;
			if (!m_bHomeBtnDisable)
			{
				OnHomeBtnClicked();			
			}
		}				
		if(m_bInfoClicked)
		{
			m_bInfoClicked = false;
			if (!m_bInfoBtnDisable)
			{
				OnInfoBtnClicked();
			}			
		}

		// Re-applied every frame, so other code that re-enables these buttons is overridden by the
		// disable fields. If m_HomeUIButton was never cached, the return here also skips the Info
		// and speaker syncing for that frame.
		if (m_bHomeBtnDisable)
		{
			if (m_HomeUIButton == null)
				return;
			m_HomeUIButton.isEnabled = false;
		}
		else
		{
			if (m_HomeUIButton == null)
				return;
			
			if (m_HomeUIButton.isEnabled == false)
			{
				m_HomeUIButton.isEnabled = true;
			}
		}
		
		// Unlike the Home button this isn't null-checked, so m_InfoUIButton must have been cached
		// by Start.
		if (m_bInfoBtnDisable)
		{
			m_InfoUIButton.isEnabled = false;
		}
		else
		{
			if (m_InfoUIButton.isEnabled == false)
			{
				m_InfoUIButton.isEnabled = true;
			}			
		}

		// The component's enabled flag is switched off as well as the visual state, so the speaker
		// buttons stop reacting until they are restored.
		if (m_bSpeakerBtnDisable)
		{
			m_SpeakerOnUIButton.SetState(UIButtonColor.State.Disabled, true);
			m_SpeakerOffUIButton.SetState(UIButtonColor.State.Disabled, true);

			m_SpeakerOnUIButton.enabled = false;
			m_SpeakerOffUIButton.enabled = false;			
		}
		else
		{
			// Restoring happens only when the On button reports not enabled, so it runs once after
			// a disable instead of every frame.
			if (m_SpeakerOnUIButton.isEnabled == false)
			{
				m_SpeakerOnUIButton.SetState(UIButtonColor.State.Normal, true);
				m_SpeakerOffUIButton.SetState(UIButtonColor.State.Normal, true);
				
				m_SpeakerOnUIButton.enabled = true;
				m_SpeakerOffUIButton.enabled = true;				
			}
		}

	}
	
	/// <summary>
	/// The Set* money methods do nothing when "Credit/Number" or its IG_NumberAnimation is missing.
	/// The Add* methods and SetFinishRollingCB below use the result without checking, so they need
	/// it present.
	/// </summary>
	public void SetMoneyNow(int iMoney)
	{
		IG_NumberAnimation goMoneyAnimation = GetMoneyAnimation();
		if(goMoneyAnimation != null)
			goMoneyAnimation.SetTargetNumberNow(iMoney);
	}
	
	public void SetMoney(int iMoney)
	{
		
		IG_NumberAnimation goMoneyAnimation = GetMoneyAnimation();
		if(goMoneyAnimation != null)
			goMoneyAnimation.SetTargetNumber(iMoney);		
	}
	
	public void SetMoneyRollingTime(double dRollingTime)
	{
		IG_NumberAnimation goMoneyAnimation = GetMoneyAnimation();
		if(goMoneyAnimation != null)
			goMoneyAnimation.SetRollingTime(dRollingTime);		
	}
	
	public void AddMoneyNow(int iAddMoney)
	{
		IG_NumberAnimation goMoneyAnimation = GetMoneyAnimation();
		goMoneyAnimation.AddTargetNumberNow(iAddMoney);
	}
	public void AddMoney(int iAddMoney)
	{
		IG_NumberAnimation goMoneyAnimation = GetMoneyAnimation();
		goMoneyAnimation.AddTargetNumber(iAddMoney);
	}
	
	public void SetFinishRollingCB(FinishRollingCB cb)
	{
		IG_NumberAnimation goMoneyAnimation = GetMoneyAnimation();
		goMoneyAnimation.SetFinishRollingCB(cb);
	}
	
	
	
	/// <summary>
	/// Caches the "Credit/Number" GameObject on the first successful lookup and retries the lookup
	/// while it is missing. The component itself is fetched on every call.
	/// </summary>
	IG_NumberAnimation GetMoneyAnimation()
	{
		IG_NumberAnimation goMoneyAnimation = null;
		if (m_Number == null)
		{
			Transform t = gameObject.transform.Find("Credit/Number");
			if (t != null)
				m_Number = t.gameObject;
		}
		
		if (m_Number != null)
			goMoneyAnimation = m_Number.GetComponent<IG_NumberAnimation>();
		
		return goMoneyAnimation;
		
	}
	
	void OnSpeakerClicked()
	{
		m_bMusicMute = !m_bMusicMute;
		SetSpeakerState();
	}
	
	/// <summary>
	/// Mute is pushed to SoundManager only when a ClientNetwork instance exists, but the buttons
	/// are updated regardless. Exactly one of OnBtn and OffBtn is shown: OnBtn when sound is on,
	/// OffBtn when muted.
	/// </summary>
	void SetSpeakerState()
	{
		if (ClientNetwork.IsInstanceExist())
		{
			SoundManager.Instance().SetSoundMute(m_bMusicMute);
			SoundManager.Instance().SetMusicMute(m_bMusicMute);
		}
		
		Transform speaker=null;
		speaker = gameObject.transform.Find("Setting/Speaker");
		if (speaker != null)
		{
			GameObject goSpeaker = speaker.gameObject;
			goSpeaker.SetActive(true);
			
			Transform goOnBtn = goSpeaker.transform.Find("OnBtn");
			
			if (goOnBtn != null)
			{
				if (m_SpeakerOnUIButton == null)
				{
					m_SpeakerOnUIButton = goOnBtn.gameObject.GetComponent<UIButton>();
				}
				
				if (m_bMusicMute)
					goOnBtn.gameObject.SetActive(false);
				else
					goOnBtn.gameObject.SetActive(true);
			}
			
			Transform goOffBtn = goSpeaker.transform.Find("OffBtn");
			
			if (goOffBtn != null)
			{
				if (m_SpeakerOffUIButton == null)
				{
					m_SpeakerOffUIButton = goOffBtn.gameObject.GetComponent<UIButton>();
				}
				
				if (m_bMusicMute)
					goOffBtn.gameObject.SetActive(true);
				else
					goOffBtn.gameObject.SetActive(false);
				
			}
		}
	}
	
	public void SetAllBtnsDisable(bool bDisable)
	{
		SetHomeBtnDisable(bDisable);
		SetInfoBtnDisable(bDisable);
		SetSpeakBtnDisable(bDisable);
		SetSettingDisable(bDisable);
	}
	
	public void SetHomeBtnDisable(bool bDisable)
	{		
		// The GameApp flag is written only on an actual change, so repeated calls with the same
		// value leave it alone.
		if (m_bHomeBtnDisable != bDisable)
		{
			m_bHomeBtnDisable = bDisable;
			GameApp.m_bGameInProcessingByHomeBtn = bDisable;
		}
	}
	
	public void SetInfoBtnDisable(bool bDisable)
	{		
		m_bInfoBtnDisable = bDisable;
	}
	
	public void SetSpeakBtnDisable(bool bDisable)
	{		
		m_bSpeakerBtnDisable = bDisable;
	}
	public void SetSettingDisable(bool bDisable)
	{
		if(m_Setting == null)
		{
			Transform goSetting = gameObject.transform.Find("Setting");
			if(goSetting != null){
				m_Setting = goSetting.gameObject.GetComponent<UIButton>();
			}
			
			
		}
		if(m_Setting != null)
		{
			// Disabling closes the game settings menu first, even when the bar is in lobby mode.
			if(bDisable){
				SettingGameMeun(false);
				m_Setting.isEnabled = false;
			}
			else{
				m_Setting.isEnabled = true;
			}
		}
		
	}

	/// <summary>
	/// Runs the registered callback and the click sound before asking ClientNetwork to return to
	/// game selection.
	/// </summary>
	void OnHomeBtnClicked()
	{				
		if(m_HomeBtnClickedCB != null)
			m_HomeBtnClickedCB();
		
		if (SoundManager.Instance() != null)
		{
			AudioClip soundBtnClicked = SoundManager.Instance().GetSoundFromDic(IG_ResourceLoad.SOUND_SYSTEM_DEF_BTN_CLICKED);
			if (soundBtnClicked != null)
				SoundManager.Instance().PlaySoundByOrder(soundBtnClicked, 0, false);
		}

		ClientNetwork.Instance.OnReturnSelectGame();
	}
	
	public void SetHomeBtnClickedCB(HomeBtnClickedCB cb)
	{
		this.m_HomeBtnClickedCB = cb;
	}

	void OnInfoBtnClicked()
	{		
		if(m_InfoBtnClickedCB != null)
			m_InfoBtnClickedCB();
	}
	
	public void SetInfoBtnClickedCB(InfoBtnClickedCB cb)
	{
		this.m_InfoBtnClickedCB = cb;
	}


	public void SettingButton(){
		AudioClip soundBtnClicked = SoundManager.Instance().GetSoundFromDic(IG_ResourceLoad.SOUND_SYSTEM_DEF_BTN_CLICKED);
		if (soundBtnClicked != null)
			SoundManager.Instance().PlaySoundByOrder(soundBtnClicked, 0, false);

		Settingclick(true);
	}

	/// <summary>
	/// true opens the menu and false closes it. Modes other than 0 and 1 do nothing.
	/// </summary>
	public void Settingclick(bool _tf){
		switch(m_iMode){
		case 0:
			SettingLobbyMeun(_tf);
			break;
		case 1:
			SettingGameMeun(_tf);
			break;
		}
	}

	void SettingLobbyMeun(bool _tf){
		m_speaker.SetActive(_tf);
		
		
		// These hides are never undone when the menu closes, so a feature switched off by config
		// stays hidden.
		if(CustomerService == "0"){
			m_customerService.SetActive(false);
		}
		if(Social == "0"){
			m_social.SetActive(false);
		}
		
		m_closebutton.SetActive(_tf);
		m_record.SetActive(_tf);

		// The record button is unavailable on a free-play login.
		m_record.GetComponent<UIButton>().isEnabled	= !LoginStage.m_bFreePlayLogin;
		
		
		// The settings button stays disabled while its menu is open, so the menu can't be opened
		// twice. Closing the menu passes false and re-enables it.
		m_settingBtn.GetComponent<UIButton>().isEnabled = !_tf;
		
		
		if(Password == "0"){
			m_Password.SetActive(false);
		}
	}

	void SettingGameMeun(bool _tf){
		m_speaker.SetActive(_tf);
		m_history.SetActive(_tf);
		m_history.GetComponent<UIButton>().isEnabled = !LoginStage.m_bFreePlayLogin;




		m_closebutton.SetActive(_tf);
		m_settingBtn.GetComponent<UIButton>().isEnabled = !_tf;
	}
		
	public void CloseButton(){
		if (s_close != null)
			SoundManager.Instance().PlaySoundByOrder(s_close, 0, false);

		Settingclick(false);
	}

	public void OpenGameHistory(){
		if(s_Webview_open != null)
			SoundManager.Instance().PlaySoundByOrder(s_Webview_open, 0, false);

		CallWebview.Instance.GameHistoryWebview();
	}

	public void OpenLobbyHistory(){
		if(s_Webview_open != null)
			SoundManager.Instance().PlaySoundByOrder(s_Webview_open, 0, false);
	
		CallWebview.Instance.LobbyHistoryWebview();
	}
	/// <summary>
	/// Opens the link only in lobby mode.
	/// </summary>
	public void OpenURL(){
		if(m_iMode == 0){
			Application.OpenURL("https://mobile.example/");
		}
	}
	/// <summary>
	/// Acts only when the config allows currency switching. For example, with a number of 1000 and
	/// sRatio 0.25, the first click shows "250" and sets the ratio and the "F" format on the
	/// animation. The next click shows "1000" with ratio 1 and "F0".
	/// </summary>
	public void CreditClick(){
		bool RateSwitch = lannelio.GameConfig_IG.instance.OpenChangeCurrency();
		
		if(RateSwitch){
			if(OnCreditclick){
				m_ScoreLabel.text = lannelio.CommonStringTable.instance.GetMsg(lannelio.CommonStringTable.LOBBY_SCORE_MYR_TEXT);

				OnCreditclick = false;

				m_ScoreNumber.text = m_ScoreNumber.GetComponent<IG_NumberAnimation>().GetNumber() * sRatio +"";
				m_ScoreNumber.gameObject.GetComponent<IG_NumberAnimation>().SetRatio(sRatio);
				m_ScoreNumber.gameObject.GetComponent<IG_NumberAnimation>().SetNumDisplayType("F");
			}
			else{
				m_ScoreLabel.text = lannelio.CommonStringTable.instance.GetMsg(lannelio.CommonStringTable.LOBBY_SCORE_TEXT);

				OnCreditclick = true;
				m_ScoreNumber.text = m_ScoreNumber.GetComponent<IG_NumberAnimation>().GetNumber()+"";
				m_ScoreNumber.gameObject.GetComponent<IG_NumberAnimation>().SetRatio(1);
				m_ScoreNumber.gameObject.GetComponent<IG_NumberAnimation>().SetNumDisplayType("F0");
			}
		}
	}
}
