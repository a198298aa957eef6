/*
 * Opens the Three Kingdoms main game from a lobby button, downloading its asset bundle first when
 * the config uses bundles. OnClick either loads the LoadingGame scene at once or sets flags, shows
 * the loading bar and blocks screen sleep. Update then starts the download once, scales the bar by
 * the downloader's progress, and loads the scene once the downloader reports it is finished.
 * GameApp.m_bGameDownloading makes further clicks show a message while a download runs.
 */
using UnityEngine;
using lannelio;

public class LobbyThreeKingdomsBtn : MonoBehaviour {

	public GameObject m_gameObject;

	//for loading mainGmame asset bundle
	private bool m_bDownloadFile;
	private bool m_bStartDownloadThreekingdomsMGFile;
	private bool m_bAllFilesDownloaded;
	private int m_iAllFileDownloadedDelayCount;
	WWW m_Threekingdoms_Download;
	GameObject m_LoadingBar;
	GameObject m_LoadingBarBg;
	float m_fProgress;
	LobbyDownloader m_lobbyDownloader;

	// Use this for initialization
	void Start () {

		if (m_gameObject != null) {
			m_lobbyDownloader = m_gameObject.GetComponent<LobbyDownloader>();
		}
		m_fProgress = 0;
		m_iAllFileDownloadedDelayCount = 0;

		Transform trans = this.gameObject.transform.Find("LoadingBarBg");
		m_LoadingBarBg = trans.gameObject;
		m_LoadingBarBg.SetActive(false);
		
		trans = this.gameObject.transform.Find("LoadingBar");
		m_LoadingBar = trans.gameObject;
		m_LoadingBar.SetActive(false);
	}
	
	// Update is called once per frame
	static bool m_bDownloaded = false; // already downloaded for this scene  
	void Update () {

		if(m_bDownloadFile)
		{
			if (m_bStartDownloadThreekingdomsMGFile) {
				m_bStartDownloadThreekingdomsMGFile = false;
				m_lobbyDownloader.StartAssetbundleDownload("ThreeKingdomsMainGame");
			}
			m_fProgress = 0;
			// Progress is reset each frame and taken straight from GetProcess, so a progress of
			// 0.5 sets the bar's x scale to 0.5.
			m_fProgress += m_lobbyDownloader.GetProcess() * 1f;
			m_LoadingBar.transform.localScale = new Vector3(1f*m_fProgress, m_LoadingBar.transform.localScale.y, m_LoadingBar.transform.localScale.z);
		}


		if(m_lobbyDownloader.IsDownloadFinished())
		{
			m_iAllFileDownloadedDelayCount++;
			m_LoadingBar.transform.localScale = new Vector3(1f*m_fProgress, m_LoadingBar.transform.localScale.y, m_LoadingBar.transform.localScale.z);
			// The counter is 1 on the first finished frame, so the scene switch happens at once;
			// the sleep lock pushed in OnClick is popped here.
			if(m_iAllFileDownloadedDelayCount >= 1)
			{
				iG_ScreenSleepCtrl.Instance.PopScreenLockPrevent();
				m_bAllFilesDownloaded = false;
				GameApp.m_bGameDownloading = false;
				LoadingBar.m_sLoadingSceneName = "ThreeKingdomsMainGame";	
				TopViewModel.Instance().ShowHideMessageUI(false);
				Application.LoadLevel("LoadingGame");		
				
			}
		}		

	}

	void OnClick () {
		if( GameApp.m_bGameDownloading ) {
			TopViewModel.Instance().ShowMessageUI(
				TopViewModel.MessageUI_Priority.Critical,
				TopViewModel.MessageUI_BtnType.OnlyConfirm,
				"Game is downloading..."
				);
			return;
		}

		if (GameConfig_IG.instance.IsUseAssetbundle()&& (m_bDownloaded==false) )
		{
			//start downloading file
			if(!m_bDownloadFile)
			{
				m_LoadingBarBg.SetActive(true);
				m_LoadingBar.SetActive(true);
				m_bDownloadFile = true;	
				m_bStartDownloadThreekingdomsMGFile = true;
				GameApp.m_bGameDownloading = true;
				iG_ScreenSleepCtrl.Instance.PushScreenLockPrevent ();
			}
		}
		else
		{	
			LoadingBar.m_sLoadingSceneName = "ThreeKingdomsMainGame";			
			Application.LoadLevel("LoadingGame");		
		}
		
	}
}
