/*
 * Lobby icon for one game, named by m_sGameName. Once the lobby game list is ready, it shows the
 * game's lock and visibility. A click checks the shared download flag, the lock and, on Android
 * and iOS, device memory before calling LoadingGame. With asset bundles, LoadingGame only sets
 * flags and captures the mask's size; Update then starts the LobbyDownloader on this object for
 * the scene or its "_low" variant, animates the bar, star and mask from its progress, and when
 * finished stores scene and game name in LoadingBar and loads LoadingGame. Without asset bundles
 * that scene loads at once.
 */
using System;
using UnityEngine;
using iGamingDataDef;
using lannelio;
using UnityEngine.SceneManagement;

public class LobbyGameBtn : MonoBehaviour
{
    public string m_sGameName = String.Empty;

    /// <summary>
    /// Set once LobbyGameDef reports its game list ready and the lock and visibility have been
    /// applied; until then clicks change the icon but start nothing.
    /// </summary>
    [HideInInspector]
    public bool m_bInitGameState;
    /// <summary>
    /// Whether LobbyGameDef lists this game as open; a closed game shows the Lock child and refuses
    /// clicks.
    /// </summary>
    bool m_bGameOpened;
    bool m_bGameDisappear; // 暫時隱藏遊戲 


    private string m_sSceneName = String.Empty;
    private string m_sOcenKingSceneName = String.Empty;

    // load asset boundlde
    private bool m_bDownloadFile;
    /// <summary>
    /// Set by LoadingGame and cleared by Update on the next frame, so the download is requested
    /// once.
    /// </summary>
    private bool m_bStartDownloadFile;
    private bool m_bAllFilesDownloaded;
    private int m_iAllFileDownloadedDelayCount;
    private WWW m_wwwDownload;
    private LobbyDownloader m_lobbyDownloader;
    private GameObject m_LoadingBar;

    //Prefab
    private GameObject m_LoadingBarBg;
    private GameObject m_Lock;
    private GameObject m_LoadingStar;
    private GameObject m_Mask;
    /// <summary>
    /// Width of the LoadingBar sprite read in Start; it is the distance the star travels and also
    /// scales the mask fill.
    /// </summary>
    float LoadingBar_Lengh;
    /// <summary>
    /// The star's starting local x; the star moves right by progress times LoadingBar_Lengh.
    /// </summary>
    float LoadingStar_Being;
    /// <summary>
    /// Atlas sprite width and starting fill of the mask, both captured in LoadingGame before the
    /// download begins.
    /// </summary>
    float Mask_width;
    float Mask_fill;
    //Var
    private float m_fProgress;
    private bool GameIsExist = true;
    /// <summary>
    /// Lets Update pick the star and mask layout once from the downloader's state, then stop
    /// checking.
    /// </summary>
    private bool m_bChangeGameState = true;

    private bool m_bisOceanKing2Plus;

    //低畫子
    public bool m_MemoryGameOpen;//判斷某遊戲是否為記憶體需求1g,機器不符合時選擇游戲會返回提示
    public bool m_bMultiModeGame;//判斷某遊戲是否為低畫子
    private bool m_bLoadLowPixelGame;//判斷是否要載入低畫子遊戲

