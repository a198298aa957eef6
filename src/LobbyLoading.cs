/*
 * Shows or hides a lobby loading picture and plays its sprite animation, driven by static flags
 * that other classes set through SetEnable. Start records the live instance, clears the flags and
 * hides the "LoadingPic" child. OnGUI then copies the flag state onto that child on every GUI
 * pass. Separately, StartLoadScene downloads the Lobby asset bundle from the configured server and
 * loads the "Lobby" scene from it asynchronously.
 */
using UnityEngine;
using System.Collections;
using lannelio;

public class LobbyLoading : MonoBehaviour
{
    private int m_iPassTime;
    private float m_iTime;
    private UISprite m_sprite;
    private bool m_bChangeImageName;
    /// <summary>
    /// Static, so SetEnable can change it before any instance has run Start, and the value carries
    /// over between scenes.
    /// </summary>
    private static bool m_bEnable = false;
    private float m_iUpdateTime = 0.05f;
    private string m_sImageKey = "loading_";
    private int m_iMinImageNum = 1;
    private int m_iImageNum = -1;
    private int m_iMaxImageNum = 24;
    private string m_sImageName = string.Empty;
    /// <summary>
    /// One-shot trigger set together with m_bEnable and cleared by OnGUI after Play is called.
    /// </summary>
    private static bool m_bStartAnimation = false;

    private GameObject m_lobbyLoadingUI1;
    private static LobbyLoading _Instance;

    // Use this for initialization
    void Start()
    {
        // Instance() returns whichever LobbyLoading ran Start last, or null before any has.
        _Instance = this;
        SetEnable(false);
        m_iImageNum = m_iMinImageNum;
        Transform _searchObj;
        // Optional child; when missing, OnGUI shows and hides nothing.
        _searchObj = this.gameObject.transform.Find("LoadingPic");
        if (_searchObj != null)
        {
            m_lobbyLoadingUI1 = _searchObj.gameObject;
            m_lobbyLoadingUI1.SetActive(false);
        }

        LobbyController.ResetLobbyPageNumber();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
    }

    void OnGUI()
    {
        if (m_sprite == null)
        {
            m_sprite = GetComponent<UISprite>();
        }

        if (m_bEnable)
        {
            if (m_lobbyLoadingUI1 != null)
            {
                m_lobbyLoadingUI1.SetActive(true);
                // OnGUI can run several times per frame, so the flag is cleared first; Play then
                // runs once for each SetEnable(true) call rather than on every pass.
                if (m_bStartAnimation)
                {
                    m_bStartAnimation = false;
                    UISpriteAnimation _ua = m_lobbyLoadingUI1.GetComponent<UISpriteAnimation>();
                    _ua.Play();
                }
            }
        }
        else
        {
            if (m_lobbyLoadingUI1 != null)
            {
                m_lobbyLoadingUI1.SetActive(false);
            }
        }
    }

    public static LobbyLoading Instance()
    {
        return _Instance;
    }

    public void StartLoadScene()
    {
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" +
                               GameConfig_IG.instance.GetAssetbundlePort();
        string sAssetbundleFolder = GameConfig_IG.instance.GetAssetbundleFolder();

        WWW download = WWW.LoadFromCacheOrDownload("http://" + sAssetbundleIP_Port + "/" + sAssetbundleFolder + "/Lobby.unity3d", 5);
        yield return download;
        if (download.error != null)
        {
            Debug.LogError(download.error);
            // On a download error the coroutine stops after logging, and no scene is loaded.
            yield break;
        }
        yield return new WaitForEndOfFrame();
        AssetBundle bundle = download.assetBundle;
        AsyncOperation async = Application.LoadLevelAsync("Lobby");
        yield return async;
        // Unload(false) drops the bundle's own data but keeps the objects the loaded scene already
        // uses.
        bundle.Unload(false);
    }

    public static void SetEnable(bool bEnable)
    {
        m_bEnable = bEnable;
        m_bStartAnimation = bEnable;
    }
}
