/*
 * Fetches a version XML from the asset-bundle server, copies its settings into static fields and
 * GameConfig_IG, and gates the lobby on the result. Start launches the LoadVersion coroutine;
 * LoadVersion fills the fields and sets m_bLoadedVersionFile or, on failure, sets state 3.
 * FixedUpdate sees state 3 and retries or gives up, and Update runs the version check once the
 * file is loaded. The state integer is shared by LoadVersion and FixedUpdate, and the loaded flag
 * is shared by LoadVersion and Update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using lannelio;

public class CheckVersion : MonoBehaviour {

	public GameObject m_progressPanel;
	private string m_sUrl = string.Empty;
	private bool m_bLoadedVersionFile = false;
	
	private bool m_bCheckedVersion = false;
	
	private string m_sVersionFromWeb = string.Empty;
	private string m_sApkName = string.Empty;
	private string m_sApkUrl = string.Empty;
	private string m_sIPAUrl = string.Empty;
	private string m_sServerState = string.Empty;
	
	private static string m_sArea = string.Empty;
	
	private GameObject m_version;
	
	/// <summary>
	/// 0 means not started, 1 means a request is in flight, 2 means the file was parsed, and 3
	/// means it failed or no server is set, which makes FixedUpdate count toward a retry.
	/// </summary>
	private int m_iCheckVersionState = 0;
	private int m_iDelayCount = 0;
	/// <summary>
	/// Counts failed loads; FixedUpdate sets it to -1 once it has shown the network error, which
	/// stops further retries and messages.
	/// </summary>
	private int m_iErrorTimes = 0;
	/// <summary>
	/// Static so it keeps its value across scene loads; it is set only when the server allows play
	/// and the local version is accepted.
	/// </summary>
	public static bool m_bCheckVersionSuccess = false;
	private bool m_bCheckVersionFinished = false;
	
	private static WWW m_wwwDeviceLog = null;
	private static string m_sEnableDeviceLog = "0";
	private string m_sDeviceSerial = string.Empty;
	
	public static bool b_isUseOK2PCServer = false;
	
	private bool m_bShowDebugConsoleFlagFromWeb = false;
	private string m_sUserNameToShowDebugConsole = string.Empty;
	
	public static string BroadCastOpen = string.Empty;
	public static string MemoryViewOpen = string.Empty;

	void Start(){
		
		if(m_progressPanel != null){
			m_progressPanel.SetActive(false);
		}
		
		// With no asset-bundle IP there is nothing to fetch, so the state goes straight to 3;
		// FixedUpdate then counts delays but skips the reload while the IP stays empty.
		if (GameConfig_IG.instance.GetAssetbundleIP() != string.Empty) {
			StartCoroutine (LoadVersion ());
		}else{
			m_iCheckVersionState = 3;
		}

		//set version
		if(m_version == null){
			InitVersionText();
		}

        IG_ResourceLoad.LoadSound();
	}
	
	IEnumerator LoadVersion(){
		string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP () + ":" + GameConfig_IG.instance.GetAssetbundlePort ();
		string sAssetbundleFolder = GameConfig_IG.instance.GetAssetbundleFolder ();
		m_sUrl = "http://" + sAssetbundleIP_Port + "/" + sAssetbundleFolder + "/IGLobbyMobileVersion2.xml";

		// State 1 keeps FixedUpdate idle while the request runs, so a retry cannot overlap it.
		m_iCheckVersionState = 1;
		
		// Appending the current tick count makes each URL unique, so caches cannot return an old
		// version file.
		string request_url = m_sUrl + "?" + DateTime.Now.Ticks.ToString();
		
		WWW www = new WWW(request_url);
		
		yield return www;
			
		try{
			if (www.error == null)
			{
				//parsing Version xml file
				XmlDocument xml_root = new XmlDocument();
				// With no resolver, the document cannot pull in external DTDs or entities while it
				// is loaded.
				xml_root.XmlResolver = null;
				xml_root.LoadXml(www.text);
				
				XmlNodeList elemList = xml_root.GetElementsByTagName("IGGameConfig");
				
				// If the root element is missing, no flag or state changes here, so the state
				// stays 1 and neither Update nor FixedUpdate acts on this load.
				if(elemList.Count > 0){
					XmlNode xml_version_node = elemList[0].SelectSingleNode("Version");
					// Version, Area, ApkName, ServerState and DeviceLog are read without null
					// checks; a missing node throws, and the catch below counts it as a failed
					// load.
					m_sVersionFromWeb = xml_version_node.InnerText;
					
					XmlNode xml_area_node = elemList[0].SelectSingleNode("Area");
					m_sArea = xml_area_node.InnerText;
					
					XmlNode xml_apkname_node = elemList[0].SelectSingleNode("ApkName");
					m_sApkName = xml_apkname_node.InnerText;
					
					XmlNode xml_apkurl_node = elemList[0].SelectSingleNode("ApkUrl");
					if(xml_apkurl_node != null){
						m_sApkUrl = xml_apkurl_node.InnerText;	
					}
					
					XmlNode xml_ipaurl_node = elemList[0].SelectSingleNode("IPAUrl");
					if(xml_ipaurl_node != null){
						m_sIPAUrl = xml_ipaurl_node.InnerText;	
					}

					XmlNode xml_serverstate_node = elemList[0].SelectSingleNode("ServerState");
					m_sServerState = xml_serverstate_node.InnerText;

					XmlNode xml_devicelog_node = elemList[0].SelectSingleNode("DeviceLog");
					m_sEnableDeviceLog = xml_devicelog_node.InnerText;

					XmlNode xml_agreement_node = elemList[0].SelectSingleNode("AgreementPage");
					// Both panels are reset before the check, so a value of "0" disables them for
					// this load only and any other value leaves them reset.
					AgreementPageControl.Reset();
					ADPanel.Reset();
					if(xml_agreement_node != null && xml_agreement_node.InnerText == "0"){
						AgreementPageControl.Disable();
						ADPanel.Disable();
					}

					XmlNode xml_anotherip_node = elemList[0].SelectSingleNode("AnotherIP");
					if(xml_anotherip_node != null){
						GameConfig_IG.instance.m_sAnotherIP = xml_anotherip_node.InnerText;
					}

					XmlNode subnode = elemList[0].SelectSingleNode("TopViewBroadCast");
					if(subnode != null){
						// Only "1" or "0" changes the flag; any other text keeps the previous
						// value, which is empty until set.
						if(subnode.InnerText == "1"){
							BroadCastOpen = "1";
						}else if(subnode.InnerText == "0"){
							BroadCastOpen = "0";
						}
					}

					XmlNode Memorynode = elemList[0].SelectSingleNode("MemoryView");
					if(Memorynode != null){
						if(Memorynode.InnerText == "1"){
							MemoryViewOpen = "1";
						}else if(Memorynode.InnerText == "0"){
							MemoryViewOpen = "0";
						}
					}

					XmlNode xml_debugConsole_node = elemList[0].SelectSingleNode("DebugConsole");
					if(xml_debugConsole_node != null){
						// The UserName attribute may hold a plain name or a prefix ending in "*";
						// Update interprets it.
						m_sUserNameToShowDebugConsole = xml_debugConsole_node.Attributes["UserName"].Value;
						if(m_sUserNameToShowDebugConsole.Length > 0)
							m_bShowDebugConsoleFlagFromWeb = xml_serverstate_node.InnerText == "1"? true: false;
					}


					XmlNode xml_UseOK2PCServer_node = elemList[0].SelectSingleNode("UseOK2PCServer");
					if(xml_UseOK2PCServer_node != null)
						b_isUseOK2PCServer = xml_UseOK2PCServer_node.InnerText == "1"? true: false;
					
					
					XmlNode xml_FreePlayerUrl_node = elemList[0].SelectSingleNode("FreePlayUrl");
					if(xml_FreePlayerUrl_node != null)
						GameConfig_IG.instance.m_sFreePlayUrl = xml_FreePlayerUrl_node.InnerText;
						
					XmlNode xml_FreePlayerServer_node = elemList[0].SelectSingleNode("FreePlayServer");
					if(xml_FreePlayerServer_node != null)
						GameConfig_IG.instance.m_sFreePlayServerIP = xml_FreePlayerServer_node.InnerText;
						
					XmlNode xml_FreePlayerPort_node = elemList[0].SelectSingleNode("FreePlayPort");
					if(xml_FreePlayerPort_node != null)
						GameConfig_IG.instance.m_sFreePlayServerPort = xml_FreePlayerPort_node.InnerText;
						
					XmlNode xml_GoogleUrl_node = elemList[0].SelectSingleNode("GoogleUrl");
					if(xml_GoogleUrl_node != null)
						GameConfig_IG.instance.m_sGoogleUrl = xml_GoogleUrl_node.InnerText;
						
					 
					XmlNode xml_OnlyFreePlay_node = elemList[0].SelectSingleNode("OnlyFreePlay");
					if(xml_OnlyFreePlay_node != null)
					{
						 GameConfig_IG.instance.m_sOnlyFreePlay = xml_OnlyFreePlay_node.InnerText;
						 
						 DebugConsole.Log("GameConfig_IG.instance.m_sOnlyFreePlay = "+GameConfig_IG.instance.m_sOnlyFreePlay);
					}
					
					// The loaded flag is set last, so Update acts only after every field above has
					// been filled.
					m_bLoadedVersionFile = true;
					
					GameApp.m_bGameDownloading = false;
					m_iCheckVersionState = 2;
				}
			}else{
				m_iErrorTimes+=1;
				m_iCheckVersionState = 3;
			}
		}catch(Exception e){
			m_iErrorTimes+=1;
			m_iCheckVersionState = 3;
		}
	}
	
	void Update(){
		// The panel may not exist at Start, so it is searched for on every frame until found and
		// is hidden once found.
		if(m_progressPanel == null){
			m_progressPanel = GameObject.Find("Scene1/Camera/Anchor/Panel/ProgressPanel");
			if(m_progressPanel != null){
				m_progressPanel.SetActive(false);
			}
		}

		
		// Setting m_bCheckedVersion first makes this block run once per successful load.
		if(m_bLoadedVersionFile == true && m_bCheckedVersion == false){
			m_bCheckedVersion = true;
			
			if(m_progressPanel == null)
			{
				// Without the panel, the user can only quit, and m_bCheckVersionFinished stays
				// false.
				TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
					TopViewModel.MessageUI_BtnType.OnlyConfirm,
					GameErrorCode.instance.GetMsg(GameErrorCode.LOBBY_PROGRESS_PANEL_NULL),
					Quit);
			}
			else
			{				
				_ChangeProgressPanelTitleText();				
				
				// A server state below 1 blocks login; 1 or higher moves on to the version
				// comparison.
				int iServerState = int.Parse(m_sServerState);
				
				if(iServerState >= 1){
				
					if(VersionEx.IS_CHECK_VERSION && m_sVersionFromWeb != lannelio.Version.MB_VERSION){
						
						if(GameConfig_IG.instance.IsFreePlayerMode())
						{
							// In free-player mode, the versions are compared part by part as
							// integers, and missing parts count as 0. For local "1.3" and server
							// "1.2.5", index 1 gives 3 > 2, so the check passes. For local "1.2.9"
							// and server "1.2.10", index 2 gives 9 < 10, so the update prompt
							// appears. Strings that differ but are equal as numbers, such as "1.2"
							// and "1.2.0", neither pass nor prompt.
							string[] sverlist = m_sVersionFromWeb.Split ('.');
							string[] locallist = lannelio.Version.MB_VERSION.Split ('.');	
							for(int i = 0;i<Math.Max(locallist.Length, sverlist.Length);i++)
							{							
								int locali = i < locallist.Length ? int.Parse(locallist[i]) : 0;
								int site = i < sverlist.Length ? int.Parse(sverlist[i]) : 0;
								if(locali > site)
								{
									m_bCheckVersionSuccess = true;
									break;																		
								}
								else if(locali < site)
								{	
									TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
										TopViewModel.MessageUI_BtnType.YesNo,
										GameErrorCode.instance.GetMsg(GameErrorCode.LOBBY_NEW_VERSION_DETECTED),
										OpenBrowserToGetNewApp,
										Quit);
									break;
								}
								
							}						
						}
						else
						{
							// Outside free-player mode, any string difference, even an older
							// server version, triggers the update prompt.
							TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
										TopViewModel.MessageUI_BtnType.YesNo,
										GameErrorCode.instance.GetMsg(GameErrorCode.LOBBY_NEW_VERSION_DETECTED),
										OpenBrowserToGetNewApp,
										Quit);
						}
						
					}else{
						m_bCheckVersionSuccess = true;
					}
				}else{
					TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
						TopViewModel.MessageUI_BtnType.OnlyConfirm,
						GameErrorCode.instance.GetMsg(GameErrorCode.LOGINFAILED_LOGIN_FAILED),
						Quit);
				}
				// Finished is set whatever the outcome, so callers of IsCheckVersionFinished must
				// also read m_bCheckVersionSuccess.
				m_bCheckVersionFinished = true;
			}
			if (m_bShowDebugConsoleFlagFromWeb && m_sUserNameToShowDebugConsole.Length > 0)
			{
				// A "*" marks the end of a name prefix. For "ab*", the first two characters of the
				// user name must equal "ab". A user name shorter than the prefix is compared
				// whole, so "a" does not match.
				int iIndex = m_sUserNameToShowDebugConsole.IndexOf("*");
				if (iIndex > -1)
				{
					int iCutIndex = iIndex; 
					// 有 "*"，表示任何人都可以
					if (iCutIndex == 0)
					{
						DebugConsole.IsOpen = true;
					}
					else
					{
						// 先切出 '*' 左邊的字串
						String sCompareWith = m_sUserNameToShowDebugConsole.Substring(0, iCutIndex);
						
						// 再切出來自 UserName 的相同長度比較值
						String sUserName = LobbyHandleUserInfoConfig.GetUserName();
						String sCompareUserName = sUserName;
						if (sCompareUserName.Length > iCutIndex)
							sCompareUserName = sUserName.Substring(0, iCutIndex);
						
						if (sCompareWith == sCompareUserName)
						{
							DebugConsole.IsOpen = true;
						}
					}
				}
				else
				{
					if (m_sUserNameToShowDebugConsole == LobbyHandleUserInfoConfig.GetUserName())
					{
						DebugConsole.IsOpen = true;
					}
				}
			}
		}
		
		if(m_version == null){
			InitVersionText();
		}
		
	}
	
	void FixedUpdate(){
		// This runs per fixed step and only in state 3. After 5 steps a reload starts and the
		// count resets, so the failure after the 5th load is caught on the next step by the error
		// branch.
		if(m_iCheckVersionState == 3){
			m_iDelayCount+=1;
			
			if(m_iDelayCount >= 5 && m_iErrorTimes != -1){
			
				if(GameConfig_IG.instance.GetAssetbundleIP() != string.Empty){
					StartCoroutine(LoadVersion());
				}
				
				m_iDelayCount = 0;
			}else if(m_iErrorTimes >= 5){
				// Setting -1 fails both conditions from then on, so the error message is shown
				// once.
				m_iErrorTimes = -1;

			
				TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
					TopViewModel.MessageUI_BtnType.OnlyConfirm,
					GameErrorCode.instance.GetMsg(GameErrorCode.DISCONNECTED_NETWORK_FAILED),
					Quit);
				
				m_bCheckVersionFinished = true;
			}
		}
	}
	
	void OpenBrowserToGetNewApp()
	{
		// The Windows editor follows the Android path so it can be exercised in the editor.
		if (Application.platform == RuntimePlatform.Android
		//ANDROID
		|| Application.platform == RuntimePlatform.WindowsEditor)
		{
			if(GameConfig_IG.instance.IsFreePlayerMode())
			{
				string googleAppUrl = GameConfig_IG.instance.m_sGoogleUrl;
				Application.OpenURL(googleAppUrl);				
				Quit();
			}
			else
			{
				if(m_progressPanel != null)
				{
					LobbyProgressBar pb = m_progressPanel.GetComponent<LobbyProgressBar>();
					// Outside free-player mode, the APK is downloaded through the panel's progress
					// bar under the name "ApkName_Version"; nothing happens if the panel is not
					// yet found.
					pb.DownloadFile(m_sApkName+"_"+m_sVersionFromWeb,m_sVersionFromWeb,m_sApkName);
				}
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer
		//IPHONE
		|| Application.platform == RuntimePlatform.OSXEditor
		|| Application.platform == RuntimePlatform.OSXPlayer)
		{
			// iOS opens an itms-services manifest link with a tick suffix so the manifest URL is
			// not cached, then leaves the lobby.
			string ipaUrl = "itms-services://?action=download-manifest&url="+m_sIPAUrl+"?"+DateTime.Now.Ticks.ToString();
			Application.OpenURL(ipaUrl);
			Quit();
		}
	}
	
	void Quit()
	{
		// Every refusal path ends here by loading the LobbyExit scene.
		Application.LoadLevel("LobbyExit");
	}
	
	void InitVersionText(){
		if(m_version == null){
			m_version = GameObject.Find("Scene1/Camera/Anchor/Panel/version_text");
		}
		if(m_version != null){
			UILabel ll = m_version.GetComponent<UILabel>();
			if((bool)ll){
				// A single space means no login server matched. m_version is then cleared so that
				// Update calls this method again on every frame, although the label is still
				// written this time.
				String MBVersion = " "; 
				if(GameConfig_IG.instance.GetLoginServerIP() == "192.168.121.101") MBVersion = "101";
				else if(GameConfig_IG.instance.GetLoginServerIP() == "192.168.5.36") MBVersion = "5.36";	
				else if(GameConfig_IG.instance.GetLoginServerIP() == "203.0.113.1") MBVersion = "ig";	
				else if(GameConfig_IG.instance.GetLoginServerIP() == "203.0.113.2") MBVersion = "MIS2";	
				else if(GameConfig_IG.instance.GetLoginServerIP() == "192.168.121.130") MBVersion = "130";	
				else if(GameConfig_IG.instance.GetLoginServerIP() == "192.168.121.128" ||
						GameConfig_IG.instance.GetLoginServerIP() == "203.0.113.3") 
					MBVersion = "TH";
				else if(GameConfig_IG.instance.GetLoginServerIP() == "203.0.113.4") MBVersion = "demo";	
				else if(GameConfig_IG.instance.GetLoginServerIP() == "192.168.5.33") MBVersion = "IGPTest";	
				else if(GameConfig_IG.instance.GetAgentName() == "OceanKingTest") MBVersion = "OKTest";	
				
				else if(GameConfig_IG.instance.GetLoginServerIP() == "203.0.113.5" ||
					    GameConfig_IG.instance.GetLoginServerIP() == "203.0.113.6" ||
					    GameConfig_IG.instance.GetLoginServerIP() == "203.0.113.7"  ||
					    GameConfig_IG.instance.GetLoginServerIP() == "203.0.113.8"  ||
						GameConfig_IG.instance.GetLoginServerIP() == "203.0.113.9"   ||
				    	GameConfig_IG.instance.GetLoginServerIP() == "203.0.113.10" ) 
					MBVersion = string.Empty;
					
				if (MBVersion == " ") {
					m_version = null;
				}
				
				// An empty suffix gives just "r" or "d", as in "v1.0_r"; a named suffix gives, for
				// example, "v1.0_TH_r".
				if(MBVersion.Length == 0) MBVersion += VersionEx.IS_RELEASE_VERSION? "r": "d";
				else MBVersion += "_" +(VersionEx.IS_RELEASE_VERSION? "r": "d");

				ll.text = "v" + lannelio.Version.MB_VERSION +"_"+ MBVersion;
			}
		}
	}
	
	public bool IsCheckVersionFinished(){
		return m_bCheckVersionFinished;
	}
	
	public static bool IsEnableDeviceLog(){
		return m_sEnableDeviceLog == "1" ? true : false;
	}
	
	public static bool IsEnableOpenDebugConsole(){
		// The console is allowed in all non-release builds, and in release builds only when the
		// version file's Area is "MIS".
		return (VersionEx.IS_RELEASE_VERSION && m_sArea != "MIS")? false: true;
	}
	
	private void _ChangeProgressPanelTitleText()
	{
		GameObject computerText = m_progressPanel.transform.Find("Title").gameObject;
		UILabel computerLabel = computerText.GetComponent<UILabel>();
		
		computerLabel.text = CommonStringTable.instance.GetMsg(CommonStringTable.LOBBY_DOWNLOAD_NEW_APK_TEXT);
		// The title is the localized download text with "%AgentName" replaced by the configured
		// agent name.
		computerLabel.text = computerLabel.text.Replace("%AgentName", GameConfig_IG.instance.GetAgentName());
	}
	
	public static string GetAreaName()
	{
		// The area comes from the version file and is empty until a load succeeds.
		return m_sArea;
	}
}
