/*
 * Lobby entry button for one game that loads the shared loading scene, downloading the game's
 * asset bundle first while bundles are enabled and the static flag is unset. A click sets flags
 * and shows the bar. Update then requests the download once and mirrors the downloader's progress
 * in the bar's x scale. When the downloader reports finished, it releases the screen lock and the
 * global downloading flag, sets the target scene name on LoadingBar and loads the loading scene.
 */
using UnityEngine;

public class LobbyDolphinBtn : MonoBehaviour {

	public GameObject m_gameObject;

    //! For Download & Loading scene 
    private bool    m_bDownloadFile = false;
    private bool    m_bStartDownloadDolphinMGFile = false;
    private bool    m_bStartRunDownloadDolphinBGFile = false;
    private bool    m_bAllFilesDownloaded = false;

    private 	int    m_iAllFileDownloadedDelayCount;
    
    private WWW   m_Dolphin_MG_Download;
    private WWW   m_Dolphin_BG_Download;

    private		GameObject		m_LoadingBar;
    private		GameObject		m_LoadingBarBg;
    private		float			m_fProgress;
    //!--

    private LobbyDownloader m_lobbyDownloader;

    /// <summary>
    /// Static, so it is shared by every instance of this button; while false, a click with bundles
    /// enabled starts a download.
    /// </summary>
    private static bool m_bDownloaded = false;
    
    void Start()
    {
        if(m_gameObject != null)
        {
            m_lobbyDownloader = m_gameObject.GetComponent<LobbyDownloader>();            
        }

        m_fProgress = 0.0f;
        m_iAllFileDownloadedDelayCount = 0;


        // Both bar objects are looked up as children by name and stay hidden until a download
        // begins.
        Transform tf_bar_bg = gameObject.transform.Find("LoadingBarBg");
        m_LoadingBarBg = tf_bar_bg.gameObject;
        m_LoadingBarBg.SetActive(false);

        Transform tf_bar = gameObject.transform.Find("LoadingBar");
        m_LoadingBar = tf_bar.gameObject;
        m_LoadingBar.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () 
    {
        if(m_bDownloadFile)
        {
			//! Start Dolphin file download process
			if(m_bStartDownloadDolphinMGFile)
			{
				// Reset before the request, so the download is started on a single frame only.
				m_bStartDownloadDolphinMGFile = false;
                m_lobbyDownloader.StartAssetbundleDownload("Dolphin_MG");
			}

            m_fProgress = 0.0f;
            // Progress is read fresh each frame: a downloader value of 0.6 gives a bar x scale of
            // 0.6.
            m_fProgress += m_lobbyDownloader.GetProcess() * (1/1.0f);
            
            m_LoadingBar.transform.localScale = new Vector3( (((1 ) / 1.0f) * m_fProgress),
                                                                                    m_LoadingBar.transform.localScale.y,
                                                                                    m_LoadingBar.transform.localScale.z );
        }
		
		// Polled every frame; the counter threshold of 1 means the first frame that sees the
		// download finished changes the scene.
		if(m_lobbyDownloader.IsDownloadFinished())        
		{
 			// download finished
            ++m_iAllFileDownloadedDelayCount;
            m_LoadingBar.transform.localScale = new Vector3( (((1 ) / 1.0f) * m_fProgress),
                                                                                    m_LoadingBar.transform.localScale.y,
                                                                                    m_LoadingBar.transform.localScale.z );

            if(m_iAllFileDownloadedDelayCount >= 1)
            {         
                iG_ScreenSleepCtrl.Instance.PopScreenLockPrevent();                          
                m_bAllFilesDownloaded = false;

				// Lets the other lobby buttons respond again.
				GameApp.m_bGameDownloading = false;

                //----> Show new loading
                LoadingBar.m_sLoadingSceneName = "Dolphin_MG";

                // close ui panel
                TopViewModel.Instance().ShowHideMessageUI(false);
				//<---- Show new loading

                Application.LoadLevel("LoadingGame");
            }
		}
    }
    
    // Click event
    void OnClick()
    {
        // gamelobby is locked
		if(GameApp.m_bGameDownloading == true)
		{
			// Clicks are blocked while any game download runs.
			TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, "Game is downloading...");
			return;
		}

        if(lannelio.GameConfig_IG.instance.IsUseAssetbundle() && m_bDownloaded == false)
        {
            if(m_bDownloadFile == false)
			{
                m_LoadingBarBg.SetActive(true);
				m_LoadingBar.SetActive(true);
                m_bDownloadFile = true;
                // Update picks up this flag on the next frame and starts the download.
                m_bStartDownloadDolphinMGFile = true;

				GameApp.m_bGameDownloading = true;
                iG_ScreenSleepCtrl.Instance.PushScreenLockPrevent();
			}
            
        }
        else
        {
            // Direct path when bundles are off or the static flag is set.
            LoadingBar.m_sLoadingSceneName = "Dolphin_MG";
            Application.LoadLevel("LoadingGame");
        }
    }
    //--
}
