/*
 * Frees previously loaded asset bundles and unused assets, shows the loading screen, and downloads
 * a version XML from the configured asset bundle server. If the download works it reads Version
 * and ServerState and additively loads the "Lobby" scene with activation held back; if it fails it
 * shows a disconnect message whose confirm button returns to login. Update drives the loading bar
 * from the async load, checks the parsed state once, and switches to the "Login" scene when that
 * check sets m_bCheckVersionFinished. The flags m_bLoadedVersionFile, m_bCheckedVersion and
 * m_bCheckVersionFinished hand control from the coroutine to Update in that order.
 */
using System;
using System.Collections;
using System.Xml;
using lannelio;
using UnityEngine;

public class ExitGame : MonoBehaviour
{
    /// <summary>
    /// Multiplier for progress values; at 1.0 a progress of 0.5 draws the bar at half scale.
    /// </summary>
    public const float BAR_X = 1.0F;

    public AsyncOperation m_async;
    public GameObject m_loadingBg;
    public GameObject m_loadingBar;
    public GameObject m_loadingBar_star;
    private float loadingBar_Lengh;
    private float loadingStar_Begin;
    public GameObject m_screen;
    /// <summary>
    /// Static, so it is shared with any other instance and is not reset between scenes except where
    /// this class writes it.
    /// </summary>
    public static float m_fProgress;

    private bool m_bLoadedVersionFile;
    private bool m_bCheckedVersion;
    private bool m_bCheckVersionFinished;

    string m_sUrl = string.Empty;
    string m_sVersionFromWeb = string.Empty;
    string m_sApkName = string.Empty;
    string m_sApkUrl = string.Empty;
    string m_sServerState = string.Empty;
    string m_sEnableDeviceLog = string.Empty;

    private bool net_state = true;

    /// <summary>
    /// Runs before Start, so these static flags are cleared before this scene's first frame.
    /// </summary>
    void Awake()
    {
        iG_IconControl.reRun_Grid = false;
        LobbyMachineIconScrollView.isLogintoLobby = false;//讓回lobby的時候scroll鎖住 
    }

    // Use this for initialization
    private void Start()
    {
        loadingBar_Lengh = m_loadingBar.GetComponent<UISprite>().localSize.x;//loadingbar的longth
        loadingStar_Begin = m_loadingBar_star.transform.localPosition.x;//loadingbar星星的X位置


        StartCoroutine(LoadVersion());
        m_loadingBg.SetActive(true);
        m_loadingBar.SetActive(false);
        m_fProgress = 0.1f;
        if (iG_ResABLoad.Assetbundles != null)
        {
            Debug.LogError("Assetbundles Unload!!");
            iG_ResABLoad.Assetbundles.Unload(true);
            iG_ResABLoad.Assetbundles = null;
        }

        // The field is set to null even when no bundle was loaded, so later code always sees a
        // cleared reference.
        if (LobbyDownloader.m_bundle != null)
            LobbyDownloader.m_bundle.Unload(true);
        LobbyDownloader.m_bundle = null;
        
        // Runs after both bundles are unloaded so their assets are no longer referenced and can be
        // released.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        GameObject LoadingText = gameObject.transform.Find("LoadingText").gameObject;
        if (LoadingText)
        {
            UILabel LoadingTextString = LoadingText.GetComponent<UILabel>();
            LoadingTextString.text = CommonStringTable.instance.GetMsg(CommonStringTable.LOBBY_LOADING_TEXT);
        }
    }

    private IEnumerator LoadScene()
    {
        // Waits one frame so Update can run the version check first; if that check already chose
        // the Login scene, the Lobby load is skipped.
        yield return null;
        if(!m_bCheckVersionFinished)
        {
            Resources.UnloadUnusedAssets();
            m_async = Application.LoadLevelAdditiveAsync("Lobby");
            // Unity keeps an async load with activation off at 0.9 progress until this flag is set
            // true, which UpdateProgressing does.
            m_async.allowSceneActivation = false;
            yield return m_async;
        }
    }

