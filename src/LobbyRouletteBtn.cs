/*
 * Starts the Roulette game from the lobby, first downloading its asset bundle through a
 * LobbyDownloader when bundles are in use. OnClick only sets flags, shows the loading bar and
 * pushes a screen-sleep lock. Update asks the downloader to start once, scales the child bar by
 * its progress, and when it reports finished pops the lock, clears the shared download flag and
 * loads "LoadingGame" with "Roulette" as the target scene. GameApp.m_bGameDownloading is shared
 * with other game buttons, so a second game cannot begin downloading while one is running.
 */
using UnityEngine;
using lannelio;
using KindOffers;

public class LobbyRouletteBtn : MonoBehaviour
{
    public GameObject m_gameObject;

    private static bool m_bDownloaded = false;
    private bool m_bDownloadFile;
    private bool m_bStartDownloadRouletteFile;
    private bool m_bStartRunDownloadDolphinBGFile;
    private bool m_bAllFilesDownloaded;
    private int m_iAllFileDownloadedDelayCount;
    private GameObject m_LoadingBar;
    private GameObject m_LoadingBarBg;
    private float m_fProgress;
    private LobbyDownloader m_lobbyDownloader;

    // Use this for initialization
    void Start()
    {
        // Update uses m_lobbyDownloader without a null check, so m_gameObject must carry a
        // LobbyDownloader.
        if (m_gameObject != null)
        {
            m_lobbyDownloader = m_gameObject.GetComponent<LobbyDownloader>();
        }
        
        m_fProgress = 0.0f;
        m_iAllFileDownloadedDelayCount = 0;
        Transform _searchObj;
        // Both bar children start hidden and are shown only when a download begins.
        _searchObj = this.gameObject.transform.Find("LoadingBarBg");
        m_LoadingBarBg = _searchObj.gameObject;
        m_LoadingBarBg.SetActive(false);
        _searchObj = this.gameObject.transform.Find("LoadingBar");
        m_LoadingBar = _searchObj.gameObject;
        m_LoadingBar.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bDownloadFile)
        {
            // A one-shot flag, so the bundle download is requested only once per click.
            if (m_bStartDownloadRouletteFile)
            {
                m_bStartDownloadRouletteFile = false;
                m_lobbyDownloader.StartAssetbundleDownload("Roulette");
            }

            m_fProgress = 0.0f;
            m_fProgress += m_lobbyDownloader.GetProcess() * 1.0f;
            // Progress from 0 to 1 is used directly as the bar's x scale; 0.25 draws a
            // quarter-width bar.
            m_LoadingBar.transform.localScale = new Vector3(1.0f * m_fProgress, m_LoadingBar.transform.localScale.y, m_LoadingBar.transform.localScale.z);
        }

        // This is checked on every frame, whether or not this button started a download.
        if (m_lobbyDownloader.IsDownloadFinished())
        {
            m_iAllFileDownloadedDelayCount += 1;
            m_LoadingBar.transform.localScale = new Vector3(1.0f * m_fProgress, m_LoadingBar.transform.localScale.y, m_LoadingBar.transform.localScale.z);
            // The count starts at 0 and is incremented before this test, so the scene change
            // happens on the first finished frame.
            if (m_iAllFileDownloadedDelayCount >= 1) // delay 1次frame
            { // All files download over
                iG_ScreenSleepCtrl.Instance.PopScreenLockPrevent();
                m_bAllFilesDownloaded = false;
                GameApp.m_bGameDownloading = false;
                // LoadingGame reads this static to decide which scene to load next.
                LoadingBar.m_sLoadingSceneName = "Roulette";
                TopViewModel.Instance().ShowHideMessageUI(false);
                Application.LoadLevel("LoadingGame");
            }
        }
    }

    void OnClick()
    {
        // Only one game download at a time is allowed; the click just shows a confirm-only
        // message.
        if (GameApp.m_bGameDownloading == true)
        {
            TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, "Game is downloading...", null, null, 0);
            return;
        }

        // Without asset bundles, or once downloaded, the click skips the download and loads the
        // game scene.
        if (GameConfig_IG.instance.IsUseAssetbundle() == true && !m_bDownloaded)
        {
            if (!m_bDownloadFile)
            {
                m_LoadingBarBg.SetActive(true);
                m_LoadingBar.SetActive(true);
                m_bDownloadFile = true;
                m_bStartDownloadRouletteFile = true;
                GameApp.m_bGameDownloading = true;
                iG_ScreenSleepCtrl.Instance.PushScreenLockPrevent();
            }
        }
        else
        {
            LoadingBar.m_sLoadingSceneName = "Roulette";
            Application.LoadLevel("LoadingGame");
        }
    }
}
