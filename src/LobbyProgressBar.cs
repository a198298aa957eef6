/*
 * Downloads an APK update through a LobbyDownloader on the same object, shows its progress as a
 * percentage label, a scaled bar and a moving star, then hands the file to an Android installer.
 * DownloadFile opens the panel and stores the APK name, version and product. If the downloader is
 * not cached yet, Start starts the download instead. Update then draws progress each frame until
 * the download finishes, calls the Java installer with the file path and the current activity, and
 * leaves for the "LobbyExit" scene on success or after the error message.
 */
using UnityEngine;
using lannelio;

public class LobbyProgressBar : MonoBehaviour {

    private bool m_bOpen;
    private string m_sDownloadUrl = string.Empty;

    private UILabel m_PercentLabel;
    private GameObject m_LoadingBar;
    private GameObject m_LoadingStar;

    private float LoadingBar_Lengh;
    private float LoadingStar_Begin;
    private WWW m_WWW;
    private bool m_bStartDownload;
    private string m_sError = string.Empty;
    private string m_sAPKName = string.Empty;
    private string m_sTargetAPKVersion = string.Empty;
    private string m_sProductName = string.Empty;
    private float m_fProgress;
    private LobbyDownloader m_LobbyDownloader;

    // Use this for initialization
    void Start()
    {
        m_LobbyDownloader = gameObject.GetComponent<LobbyDownloader>();

        Transform _searchObj;
        _searchObj = this.gameObject.transform.Find("Percent");
        // The "Percent", "LoadingBar" and "LoadingStar" children must exist; a missing one makes
        // Find return null and this throws.
        m_PercentLabel = _searchObj.gameObject.GetComponent<UILabel>();
        _searchObj = this.gameObject.transform.Find("LoadingBar");
        m_LoadingBar = _searchObj.gameObject;
        // Full bar width and the star's starting x; Update moves the star along this width as
        // progress grows.
        LoadingBar_Lengh = m_LoadingBar.GetComponent<UISprite>().localSize.x;
        _searchObj = this.gameObject.transform.Find("LoadingStar");
        m_LoadingStar = _searchObj.gameObject;
        LoadingStar_Begin = m_LoadingStar.transform.localPosition.x;

        // Covers DownloadFile being called before Start, when m_LobbyDownloader was still null and
        // the download could not start there.
        if(m_sAPKName.Length > 0)
        {
            m_LobbyDownloader.StartAPKDownload(m_sAPKName, m_sTargetAPKVersion, m_sProductName);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bOpen && m_bStartDownload)
        {
            // Truncated to a whole percent: a GetProcess of 0.456 gives 45, a label of "45%", a
            // bar scale of 0.45, and the star at begin + 0.45 × bar width.
            m_fProgress = (int)(m_LobbyDownloader.GetProcess() * 100);
            m_PercentLabel.text = m_fProgress.ToString() + "%";
            m_LoadingBar.transform.localScale = new Vector3(1.0f * m_fProgress / 100, m_LoadingBar.transform.localScale.y, m_LoadingBar.transform.localScale.z);
            m_LoadingStar.transform.localPosition = new Vector3(LoadingStar_Begin + 1.0f * m_fProgress / 100 * LoadingBar_Lengh, m_LoadingStar.transform.localPosition.y, m_LoadingStar.transform.localPosition.z);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            if (m_LobbyDownloader.IsDownloadFinished())
            {
                m_bStartDownload = false;
                //For Android
                string _PackageName = Application.persistentDataPath + "/" + m_sProductName + "_Update.apk";
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                AndroidJavaObject _jo = null;
                object[] _param =
                {
                    _PackageName, // object[0]:填入APK的磁碟路徑
			        new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")
			    };
                _jo = new AndroidJavaObject("com.calculator.numberincreasing.InstallAPK");
                m_sError = _jo.Call<string>("Installer3", _param);
                // An empty returned string means the installer accepted the file. Any other text
                // is shown as an error, and Quit is the dialog's callback.
                if (m_sError.Length == 0)
                {
                    Quit();
                }
                else
                {
                    TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
                                                      TopViewModel.MessageUI_BtnType.YesNo,
                                                      m_sError, Quit);
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the whole panel; Update draws nothing while it is closed.
    /// </summary>
    public void Open(bool bOpen)
    {
        if (bOpen)
        {
            m_bOpen = true;
            gameObject.SetActive(true);
        }
        else
        {
            m_bOpen = false;
            gameObject.SetActive(false);
        }
    }

    public void DownloadFile(string sAPKName,string sTargetVersion,string sProductName)
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Open(true);
        // The name and version are set after Open(true), so a Start that runs later still sees
        // them and can begin the download.
        m_bStartDownload = true;
        m_sAPKName = sAPKName;
        m_sTargetAPKVersion = sTargetVersion;
        m_sProductName = sProductName;

        if(m_LobbyDownloader!=null)
        {
            m_LobbyDownloader.StartAPKDownload(m_sAPKName, m_sTargetAPKVersion, m_sProductName);
        }
    }

    private void Quit()
    {
        Application.LoadLevel("LobbyExit");
    }
}