    public GameObject btnMask;
    /// <summary>
    /// Set on every click and cleared only when a scene load is issued.
    /// </summary>
    public bool m_bIsDownloading = false;
    // Use this for initialization
    void Start()
    {
        m_lobbyDownloader = gameObject.GetComponent<LobbyDownloader>();
        m_fProgress = 0;
        m_iAllFileDownloadedDelayCount = 0;

        // Each named child must exist; Transform.Find returns null otherwise and the following
        // line would throw.
        Transform trans = gameObject.transform.Find("LoadingBarBg");
        m_LoadingBarBg = trans.gameObject;
        m_LoadingBarBg.SetActive(false);

        trans = gameObject.transform.Find("LoadingBar");
        m_LoadingBar = trans.gameObject;
        m_LoadingBar.SetActive(false);
        LoadingBar_Lengh = m_LoadingBar.GetComponent<UISprite>().localSize.x;

        trans = gameObject.transform.Find("Lock");
        m_Lock = trans.gameObject;
        m_Lock.SetActive(false);

        trans = gameObject.transform.Find("LoadingBarStar");
        m_LoadingStar = trans.gameObject;
        m_LoadingStar.SetActive(false);
        trans = gameObject.transform.Find("Mask");
        m_Mask = trans.gameObject;
        m_Mask.SetActive(false);
        LoadingStar_Being = m_LoadingStar.transform.localPosition.x;

        // A name containing OceanKing2Plus after its first character maps to scene OceanKing2Plus
        // and marks the game so the final scene comes from LobbyGameDef. Other names containing
        // OceanKing2 or OceanDragon use OceanKing2, and anything else is looked up in
        // LobbyGameDef. For example, IG_OceanDragon finds OceanDragon at index 3 and gives
        // OceanKing2.
        int TagIndexOL2P = m_sGameName.IndexOf("OceanKing2Plus");
        int TagIndexOL2 = m_sGameName.IndexOf("OceanKing2");
        int TagIndexOD = m_sGameName.IndexOf("OceanDragon");
        if (TagIndexOL2P > 0)
        {
            m_bisOceanKing2Plus = true;
            m_sSceneName = "OceanKing2Plus";
        }
        else if (TagIndexOL2 > 0)
        {
            if (m_sGameName == ("IG_OceanKing2Plus"))
            {
                m_sSceneName = LobbyGameDef.Instance.GetSceneNameByGameName(m_sGameName);
            }
            else
            {
                m_sSceneName = "OceanKing2";
            }

        }
        else if (TagIndexOD > 0)
        {
            m_sSceneName = "OceanKing2"; // 龙王无分屏
        }
        else
        {
            m_sSceneName = LobbyGameDef.Instance.GetSceneNameByGameName(m_sGameName);
        }
    }

