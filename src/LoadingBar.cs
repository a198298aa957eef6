/*
 * Drives the game loading screen: it labels the screen from shared XML, checks once whether the
 * requested game is open, then loads that scene additively with activation held back while a timed
 * progress value fills the bar. Update pumps the bar each frame, and the screen is hidden only
 * after another component calls SetGameReady and scene activation has been allowed. Static fields
 * carry the target scene name and the low-pixel choice in from the lobby, and let the loaded game
 * report readiness and theme lists back. When more than one theme was reported, the theme buttons
 * appear after loading ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class LoadingBar : MonoBehaviour
{
    /// <summary>
    /// Multiplier on the async load progress passed to UpdateProgressing; at 1.0 the value is
    /// unchanged.
    /// </summary>
    private const float BAR_X = 1.0f;

    /// <summary>
    /// Set by lobby buttons before they load the loading scene; Start and LoadScene read it to pick
    /// labels, icons and the scene to load.
    /// </summary>
    static public string m_sLoadingSceneName = string.Empty;
    static public string m_sGameName = string.Empty;

    public GameObject m_Classic;
    public GameObject m_HighRoller;
    public GameObject m_SuperRoller;
    public GameObject m_org_loadingBar;
    public GameObject m_org_loadingText;
    public GameObject m_org_loadingStar;
	/// <summary>
	/// Bar sprite width and star start x are captured in Start so the star can move along the bar
	/// in proportion to progress.
	/// </summary>
	private float loadingBar_Lengh;
	private float loadingStar_Begin;

    public GameObject m_Homebtn;
    public AsyncOperation m_async = null;

    private string Classic = string.Empty;
    private string High = string.Empty;
    private string Super = string.Empty;

	private GameObject m_screen;
	/// <summary>
	/// Displayed progress from 0 to 1; it follows the timed steps in LoadScene, not the real load
	/// progress.
	/// </summary>
	private float m_fProgress;

	/// <summary>
	/// Static so the loaded game can flag readiness through SetGameReady; Start clears it for each
	/// loading run.
	/// </summary>
	static public bool m_bGameReady;
	private bool m_bLoaded;

    private XmlDocument m_LoadingXml;

    private bool m_bInitGameList;
    private bool m_bStartLoadScene;
    private bool m_bGameOpened;

    public GameObject[] IconAd;
    public GameObject[] GameLabel;
    public GameObject m_GameDescription;
    public GameObject[] GameStart;

    public GameObject deleteNode;

    /// <summary>
    /// When set, LoadScene loads the scene name with a _low suffix and clears the flag, so the
    /// choice applies to a single load.
    /// </summary>
    static public bool m_bUseLowPixelGame;
    private bool isOceanKing2Plus;


    void Start()
    {
		loadingStar_Begin = m_org_loadingStar.transform.localPosition.x;
		loadingBar_Lengh = m_org_loadingBar.GetComponent<UISprite> ().localSize.x;

        m_LoadingXml = new XmlDocument();
           // Label text below comes from the XML already held by DownloadLabel, so that document
           // must be loaded before this scene starts.
           m_LoadingXml = DownloadLabel.m_LoadingXml;


        ChangeGameLabel(m_sLoadingSceneName);
        ShowIconAd(m_sLoadingSceneName);
        ChangeLoadingLabel();

		// Static state left from an earlier loading run is cleared here, so theme info sent
		// through SetMultiThemesInfo before this point is discarded.
		m_bGameReady = false;
		m_bMultiThemes = false;
		m_themes = null;
		m_iGameID = 0;

        string gameName = LobbyGameDef.Instance.GetGameNameBySceneName(m_sLoadingSceneName);
        
		// Starting value for the doubling steps in LoadScene.
		m_fProgress = 0.1f;
		GameApp.m_bInGame = true;
        GameApp.m_bGameInLoading = true;
		Loadover = false;
    }

    IEnumerator LoadScene()
    {
        yield return new WaitForEndOfFrame();

        // Scene names containing this fragment at an index above zero map to one fixed scene name,
        // or its _low variant, instead of the name itself.
        int s_fCompareName = m_sLoadingSceneName.IndexOf("ceanKing2Plus");
        if ( s_fCompareName > 0 ) {
            isOceanKing2Plus = true;
        }
        else {
            isOceanKing2Plus = false;
        }
        
        if ( isOceanKing2Plus == true) {
            if( m_bUseLowPixelGame == true )
            {
                Debug.Log("123");
                m_async = Application.LoadLevelAdditiveAsync("OceanKing2Plus_low");
                m_bUseLowPixelGame = false ;
            }
            else {
                m_async = Application.LoadLevelAdditiveAsync("OceanKing2Plus");
            }
        }
        else {
            if( m_bUseLowPixelGame == true )
            {
                Debug.Log("m_sLoadingSceneName : " + m_sLoadingSceneName + "_low");
                DebugConsole.Log("m_sLoadingSceneName : " + m_sLoadingSceneName + "_low");
                m_async = Application.LoadLevelAdditiveAsync(m_sLoadingSceneName+"_low");
                m_bUseLowPixelGame = false;
            }
            else {
                Debug.Log("m_sLoadingSceneName : " + m_sLoadingSceneName);
                DebugConsole.Log("m_sLoadingSceneName : " + m_sLoadingSceneName);
                m_async = Application.LoadLevelAdditiveAsync(m_sLoadingSceneName);
            }
        }
        
        // Keeps the loaded scene from activating until the progress steps below finish.
        m_async.allowSceneActivation = false;


        // Progress doubles once per frame until the next doubling would reach 0.9, then jumps to
        // 0.95 and the loop exits: from 0.1 it shows 0.2, 0.4, 0.8, then 0.95.
        while (m_fProgress < 0.9f)
        {
			float temp = (m_fProgress * (1 / 0.5f));
			if(temp < 0.9f)
			{
				m_fProgress = (m_fProgress * (1 / 0.5f));
				yield return new WaitForEndOfFrame();
			}
			else
			{
				m_fProgress = 0.95f;
			}
        }
        
        // Activation is allowed here; UpdateProgressing can finish only after this point and after
        // SetGameReady has been called.
        m_async.allowSceneActivation = true;
        //等待 1 sec
        yield return new WaitForSeconds(1.0f);
      
        m_fProgress = 1.0f;
        yield return new WaitForSeconds(1.0f);
        // Tells Update that the theme panel may now be shown.
        Loadover = true;
    }

    void Update()
    {
        // The loading screen root is looked up by name each frame until found; UpdateProgressing
        // hides it at the end.
        if (m_screen == null)
        {
            m_screen = GameObject.Find("UIRoot_GameLoadingScreen");
        }

        // Bar updates run only after the game-list check below has marked the game as open and
        // LoadScene has created the load operation.
        if (m_async != null && m_bGameOpened)
        {
            float fProgress = ( m_async.progress * (BAR_X / 1.0f) );

            UpdateProgressing(fProgress);
        }

        // Init game list
        if (m_bInitGameList == false)
        {
            // Runs once. If the lobby game list is not loaded yet, it is filled from the user
            // client and the scene is checked against it; if the list already exists, the game
            // counts as open without a check.
            if (LobbyGameDef.Instance.IsInitGameList() == false)
            {
                LobbyGameDef.Instance.SetGameList(ClientNetwork.Instance.m_userClient.GameList);
                // check whether the reason of loading is to open game, or just open game lobby
                if (LobbyGameDef.Instance.IsGameOpenedBySceneName(m_sLoadingSceneName))
                {
                    m_bGameOpened = true;                    
                }
            }
            else
            {
                m_bGameOpened = true;              
            }

            m_bInitGameList = true;

            // An open game starts loading; a locked one shows a critical message whose confirm
            // button calls OnReturnLobby.
            if(m_bGameOpened)
            {
                // load new scene asynchronously
                StartCoroutine(LoadScene());
            }
            else
            {
                // show message pop up
                TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.LOBBY_GAME_LOCKED), (TopViewModel.TopMenuEventDelegate)this.OnReturnLobby, null);
            }
        }
		// Theme selection appears once: after the timed loading ends, themes were reported and the
		// scene load is done. Clearing Loadover keeps it from repeating.
		if(Loadover == true && m_bMultiThemes == true && m_async.isDone == true)
		{
			m_org_loadingText.SetActive(false);
			_ShowMultiThemesPanel();
			Loadover = false;
		}

    }

    void UpdateProgressing(float fProgress)
    {
        // Once the screen has been hidden, the bar is left as it is.
        if(m_bLoaded == true)
        {
            return;
        }


        if (m_org_loadingBar != null)
        {
            m_org_loadingBar.SetActive(true);

            // Any positive progress below 0.0396 is raised to 0.0396 so the bar never shows a
            // sliver; zero stays zero.
            if(m_fProgress > 0 && m_fProgress < 0.0396f) {
                m_fProgress = 0.0396f;
            }
            // The bar fills by its x scale and the star moves the same fraction of the bar width:
            // at 0.4 with a width of 500, the star sits 200 units right of its start.
            m_org_loadingBar.transform.localScale = new Vector3(m_fProgress,
                                                                m_org_loadingBar.transform.localScale.y,
                                                                m_org_loadingBar.transform.localScale.z);

			m_org_loadingStar.transform.localPosition = new Vector3(loadingStar_Begin + loadingBar_Lengh * m_fProgress,
			                                                        m_org_loadingStar.transform.localPosition.y,
			                                                        m_org_loadingStar.transform.localPosition.z);
            // Finishes when the game has reported ready and activation is allowed: it hides the
            // loading screen, marks it loaded so later calls return early, destroys deleteNode and
            // releases unused assets.
            if (m_bGameReady == true && m_async.allowSceneActivation == true)
            {
                Debug.LogError("Loading Over !!");
                m_screen.SetActive(false);

                m_bLoaded = true;

                Destroy(deleteNode);
                Resources.UnloadUnusedAssets();
            }
        }
    }

	/// <summary>
	/// Called from outside by the loaded game; it also clears the global in-loading flag.
	/// </summary>
	static public void SetGameReady()
	{
		m_bGameReady = true;
		GameApp.m_bGameInLoading = false;
	}

    /// <summary>
    /// Confirm callback of the locked-game message; it clears the in-game and in-loading flags that
    /// Start set.
    /// </summary>
    public void OnReturnLobby()
    {
	    GameApp.m_bInGame = false;
		GameApp.m_bGameInLoading = false;
    }

	static private bool m_bMultiThemes;
    static List<Bralefen.ThemeInfo> m_themes;

    /// <summary>
    /// Stores the themes and, for a non-empty list, turns on the theme panel and looks up the game
    /// ID by name. Start resets these fields, so this must be called after Start for the panel to
    /// appear.
    /// </summary>
    static public void SetMultiThemesInfo(List<Bralefen.ThemeInfo> themes, string sGameName)
	{
		m_themes = themes;
		if(m_themes.Count > 0)
		{
			m_bMultiThemes = true;
			m_iGameID = LobbyGameDef.Instance.GetGameIDByGameName(sGameName);
		}
	}

	static private int m_iGameID;
	/// <summary>
	/// With two themes the third button is hidden and the first two are placed at x -190 and 190.
	/// With more, the first three themes fill the three buttons. A single theme shows nothing.
	/// Button captions come from ChangeLoadingLabel.
	/// </summary>
	private void _ShowMultiThemesPanel()
	{
        if(m_themes.Count > 1)
		{
            m_Homebtn.SetActive(true);
			m_Classic.SetActive(true);
			m_HighRoller.SetActive(true);
			m_SuperRoller.SetActive(true);

			m_Classic.GetComponentInChildren<UILabel>().text = Classic;
			m_HighRoller.GetComponentInChildren<UILabel>().text = High;
			m_SuperRoller.GetComponentInChildren<UILabel>().text = Super;

			LobbyThemeSelectedBtn btn_0 = m_Classic.GetComponent<LobbyThemeSelectedBtn>();
			LobbyThemeSelectedBtn btn_1 = m_HighRoller.GetComponent<LobbyThemeSelectedBtn>();
			LobbyThemeSelectedBtn btn_2 = m_SuperRoller.GetComponent<LobbyThemeSelectedBtn>();
			if(m_themes.Count == 2)
			{
				m_SuperRoller.SetActive(false);
				btn_0.SetThemeName(m_themes[0].themeName);
				btn_1.SetThemeName(m_themes[1].themeName);

				m_Classic.transform.localPosition = new Vector3(-190, m_Classic.transform.localPosition.y, m_Classic.transform.localPosition.z);
				m_HighRoller.transform.localPosition = new Vector3(190, m_HighRoller.transform.localPosition.y, m_HighRoller.transform.localPosition.z);
			}
			else
			{
				btn_0.SetThemeName(m_themes[0].themeName);
				btn_1.SetThemeName(m_themes[1].themeName);
				btn_2.SetThemeName(m_themes[2].themeName);
			}
		}
	}
    private bool Loadover = false;

    /// <summary>
    /// Activates every ad icon whose object name equals the scene name; if nothing matches, none is
    /// shown.
    /// </summary>
    void ShowIconAd(string SceneName)
    {
        Debug.Log("SceneName : " + SceneName);
        for (int i = 0; i < IconAd.Length; i++ )
        {
            if (IconAd[i].name == SceneName)
            {
                IconAd[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Reads the three theme captions from fixed XML paths; each path must be present in the
    /// document.
    /// </summary>
    void ChangeLoadingLabel()
    {
        XmlNode Classic_XML = m_LoadingXml.SelectSingleNode("/LoadingLabel/MultiTheme/Classic");
        XmlNode High_XML = m_LoadingXml.SelectSingleNode("/LoadingLabel/MultiTheme/High");
        XmlNode Super_XML = m_LoadingXml.SelectSingleNode("/LoadingLabel/MultiTheme/Super");

        Classic = Classic_XML.InnerText;
        High = High_XML.InnerText;
        Super = Super_XML.InnerText;
    }

    /// <summary>
    /// Looks up the Game element whose Name attribute equals the scene name and checks its children
    /// M0 to M3. A child whose text is "0" is skipped. Otherwise its text attribute becomes the
    /// caption of GameLabel at the same index, and a start attribute of "1" activates the matching
    /// GameStart, so both arrays need at least four entries.
    /// </summary>
    void ChangeGameLabel(string SceneName)
    {
        if (m_LoadingXml != null)
        {
            string selectNode = "/LoadingLabel/Game[@Name='" + SceneName;
            if (m_LoadingXml.SelectSingleNode(selectNode + "']") != null)
            {
                XmlNode node = m_LoadingXml.SelectSingleNode(selectNode + "']");
                for (int i = 0; i < 4; i++)
                {
                    string Mx = "M" + i;
                    if (node.SelectSingleNode(Mx) != null)
                    {
                        XmlNode M_node = node.SelectSingleNode(Mx);
                        if (M_node.InnerText != "0")
                        {
                            string isStart = M_node.Attributes["start"].Value;
                            if (isStart == "1")
                                GameStart[i].SetActive(true);

                            GameLabel[i].GetComponentInChildren<UILabel>().text = M_node.Attributes["text"].Value;
                        }
                    }
                }
            }

        }
    }
    /// <summary>
    /// Drops the references held to the load operation and scene objects when the component is
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        m_async = null;
        IconAd = null;
        GameLabel = null;
        m_GameDescription = null;
        GameStart = null;
    }

} //-- Class
