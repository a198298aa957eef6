/*
 * Lobby button that launches the FongShen game. A click either loads the LoadingGame scene
 * straight away or, when asset bundles are in use, shows a loading bar and flags a download.
 * Update then starts the bundle download on the next frame through the LobbyDownloader found on
 * m_gameObject and stretches the bar by its progress. Once the downloader reports completion,
 * Update clears the shared downloading flag, hands the scene name to LoadingBar and loads
 * LoadingGame. GameApp.m_bGameDownloading is shared with the other lobby buttons, so a click while
 * it is set only shows a message.
 */
using UnityEngine;
using iGamingDataDef;

public class LobbyFongShenBtn : MonoBehaviour
{
    static bool m_bDownloaded = false;
    // load asset boundlde
    public GameObject m_gameObject;
    private bool m_bDownloadFile;
    private bool m_bStartDownloadFongShenMGFile;
    private bool m_bAllFilesDownloaded;
    private int m_iAllFileDownloadedDelayCount;
    private WWW m_FongShen_Download;
    private GameObject m_LoadingBar;
    private GameObject m_LoadingBarBg;
    private float m_fProgress;
    private LobbyDownloader m_lobbyDownloader;

    void Start()
    {
        if (m_gameObject != null)
        {
            // m_gameObject must be assigned and carry a LobbyDownloader, since Update uses
            // m_lobbyDownloader on every frame.
            m_lobbyDownloader = m_gameObject.GetComponent<LobbyDownloader>();
        }
      
        m_fProgress = 0;
        m_iAllFileDownloadedDelayCount = 0;

        // Both bar objects must exist as children of this button; they stay hidden until a
        // download starts.
        Transform trans = gameObject.transform.Find("LoadingBarBg");
        m_LoadingBarBg = trans.gameObject;
        m_LoadingBarBg.SetActive(false);

        trans = gameObject.transform.Find("LoadingBar");
        m_LoadingBar = trans.gameObject;
        m_LoadingBar.SetActive(false);
    }

    void Update()
    {
        if (m_bDownloadFile)
        {
            if (m_bStartDownloadFongShenMGFile)
            {
                // Cleared at once so the download is requested a single time, on the first frame
                // after the click.
                m_bStartDownloadFongShenMGFile = false;
                m_lobbyDownloader.StartAssetbundleDownload("FongShenMainScene");
            }

            m_fProgress = 0;
            // The bar's x scale follows the progress directly: a progress of 0.5 draws the bar at
            // half width and 1 at full width.
            m_fProgress += (m_lobbyDownloader.GetProcess() * 1);

            m_LoadingBar.transform.localScale = new Vector3(1 * m_fProgress, m_LoadingBar.transform.localScale.y, m_LoadingBar.transform.localScale.z);
        }

        if (m_lobbyDownloader.IsDownloadFinished())
        {
            m_iAllFileDownloadedDelayCount++;
            m_LoadingBar.transform.localScale = new Vector3(1 * m_fProgress, m_LoadingBar.transform.localScale.y, m_LoadingBar.transform.localScale.z);
            // With the counter starting at 0, this passes on the first frame the download reports
            // finished, so the scene switch happens then.
            if (m_iAllFileDownloadedDelayCount >= 1)
            {
                // Balances the Push made in OnClick, and clearing the shared flag lets other
                // buttons start downloads again.
                iG_ScreenSleepCtrl.Instance.PopScreenLockPrevent();
                m_bAllFilesDownloaded = false;
                GameApp.m_bGameDownloading = false;
                LoadingBar.m_sLoadingSceneName = "FongShenMainScene";
                TopViewModel.Instance().ShowHideMessageUI(false);
                Application.LoadLevel("LoadingGame");
            }
        }
    }

    void OnClick()
    {
        if (GameApp.m_bGameDownloading)
        {
            TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, "Game is downloading...", null, null, 0, null);
            return;
        }

        // Without asset bundles, or once downloaded, the scene loads directly with no bar.
        if (lannelio.GameConfig_IG.instance.IsUseAssetbundle() && !m_bDownloaded)
        {
            if (!m_bDownloadFile)
            {
                m_LoadingBarBg.SetActive(true);
                m_LoadingBar.SetActive(true);
                m_bDownloadFile = true;
                m_bStartDownloadFongShenMGFile = true;
                GameApp.m_bGameDownloading = true;
                iG_ScreenSleepCtrl.Instance.PushScreenLockPrevent();
            }
        }
        else
        {
            LoadingBar.m_sLoadingSceneName = "FongShenMainScene";
            Application.LoadLevel("LoadingGame");
        }
    }


}