    void Update()
    {
        if (m_bDownloadFile)
        {
            if (m_bStartDownloadFile)
            {
                m_bStartDownloadFile = false;
            
                // The low variant needs both flags, and m_bLoadLowPixelGame is set in OnClick only
                // on Android and iOS with 1024 MB or less; scene OceanKing2 would then be
                // requested as OceanKing2_low.
                if (m_bLoadLowPixelGame && m_bMultiModeGame)
                {
                    DebugConsole.Log("startABDownload");
                    m_lobbyDownloader.StartAssetbundleDownload(m_sSceneName+"_low");
                }
                else 
                {
                    Debug.Log("normal");
                    m_lobbyDownloader.StartAssetbundleDownload(m_sSceneName);
                }

              
               
            }
            if (m_bChangeGameState)//判斷是否要換icon到更新Icon
            {
                // Once the downloader reports whether the game is present, the star is shown, and
                // the mask is shown for a missing game or for one whose icon is flagged for
                // update; until one of these states appears, the check repeats each frame.
                if (m_lobbyDownloader.GameIsExistState == LobbyDownloader.GameIsDownload.STATE_GAME_IS_EXIST)
                {
                    if (gameObject.GetComponentInChildren<iG_IconControl>().b_IsUpdate)
                    {
                        m_Mask.SetActive(true);

                    }
                    else
                    {
                        m_Mask.SetActive(false);
                    }
                    m_LoadingStar.SetActive(true);
                    m_bChangeGameState = false;
                }

                if (m_lobbyDownloader.GameIsExistState == LobbyDownloader.GameIsDownload.STATE_GAME_IS_NOT_EXIST)
                {

                    m_LoadingStar.SetActive(true);
                    m_Mask.SetActive(true);
                    m_bChangeGameState = false;
                }

                if (m_lobbyDownloader.GameIsExistState == LobbyDownloader.GameIsDownload.STATE_GAME_HAS_RESOURCES)
                {

                    if (gameObject.GetComponentInChildren<iG_IconControl>().b_IsUpdate)
                    {
                        m_Mask.SetActive(true);
                    }
                    else
                    {
                        m_Mask.SetActive(false);
                    }
                    m_LoadingStar.SetActive(true);
                    m_bChangeGameState = false;
                }
            }
            m_fProgress = 0;
            m_fProgress += (m_lobbyDownloader.GetProcess() * 1);

           
            // Progress drives the bar's x scale, the star's x offset and the mask fill. For
            // example, with LoadingBar_Lengh 200, Mask_width 400, Mask_fill 1 and progress 0.5,
            // the bar is at half scale, the star sits 100 units right of its start, and the fill
            // is 1 - 100/400 = 0.75.
            m_LoadingBar.transform.localScale = new Vector3(1 * m_fProgress, m_LoadingBar.transform.localScale.y, m_LoadingBar.transform.localScale.z);
            m_LoadingStar.transform.localPosition = new Vector3(LoadingStar_Being + (m_fProgress * LoadingBar_Lengh), m_LoadingStar.transform.localPosition.y, m_LoadingStar.transform.localPosition.z);
            // Full progress forces the fill to exactly 0 instead of using the formula.
            if (m_fProgress == 1)
            {
                m_Mask.GetComponent<UISprite>().fillAmount = 0;
            }
            else
            {
                m_Mask.GetComponent<UISprite>().fillAmount = Mask_fill - (m_fProgress * LoadingBar_Lengh) / Mask_width;
            }
        }

        // Runs on every frame the downloader reports finished, independent of m_bDownloadFile, and
        // repeats the icon and bar layout using the last progress value.
        if (m_lobbyDownloader.IsDownloadFinished())
        {
            if (m_lobbyDownloader.GameIsExistState == LobbyDownloader.GameIsDownload.STATE_GAME_IS_EXIST)
            {
                m_LoadingStar.SetActive(true);
                if (gameObject.GetComponentInChildren<iG_IconControl>().b_IsUpdate)
                {
                    m_Mask.SetActive(true);
                }
                else
                {
                    m_Mask.SetActive(false);
                }
            }

            if (m_lobbyDownloader.GameIsExistState == LobbyDownloader.GameIsDownload.STATE_GAME_IS_NOT_EXIST)
            {
                m_LoadingStar.SetActive(true);
                m_Mask.SetActive(true);
            }
            m_iAllFileDownloadedDelayCount++;
            m_LoadingBar.transform.localScale = new Vector3(1 * m_fProgress, m_LoadingBar.transform.localScale.y, m_LoadingBar.transform.localScale.z);
            m_LoadingStar.transform.localPosition = new Vector3(LoadingStar_Being + (m_fProgress * LoadingBar_Lengh), m_LoadingStar.transform.localPosition.y, m_LoadingStar.transform.localPosition.z);

            if (m_fProgress == 1)
            {
                m_Mask.GetComponent<UISprite>().fillAmount = 0;
            }
            else
            {
                m_Mask.GetComponent<UISprite>().fillAmount = Mask_fill - (m_fProgress * LoadingBar_Lengh) / Mask_width;
            }

            // With the counter starting at 0, this passes on the first finished frame.
            if (m_iAllFileDownloadedDelayCount >= 1) // wait allfile loaded
            {
                // Balances the Push made in LoadingGame, and clearing the shared flag lets other
                // buttons download again.
                iG_ScreenSleepCtrl.Instance.PopScreenLockPrevent();
                m_bAllFilesDownloaded = false;
                GameApp.m_bGameDownloading = false;

                string sceneName = String.Empty;

                // For OceanKing2Plus the scene comes from LobbyGameDef here, while the
                // OceanKing2Plus name set in Start served only as the download name.
                if (m_bisOceanKing2Plus)
                {
                    sceneName = LobbyGameDef.Instance.GetSceneNameByGameName(m_sGameName);
                }
                else
                {
                    sceneName = m_sSceneName;
                }

                LoadingBar.m_sLoadingSceneName = sceneName;
                LoadingBar.m_sGameName = m_sGameName; // 處理多載入遊戲機
                TopViewModel.Instance().ShowHideMessageUI(false);

                SceneManager.LoadScene("LoadingGame");
                m_bIsDownloading = false;
            }
        }

        // Polls each frame until LobbyGameDef has its game list, then applies lock and visibility
        // once.
        if (!m_bInitGameState)
        {
            if (LobbyGameDef.Instance.IsInitGameList())
            {
                m_bInitGameState = true;
                m_bGameOpened = LobbyGameDef.Instance.IsGameOpenedByGameName(m_sGameName);
                m_bGameDisappear = LobbyGameDef.Instance.IsGameDisappearByGameName(m_sGameName);

                if (m_bGameOpened)
                {
                    m_Lock.SetActive(false);
                }
                else
                {
                    m_Lock.SetActive(true);
                }

                if (m_bGameDisappear)
                {
                    // Deactivating the object also stops Unity from calling its Update.
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(true);
                }
            }
        }
    }