    private IEnumerator LoadVersion()
    {
        string sAssetbundleIP_Port = lannelio.GameConfig_IG.instance.GetAssetbundleIP() + ":" + lannelio.GameConfig_IG.instance.GetAssetbundlePort();
        string sAssetbundleFolder = lannelio.GameConfig_IG.instance.GetAssetbundleFolder();

        m_sUrl = "http://" + sAssetbundleIP_Port + "/" + sAssetbundleFolder + "/IGLobbyMobileVersion2.xml";
        int iRandNum = UnityEngine.Random.Range(100000, 999999);
        // The six-digit random query makes each request URL differ, so a cached copy of the XML is
        // not reused.
        string request_url = m_sUrl + "?" + iRandNum.ToString();

        WWW www = new WWW(request_url);
        yield return www;

        try
        {
            if (www.error == null)
            {
                XmlDocument xml_root = new XmlDocument();
                xml_root.LoadXml(www.text);
                XmlNodeList elemList = xml_root.GetElementsByTagName("IGGameConfig");

                if (elemList.Count > 0)
                {
                    // A missing Version or ServerState node makes this throw; the catch below logs
                    // it, m_bLoadedVersionFile stays false, and the Lobby load still starts
                    // because net_state is still true.
                    XmlNode xml_version_node = elemList[0].SelectSingleNode("Version");
                    m_sVersionFromWeb = xml_version_node.InnerText;

                    XmlNode xml_serverstate_node = elemList[0].SelectSingleNode("ServerState");
                    m_sServerState = xml_serverstate_node.InnerText;

                    m_bLoadedVersionFile = true;
                }
            }
            else
            {
                // Clearing net_state stops the Lobby load below; BacktoLogin runs when the message
                // is confirmed.
                net_state = false;//網路狀態是斷線的
                TopViewModel.Instance().ShowMessageUI(
                TopViewModel.MessageUI_Priority.Critical,
                TopViewModel.MessageUI_BtnType.OnlyConfirm, lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.DISCONNECTED_NETWORK_FAILED),
                BacktoLogin, null, 0, null);
                
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Load IGLobbyMobileVersion2.xml is fail!!!!!: " + e);
        }

        if (net_state)
        {
            yield return StartCoroutine(LoadScene());
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (m_async != null)
        {
            float fProgress = m_async.progress * BAR_X;
            UpdateProgressing(fProgress);
        }

        if (iG_IconControl.reRun_Grid && m_screen != null)
        {
            // Grows the value by a factor of about 1.11 each frame: from 0.1 it passes 1.0 after
            // about 22 frames, then resets to 0.1.
            m_fProgress = m_fProgress * BAR_X / 0.9f;
            if (m_fProgress >= BAR_X)
            {
                m_fProgress = 0.1f;
                if (!m_bCheckVersionFinished)
                {
                    // Once destroyed, m_screen compares equal to null in Unity, so this block
                    // stops running.
                    Destroy(m_screen);
                }

            }
        }
        
        // Runs once, on the first frame after the XML has been parsed.
        if (!m_bCheckedVersion && m_bLoadedVersionFile)
        {
            m_bCheckedVersion = true;
            int iServerState = int.Parse(m_sServerState);

            //server state should be enabled
            if(iServerState >= 1)
            {
                // Example: ServerState "2" with a web version equal to MB_VERSION leaves the flag
                // false and the Lobby load goes on; a different version with checking on sends the
                // player to Login.
                if (VersionEx.IS_CHECK_VERSION && (m_sVersionFromWeb != lannelio.Version.MB_VERSION))
                {
                    m_bCheckVersionFinished = true;
                }
            }
            else
            {
                //進入登入頁面
                m_bCheckVersionFinished = true;
            }
        }

        if (m_bCheckVersionFinished)
        {
            // Loads non-additively, replacing the loading scene; it is called on every frame while
            // the flag stays set.
            Application.LoadLevel("Login");
        }
    }



    private void UpdateProgressing(float fProgress)
    {
        if (m_loadingBg != null)
        {
            m_loadingBg.SetActive(true);
        }
        if (m_loadingBar != null)
        {
            m_loadingBar.SetActive(true);
            // Any positive value below 0.0396 is raised to 0.0396; zero stays zero, so the bar is
            // hidden only before progress starts.
            if (m_fProgress > 0 && m_fProgress < 0.0396f)
            {
                m_fProgress = 0.0396f;
            }
            m_loadingBar.transform.localScale = new Vector3(m_fProgress, m_loadingBar.transform.localScale.y, m_loadingBar.transform.localScale.z);
            // The star sits at its start x plus the bar length times progress: with a length of
            // 400 and progress 0.5 it moves 200 units right, using the bar's y and z.
            m_loadingBar_star.transform.localPosition = new Vector3(loadingStar_Begin + loadingBar_Lengh * m_fProgress, m_loadingBar.transform.localPosition.y, m_loadingBar.transform.localPosition.z);
            // Called on every frame the async load exists, so activation is released as soon as
            // the bar is first drawn.
            m_async.allowSceneActivation = true;
        }
    }
    private void BacktoLogin()
    {
        ClientNetwork.Instance.OnReturnLogin();
    }
}
