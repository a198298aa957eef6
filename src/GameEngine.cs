using System.Collections;
using UnityEngine;
using lannelio;
using VELLAVEL;

/// <summary>
/// The boot object, kept through every scene. It reads config.xml once it has come, drives
/// ClientNetwork and the state manager each frame, runs the network check that ClientNetwork asks
/// GameApp for, opens the exit box on the back key, and hands sound on to SoundManager.
/// </summary>
public class GameEngine : MonoBehaviour
{
    private static GameEngine s_Instance;

    private bool m_bFinishLoadingConfig = false;
    private bool m_bDebugMode = false;
    private bool m_bClientMoneyMode = false;
    private int m_iAddMoney = 0;

    public static GameEngine Instance()
    {
        return s_Instance;
    }

    /// <summary>
    /// A second boot object (the boot scene loaded again) is left to DontDestroy_Fix to remove.
    /// </summary>
    void Awake()
    {
        if (s_Instance != null)
        {
            return;
        }
        s_Instance = this;
        DontDestroyOnLoad(gameObject);
        if (!ClientNetwork.IsInstanceExist())
        {
            ClientNetwork.CreateInstance();
        }
    }

    void Update()
    {
        if (s_Instance != this)
        {
            return;
        }

        if (!m_bFinishLoadingConfig && GameConfig_IG.instance.xml_file.isDone)
        {
            GameConfig_IG.instance.OnConfigLoaded();
            m_bFinishLoadingConfig = true;
        }

        if (GameApp.m_bCheckNetwork)
        {
            GameApp.m_bCheckNetwork = false;
            ClientNetwork.Instance.m_iCheckNetworkState = 1;
            StartCoroutine(_CheckNetwork());
        }

        if (GameApp.m_bEnableEscapeKey && !GameApp.m_bInGame && Input.GetKeyDown(KeyCode.Escape))
        {
            TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
                                                  TopViewModel.MessageUI_BtnType.YesNo,
                                                  GameErrorCode.instance.GetMsg(GameErrorCode.LOBBY_EXIT_GAME),
                                                  ClientNetwork.Instance.OnCloseExitBox);
        }

        ClientNetwork.Instance.Update();
        GameStateManager.Instance.Update();
    }

    /// <summary>
    /// Waits while the device has no network, then tells ClientNetwork to log in again.
    /// </summary>
    IEnumerator _CheckNetwork()
    {
        while (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return new WaitForSeconds(ClientNetwork.Instance.DELAY_TIME_PER_RECONNECT);
        }
        ClientNetwork.Instance.m_iCheckNetworkState = 2;
    }

    public bool IsFinishLoadingConfig()
    {
        return m_bFinishLoadingConfig;
    }

    /// <summary>
    /// Debug mode opens the log console when config.xml sets Debug value="1".
    /// </summary>
    public void SetDebugMode(bool bDebug)
    {
        m_bDebugMode = bDebug;
        if (m_bDebugMode && GameConfig_IG.instance.GetDebugValue() == "1")
        {
            DebugConsole.IsOpen = true;
        }
    }

    public void OnConnected()
    {
        GameStateManager.Instance.NextState = GameState.GS_PARTY;
    }

    public void OnOtherCmd(uint protocol, string args)
    {
        DebugConsole.Log("OnOtherCmd " + protocol + " " + args);
    }

    #region [Money]
    public void getLobbyClientMoney()
    {
    }

    public bool IsClientMoneyMode()
    {
        return m_bClientMoneyMode;
    }

    public void OnMoneyChanged(int money)
    {
    }

    public void OnServerMoneyChanged(int money)
    {
    }

    /// <summary>
    /// Money added from outside is told once the player is out of a game.
    /// </summary>
    public void OnMoneyAdded(int money, int addMoney)
    {
        m_iAddMoney += addMoney;
        if (!GameApp.m_bInGame)
        {
            checkAddMoneyMsg();
        }
    }

    public void OnLiveMoneyAdded(int money, int addMoney)
    {
    }

    public void checkAddMoneyMsg()
    {
        if (m_iAddMoney > 0)
        {
            TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Warning,
                                                  TopViewModel.MessageUI_BtnType.OnlyConfirm,
                                                  CommonStringTable.instance.GetMsg(CommonStringTable.LOBBY_ADD_MONEY_TEXT).Replace("%Money", m_iAddMoney.ToString()));
            m_iAddMoney = 0;
        }
    }
    #endregion [Money]

    #region [Sound]
    public void SetSoundListener(AudioListener audioListener)
    {
        if (audioListener != null && SoundManager.Instance() != null)
        {
            SoundManager.Instance().SetAudioListener(audioListener);
        }
    }

    public void PlaySound(AudioClip audioClip)
    {
        if (SoundManager.Instance() != null)
        {
            SoundManager.Instance().PlaySound(audioClip);
        }
    }

    public void PlayMusic(AudioClip audioClip)
    {
        if (SoundManager.Instance() != null)
        {
            SoundManager.Instance().PlayMusic(audioClip);
        }
    }

    public void RemoveMusic()
    {
        if (SoundManager.Instance() != null)
        {
            SoundManager.Instance().RemoveMusic();
        }
    }
    #endregion [Sound]
}
