/*
 * Runs the game lobby screen: it moves the lobby panels off-screen and checks the user client's
 * connection. Only when logged in does it bring them back, start lobby music, show the credit and
 * send a one-time device report. Update then polls the user client for money changes and
 * ClientNetwork for pending top-bar events, clearing each flag after handling it. Static
 * page-number helpers keep the chosen lobby page across scenes within a range of 1 to 5, and the
 * top bar calls back into the agreement and password pages.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class LobbyController : MonoBehaviour 
{
    static public void ResetLobbyPageNumber()
    {
        SetLobbyPageNumber(1);
    }

    /// <summary>
    /// Values outside 1 to 5 are ignored, so 0 or 6 leaves the current page unchanged.
    /// </summary>
    static public void SetLobbyPageNumber(int iTargetLobbyPageNumber)
    {
        if(iTargetLobbyPageNumber > 0 && iTargetLobbyPageNumber <= m_iMaxLobbyPageNumber)
        {
            m_iCurrentLobbyPageNumber = iTargetLobbyPageNumber;
        }
    }

    static public int GetLobbyPageNumber()
    {
        return m_iCurrentLobbyPageNumber;
    }

    
    /// <summary>
    /// Static, so the chosen page survives scene reloads; it starts at 1.
    /// </summary>
    static private int m_iCurrentLobbyPageNumber = 1;
    private const int m_iMaxLobbyPageNumber = 5;

	[SerializeField]//GameLobby
	private GameObject m_lobby_panel2;

    [SerializeField]//GameLobby
	private GameObject m_agreement_page;

    [SerializeField]//GameLobby
	private GameObject m_topBarLogo;

    [SerializeField]//GameLobby
	private GameObject m_topBar;

    [SerializeField]//GameLobby
	private GameObject m_userName;
    
    [SerializeField]//GameLobby
    private GameObject m_PWPage;

    [SerializeField]//GameLobby
    private GameObject m_BottomBar;


    [SerializeField]//GameLobby
	private GameObject m_loading;

    [SerializeField]//GameLobby
    private GameObject m_NewsPage;
    
    private Bralefen.User.IUserClient m_userClient;
    
    private AudioClip m_bgm;
    private AudioClip m_bgmTmp;


    string m_sDeviceSerial = string.Empty;

    string m_sDeviceLogUserName = string.Empty;


    void Awake()
    {
  	    // Caps rendering at 30 frames per second and runs fixed updates 50 times per second.
  	    Application.targetFrameRate = 30;
   	    Time.fixedDeltaTime = 0.02f;
        // The agreement page is shown on entry.
        m_agreement_page.SetActive(true);
    }

	private bool m_bFindAllUI = false;
    // Use this for initialization
    void Start()
    {
		// Releases one level of the screen-sleep lock; the lobby download buttons push one when
		// they start a download.
		iG_ScreenSleepCtrl.Instance.PopScreenLockPrevent();
        InitUserName();
        m_igBottomBar = m_BottomBar.GetComponent<IG_BottomBar>();
        m_igTopBar = m_topBar.GetComponent<IG_NTopBar>();
        m_igTopBar.SetAgreementBtnCB(this.OnAgreementPage);
        m_igTopBar.SetPWBtnCB(this.OnPwPage);
        // Clears the downloading flag that blocks the lobby buttons.
        GameApp.m_bGameDownloading = false;

        // trick to Hide Money ui first
        Vector3 lobby_localPos = m_lobby_panel2.transform.localPosition;
        Vector3 mainPanel_localPos = this.gameObject.transform.localPosition;
        // Both panels move 10000 units right, with y and z set to 0, so nothing shows until login
        // is confirmed; they return to their saved positions only on the logged-in path.
        this.gameObject.transform.localPosition = new Vector3(mainPanel_localPos.x + 10000, 0.0f, 0.0f);
        m_lobby_panel2.transform.localPosition = new Vector3(lobby_localPos.x + 10000, 0.0f, 0.0f);


        //! Stage - Lobby connect to (network server and get userdata)
        //! 1). Old Method : Connect to network server and get user data
        //! 2). Client method ->

        // get access to user client to get accoutn data
        m_userClient = ClientNetwork.Instance.m_userClient;


        bool isLogined = false;
        // When m_bCheckNetwork is set, the connection check is skipped and the user counts as
        // logged in. Otherwise a missing or disconnected client sends a kicked user back to login
        // and shows anyone else a critical message whose confirm quits.
        if (ClientNetwork.Instance.m_bCheckNetwork == false)
        {
            if (m_userClient == null ||
                m_userClient.IsConnected() == false)
            {
                if (m_userClient != null && m_userClient.disconnectReason == Bralefen.Types.UserDisconnectReason.MASTER_KICKED)
                {
                    ReturnLoginScene();
                }
                else
                {
                    TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.DISCONNECTED_NETWORK_FAILED), (TopViewModel.TopMenuEventDelegate)this.Quit);
                }
            }
            else
            {
                isLogined = true;
            }
        }
        else
        {
            isLogined = true;
        }

        if (isLogined == true)
        {
            // recover game lobby panel caummera position
            this.gameObject.transform.localPosition = mainPanel_localPos;
            m_lobby_panel2.transform.localPosition = lobby_localPos;          

            //! bgm
            m_bgm = Resources.Load("Sounds/LobbyBg") as AudioClip;
            m_bgmTmp = Resources.Load("Sounds/background2") as AudioClip;
            // The sound listener and music are set only when the engine instance exists; music
            // also needs its clip to have loaded.
            if (GameEngine.Instance() != null)
            {
                GameEngine.Instance().SetSoundListener(Camera.main.GetComponent<AudioListener>());
            }
            if (m_bgm != null &&
                GameEngine.Instance() != null)
            {
                lannelio.SoundManager.Instance().SetMusicVolume(0.5f);
                GameEngine.Instance().PlayMusic(m_bgm);
                
            }

            // now display it
            SetMoney(m_iCurrentMoney);// set credit, also set credit location x to fit the "Credit Label"            

            if (m_userClient != null)
            {
                // The account id is cast to int for the device log.
                SendDeviceLog((int)m_userClient.accountId.id, m_userClient.userName);
            }
        }
        
        // Logo and agreement text are set up whether or not login succeeded.
        this.InitTopBarLOGO();

		this.InitAgreementPage();
    }

    void OnPwPage()
    {
        m_PWPage.GetComponent<IG_ChaPW>().ShowChangePWScreen();
    }
    void OnAgreementPage()
    {
        // The scroll view is reset before showing, so the agreement reopens at its top.
        Transform agreement_Scroll = m_agreement_page.transform.Find("Scroll View");
        UIScrollView agreement_Scroll_view = agreement_Scroll.gameObject.GetComponent<UIScrollView>();
        agreement_Scroll_view.ResetPosition();
        m_agreement_page.SetActive(true);
    }

    private void InitUserName()
    {
		if(ClientNetwork.Instance.m_userClient != null)
		{
			string sMemberUserName = ClientNetwork.Instance.m_userClient.userName;
			UILabel userLabel = m_userName.GetComponent<UILabel>();
			userLabel.text = "ID : " + sMemberUserName;
			// The name label is hidden for free-play logins.
			m_userName.SetActive(!LoginStage.m_bFreePlayLogin);
		}
		else
		{
			m_userName.SetActive(false);
		}
        
    }

    private void InitTopBarLOGO()
    {
		if(m_topBarLogo != null)
		{
			Vector3 topBarLogo_ret = m_topBarLogo.transform.localPosition;

			int topBarLogo_posX = lannelio.GameConfig_IG.instance.GetLobbyTopBarLogoPosX();
			int topBarLogo_posY = lannelio.GameConfig_IG.instance.GetLobbyTopBarLogoPosY();

			m_topBarLogo.transform.localPosition = new Vector3((float)topBarLogo_posX, (float)topBarLogo_posY, topBarLogo_ret.z);
			UITexture topBarLogotTexture = m_topBarLogo.GetComponent<UITexture>();
			// Resizes the texture widget to its image's native size after moving it to the
			// configured position.
			topBarLogotTexture.MakePixelPerfect();
		}
		
    }

    private void InitAgreementPage()
    {
        GameObject agreementMsg = m_agreement_page.GetComponent<AgreementPageControl>().m_agreementMsg;
        if(agreementMsg != null)
        {
            string sContent = lannelio.AgreementMsg.instance.GetAgreementMsgContent();
            UILabel agreementMsgLabel = agreementMsg.GetComponent<UILabel>();
            agreementMsgLabel.text = sContent;
            // Placeholders %AgentName and %AgreementSpec in the configured text are replaced with
            // values from the game config.
            agreementMsgLabel.text = agreementMsgLabel.text.Replace("%AgentName", lannelio.GameConfig_IG.instance.GetAgentName());

			string sAgreementSpec = lannelio.GameConfig_IG.instance.GetAgreementSpec();
			agreementMsgLabel.text = agreementMsgLabel.text.Replace("%AgreementSpec", sAgreementSpec);
       }
    }
    
    
    void OnDestroy()
    {
        if (GameEngine.Instance() != null)
        {
            // Stops the lobby music when leaving the scene.
            GameEngine.Instance().RemoveMusic();
        }
    }
    private int m_iCurrentMoney;

	void Update()
	{
		// The credit label is refreshed only when the client's money differs from the last value
		// shown.
		if(m_userClient != null && m_iCurrentMoney != m_userClient.money)
		{
			m_iCurrentMoney = m_userClient.money;
			SetMoney(m_iCurrentMoney);
		}
       // A pending credit event goes to SetS4R when it came as a board notice and to SetS4RNow
       // otherwise; both flags are then cleared so each event is handled once.
       if( ClientNetwork.Instance.getS4RMoney == true ) {
            if( ClientNetwork.Instance.getBoardS4R == true ) {
                m_igTopBar.SetS4R();
            }
            else {
                m_igTopBar.SetS4RNow();
            } 
            ClientNetwork.Instance.getS4RMoney = false;
            ClientNetwork.Instance.getBoardS4R = false;
        }
        // Jackpot events work the same way: a broadcast one calls SetGameJP(false), a direct one
        // SetGameJP(true).
        if( ClientNetwork.Instance.m_bisGetGameJP == true ) {
            if( ClientNetwork.Instance.m_bisGetBroadGameJP == true ) {
                m_igTopBar.SetGameJP(false);                
            }
            else {
                m_igTopBar.SetGameJP(true);
            }
            ClientNetwork.Instance.m_bisGetGameJP = false ;
            ClientNetwork.Instance.m_bisGetBroadGameJP = false ;
        }
	}

    #region [ShowValue]
    void SetMoney( int iMoney )
    {
        m_igTopBar.SetMoneyNow(iMoney);
    }
    #endregion [ShowValue]

    #region [Lobby View]
    private IG_NTopBar m_igTopBar;
    private IG_BottomBar m_igBottomBar;
    #endregion

	
	void Quit()
	{
		ClientNetwork.Instance.OnQuit();
	}

    void ReturnLoginScene()
    {
        ClientNetwork.Instance.OnReturnLogin();
    }




    #region [Device Log]
    private int m_iDeviceLogAccountID;
    /// <summary>
    /// Static, so the device report is sent at most once per app run, however often the lobby
    /// loads.
    /// </summary>
    private static bool m_bDeviceLoged = false;

    public void SendDeviceLog(int iAccountID, string sUserName)
    {
        if (CheckVersion.IsEnableDeviceLog() == true)
        {
            if (m_bDeviceLoged == true)
            {
                return;
            }
            m_bDeviceLoged = true;

            // Reads the device serial through the Android Java bridge; any exception, as on other
            // platforms, leaves the serial unchanged.
            try
            {
                //取得序號
                AndroidJavaObject cls = new AndroidJavaObject("android.os.Build");
                if (cls != null)
                {
                    m_sDeviceSerial = cls.GetStatic<string>("SERIAL");
                }
            }
            catch (Exception)
            {
            }

            m_iDeviceLogAccountID = iAccountID;
            m_sDeviceLogUserName = sUserName;

            StartCoroutine(_SendDeviceLog());
        }
    }

    IEnumerator _SendDeviceLog()
    {

        string sDeviceModel = SystemInfo.deviceModel;
        string sOSName = SystemInfo.operatingSystem;
        int iMemorySize = SystemInfo.systemMemorySize;
        string sMacAddress = string.Empty;
        string serial = m_sDeviceSerial;
        // Query values are joined as key=value pairs without escaping each one, because the whole
        // string is encoded below.
        string sParam = "accountid=" + m_iDeviceLogAccountID.ToString() + "&username=" + m_sDeviceLogUserName +
                                    "&device=" + sDeviceModel + "&os=" + sOSName +
                                    "&mem=" + iMemorySize.ToString() + "&mac=" + sMacAddress +
                                    "&serial=" + serial;

        byte[] bytesToEncode = Encoding.UTF8.GetBytes(sParam);
        // Base64 output can contain +, / and =, so it is escaped again before going into the URL.
        string encodedText = Convert.ToBase64String(bytesToEncode);
        encodedText = Uri.EscapeDataString(encodedText);

        // The endpoint is built from the configured trace-log host, port and asset bundle folder.
        string sTraceLogIP_Port = lannelio.GameConfig_IG.instance.GetTraceLogIP() + ":" + lannelio.GameConfig_IG.instance.GetTraceLogPort();
        string sAssetbundleFolder = lannelio.GameConfig_IG.instance.GetAssetbundleFolder();
        string sDeviceLogUrl = "http://" + sTraceLogIP_Port + "/" + sAssetbundleFolder + "/DeviceLog.ashx" + "?param=" + encodedText;        
        WWW www = new WWW(sDeviceLogUrl);
        // Waits for the request to complete; the response is not read.
        yield return www;
    }

    /// <summary>
    /// Converts UTF-8 text to Base64, without the URL escaping used in _SendDeviceLog.
    /// </summary>
    public string Base64Encoding(string sText)
    {
        byte[] bytesToEncode = Encoding.UTF8.GetBytes(sText);
        string encodedText = Convert.ToBase64String(bytesToEncode);
        return encodedText;
    }
    #endregion [Device Log]
    #region [private funcion]
    /// <summary>
    /// Asks the engine to check whether the add-money message should be shown.
    /// </summary>
    void _OnCloseMsgUI()
    {
        // check whether add money msg should be shown
        GameEngine.Instance().checkAddMoneyMsg();
    }
    #endregion [private funcion]
}