    void OnClick()
    {
        gameObject.GetComponentInChildren<iG_IconControl>().DownloadIconTS();//loding時，換ICON是"正在安裝的ICON"
        gameObject.GetComponentInChildren<iG_IconControl>().UpdateIconTS();
        m_bIsDownloading = true;
        // A download is already running, possibly started by a different button, so the click only
        // shows a message.
        if (GameApp.m_bGameDownloading)
        {
            TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.LOBBY_GAME_DOWNLOADING), null, null, 0, null);
            return;
        }

        if (LobbyMachineIconScrollView.MonoRef != null)
        {
            // Icon Load State
            gameObject.GetComponentInChildren<iG_IconControl>().GameIconState = iG_IconControl.IconState.Icon_downloading;
        }
        else 
        {
            Debug.LogError("LobbyMachineIconScrollView.MonoRef == null");
        }


        // Without an initialised game state the click does nothing further.
        if (m_bInitGameState)
        {
            if (!m_bGameOpened)
            {
                TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.LOBBY_GAME_LOCKED), null, null, 0, null);
                return;
            }
                  
            // Memory rules apply only on Android and iOS; other platforms go straight to
            // LoadingGame.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (m_MemoryGameOpen)//判斷是否為高記憶體游戲
                {
                    if (CheckMemory())//判斷當前機器是否符合高記憶體游戲
                    {
                        LoadingGame();               
                    }
                    else
                    {
                        TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.LOBBY_GAME_MEM_REQ_1GB), null, null, 0, null);
                        return;
                    }
                }
                else
                {
                    LoadingGame();
                }
                //判斷是否為低畫子遊戲
                if (m_bMultiModeGame)
                {
                           
                    // Devices with 1024 MB or less take the low-pixel assets. The flag is set
                    // after the first LoadingGame call, but Update runs later, so the download
                    // still picks the _low name.
                    if (!CheckMemoryForMultiGameMode()) 
                    {
                        m_bLoadLowPixelGame = true;
                        LoadingBar.m_bUseLowPixelGame= true;
                        DebugConsole.Log("load low pixel game");
                    }
                    else 
                    {
                        DebugConsole.Log("load normal game");
                    }
                    LoadingGame();
                }
                else
                {
                    LoadingGame();
                }               
            }
            else
            {
                LoadingGame();
            }            
        }
    
    }
    //判斷記憶體是否足夠開啟游戲
    bool CheckMemory()
    {
        // systemMemorySize is in megabytes, so devices under 512 MB are refused, while exactly 512
        // opens the game.
        if (SystemInfo.systemMemorySize < 512)
            return false;
        return true;
    }
    //游戲是否讀取低畫子遊戲的資源的flag
    bool CheckMemoryForMultiGameMode()
    {
        // Returns false at 1024 MB or less, which selects the low-pixel game; 1024 gives low, 2048
        // gives normal.
        if (SystemInfo.systemMemorySize <= 1024)
            return false;
        return true;
    }
    void LoadingGame()
    {
        if (lannelio.GameConfig_IG.instance.IsUseAssetbundle())
        {
            try
            {
                if (btnMask != null)//loading時產生半透明不可點擊背景
                {
                    btnMask.SetActive(true);
                }
            }
            catch
            {

                Debug.Log("can't find btnMask");
            }
            // Only the first call starts a download; repeat calls, such as the second one OnClick
            // makes on mobile, change nothing here.
            if (!m_bDownloadFile)
            {
                if (LobbyMachineIconScrollView.MonoRef != null && !GameApp.m_bGameDownloading)
                {

                }
                else
                {
                    Debug.LogError("LobbyMachineIconScrollView.MonoRef == null");
                }
                // Width and fill must be read before the download starts, because Update's fill
                // formula uses them on every frame.
                Mask_width = m_Mask.GetComponent<UISprite>().GetAtlasSprite().width;
                Mask_fill = m_Mask.GetComponent<UISprite>().fillAmount;
                m_LoadingBarBg.SetActive(true);
                m_LoadingBar.SetActive(true);
                    // Star and mask stay hidden until Update learns whether the game is present.
                    m_LoadingStar.SetActive(false);
                    m_Mask.SetActive(false);
                    m_bDownloadFile = true;
                    m_bStartDownloadFile = true;
                // Claims the shared flag and keeps the screen awake until Update pops the lock
                // after the download.
                GameApp.m_bGameDownloading = true;
                iG_ScreenSleepCtrl.Instance.PushScreenLockPrevent();
                
            }

        }
        else
        {
            if (btnMask != null)
            {
                btnMask.SetActive(false);
            }
            // Without asset bundles the scene loads at once, using the same scene-name rule Update
            // applies after a download.
            if (m_bisOceanKing2Plus)
            {
                LoadingBar.m_sLoadingSceneName = LobbyGameDef.Instance.GetSceneNameByGameName(m_sGameName);
            }
            else
            {
                LoadingBar.m_sLoadingSceneName = m_sSceneName;
            }


            LoadingBar.m_sGameName = m_sGameName;
            SceneManager.LoadScene("LoadingGame");
            m_bIsDownloading = false;
        }
    }
}
