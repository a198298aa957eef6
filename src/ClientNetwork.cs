/*
 * Acts as the single callback target for the base user client, and fans its events out to the
 * active game client, a registered GameObject and GameEngine. DoLogin must run first, because it
 * creates m_userClient, which every send and callback here relies on. RegistGameClient then
 * attaches a game client, which OnFoundThemes, OnJoined and OnLeaveGame drive. Update, called each
 * frame, pumps the user client, sends a heartbeat, and runs two checks: a network check that ends
 * in a reconnect, and a login rule check that ends in the lobby. Reconnect progress lives in
 * m_iDoReconnect, which OnDisconnected sets and OnConnected or Update consumes.
 */
using Bralefen.User;
using Bralefen.Common;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using LanvaNix.Game;
using LanvaNix.Network;
using lannelio;
using System;
using System.Linq;
using VELLAVEL;

public class ClientNetwork : IUserClientCallbacks
{
    /// <summary>
    /// Receives commands through SendMessage("OnCommand"). While it is null or destroyed, incoming
    /// commands wait in PacketQueue instead.
    /// </summary>
    private GameObject MainGameNetwork;
    /// <summary>
    /// OnAccessDenied compares reLoginCount against this limit and stops retrying once the limit is
    /// reached.
    /// </summary>
    public readonly int MAX_RECONNECT_TIMES = 12;
    public readonly int DELAY_TIME_PER_RECONNECT = 5;
    public bool preLoginFailed = false;
    /// <summary>
    /// Counts consecutive access denials. OnConnected resets it to zero, and so does the give-up
    /// path in OnAccessDenied.
    /// </summary>
    public int reLoginCount = 0;
    /// <summary>
    /// Reconnect mode, set by OnDisconnected. 0 means none pending, 1 means the base dropped
    /// outside a game, and 2 means it dropped inside a game, so OnConnected loads the game scene
    /// again instead of the lobby.
    /// </summary>
    public int m_iDoReconnect = 0;
	/// <summary>
	/// Update reads this flag and m_iCheckNetworkState only. State 0 asks GameApp to check the
	/// network, state 2 clears both values and starts _DoReconnect, and any other state waits.
	/// </summary>
	public bool m_bCheckNetwork = false;
	public int m_iCheckNetworkState = 0;
    /// <summary>
    /// Commands received with no GameObject registered. They are flushed in arrival order by
    /// RegisterOnCommand and dropped by OnConnected.
    /// </summary>
    List<Command> PacketQueue = new List<Command>();
	/// <summary>
	/// Taken from the game client inside OnDisconnected before that reference is cleared, so
	/// OnConnected can choose the scene to load again.
	/// </summary>
	public string m_sDoReconnectGameName = string.Empty;

	/// <summary>
	/// A one-shot callback: HandleLoginFinished calls it once, then puts the no-op default back.
	/// </summary>
	public HandleLoginFinishedCB m_handleLoginFinishedCB = null;
    public delegate void HandleLoginFinishedCB(bool bLoginSuccess);

    /// <summary>
    /// Update sends a heartbeat when at least 10 seconds have passed since this time.
    /// </summary>
    private DateTime m_HeartBeatLastSentTime = DateTime.Now;

    /// <summary>
    /// Cleared by a master kick and by OnReturnLogin, and set again in OnConnected. While false,
    /// OnDisconnected leaves m_iDoReconnect unchanged.
    /// </summary>
    public bool m_bEnableReconnect = true;

    private bool m_bBaseConnected = false;
    /// <summary>
    /// Set by OnConnected when it is not resuming a game. Update then waits for a game list and an
    /// allowed-login flag of at least 0 before it moves on to the lobby.
    /// </summary>
    private bool m_bStartCheckLoginRule = false;
    /// <summary>
    /// Cached by SendUserEnRealIP so that an in-game reconnect can send it again without asking the
    /// user.
    /// </summary>
    private string m_sEnRealIP = string.Empty;
    /// <summary>
    /// OnConnected loops over these values and sends one jackpot request for each theme ID.
    /// </summary>
    public enum ThemdID
    {
        IG_Laura = 32010001,
        IG_MagicPlus = 32020001,
    };

    private OnTransferMoneyCB m_dgOnTransferMoney = null;
    public delegate void OnTransferMoneyCB(int iFinalMoney, int iAddMoney, int iTransferMoneyType);

    /// <summary>
    /// Four jackpot values from OnS4RJP or BoardS4RJP. It stays null until the first of them
    /// arrives.
    /// </summary>
    private int[] jp;
    /// <summary>
    /// Maps a theme ID to the latest jackpot from OnGJP or BoardGJP. The jackpot type is not
    /// stored.
    /// </summary>
    public Dictionary<int, int> m_iMapIDJP = new Dictionary<int, int>();
    /// <summary>
    /// This class only ever sets these four flags to true, when the matching jackpot data arrives.
    /// </summary>
    public bool getS4RMoney = false;
    public bool getBoardS4R = false;
    public bool m_bisGetGameJP = false;
    public bool m_bisGetBroadGameJP = false;

    /// <summary>
    /// The game client that currently receives commands, money events and join or leave events.
    /// Reset sets it to null.
    /// </summary>
    private IGameClientCallbacks m_GameClient;
    /// <summary>
    /// Keeps the game client that was active when the base connection dropped.
    /// </summary>
    private IGameClientCallbacks m_WantReconnectGameClient;


    /// <summary>
    /// Private, so instances come only from CreateInstance or the Instance getter.
    /// </summary>
    private ClientNetwork()
    {
        Init();
    }

    //implementation of IUserClientCallbacks
    public void OnConnectFailed(Bralefen.Types.ReconnectParameters parameters)
    {
		DebugConsole.Log(" IUserClientCallbacks::OnConnectFailed");

        // Reports failure to any pending login callback, then drops the game client reference.
        HandleLoginFinished(false);
        Reset();
    }

    public void OnAccessDenied()
    {
		DebugConsole.Log(" IUserClientCallbacks::OnAccessDenied reson=" + m_userClient.accessDenyReason);

        reLoginCount++;
        string strMsg = string.Empty;
        // The listed reasons use the reason itself, cast to a byte, as the error message code. Any
        // other reason uses message 190 with the reason name added in brackets.
        switch (m_userClient.accessDenyReason)
        {
            case Bralefen.Types.AccessDenyReason.USER_NAME_NOT_FOUND:
            case Bralefen.Types.AccessDenyReason.DUPLICATE_LOGIN:
            case Bralefen.Types.AccessDenyReason.PASSWORD_INCORRECT:
            case Bralefen.Types.AccessDenyReason.INVALID_PROTOCOL_VERSION:
            case Bralefen.Types.AccessDenyReason.L1_REJECT:
            case Bralefen.Types.AccessDenyReason.NO_BASE:
            case Bralefen.Types.AccessDenyReason.USER_NAME_IS_EMPTY:
                strMsg = lannelio.GameErrorCode.instance.GetMsg((byte)m_userClient.accessDenyReason);
                break;
            default:
                strMsg = lannelio.GameErrorCode.instance.GetMsg(190u) + "(" + m_userClient.accessDenyReason + ")";
                break;
        }

        // Below the limit, the retry happens through Update's network check. For example, a count
        // of 11 retries, while the 12th denial shows the message, returns to login and clears all
        // reconnect counters.
        if (reLoginCount < MAX_RECONNECT_TIMES)
        {
            ClientNetwork.Instance.m_bCheckNetwork = true;
        }
        else
        {
            TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
                                                  TopViewModel.MessageUI_BtnType.OnlyConfirm, 
                                                  strMsg,
                                                  new TopViewModel.TopMenuEventDelegate(OnReturnLogin));
            HandleLoginFinished(false);
            IG_ErrorMessageUI.Instance().ShowUI(false);
            ClientNetwork.Instance.m_iDoReconnect = 0;
            ClientNetwork.Instance.reLoginCount = 0;
            ClientNetwork.Instance.m_bCheckNetwork = false;
        }

        Reset();
    }

    public void OnCloseExitBox()
    {
        VELLAVEL.GameStateManager.Instance.NextState = VELLAVEL.GameState.GS_EXIT;        
    }

	public void OnReturnLogin()
	{
        // Returns to the login scene. The flag set to -1 keeps Update's login rule check closed,
        // since that check needs a value of 0 or more.
        if (m_userClient != null && !m_userClient.IsDisconnected())
        {
            m_userClient.Disconnect();
        }

        m_bEnableReconnect = false;
        if (m_userClient != null)
        {
            m_userClient.AllowedLoginFlagByGroupName = -1;
        }

        bool loginFlag = false;
		if( m_userClient != null )
		{
			loginFlag = true;
			m_userClient = null;
		}

        VELLAVEL.GameApp.m_bEnableEscapeKey = true;
        VELLAVEL.GameApp.m_bInGame = false;

        LoginStage.Reset();

        Reset();

		// The Login scene loads only when a user client existed, so a second call with no client
		// does not reload it.
		if( loginFlag )
		{
			SceneManager.LoadScene("Login", LoadSceneMode.Single);
		}
	}

    public void OnReturnSelectGame()
    {
        VELLAVEL.GameApp.m_bInGame = false;
		SceneManager.LoadScene("ExitGame", LoadSceneMode.Single);

        Reset();
    }

    public void OnQuit()
    {
		SceneManager.LoadScene("LobbyExit", LoadSceneMode.Single);
	}

    public void Disconnect()
    {
        if (m_userClient != null && !m_userClient.IsDisconnected())
        {
            m_userClient.Disconnect();
        }
    }
    public void LeaveCurrentGame()
    {
        if (m_GameClient != null)
        {
            m_GameClient.Leave();
        }
    }

    /// <summary>
    /// Writes the theme ID and the jackpot type as two Int32 values in that order. The ref
    /// parameter is only read.
    /// </summary>
    private void SendGJackPotReq(int m_iThemeID, ref int m_iJPType)
    {
        Command cmd = new Command((byte)P.G_GJP);
        cmd.WriteInt32(m_iThemeID);
        cmd.WriteInt32(m_iJPType);
        m_userClient.SendCommandToBase(cmd);
    }

    public void OnConnected()
    {
		DebugConsole.Log(" IUserClientCallbacks::OnConnected");
        UnityEngine.Debug.Log(" IUserClientCallbacks::OnConnected");

        m_bBaseConnected = true;

        // The login callback runs before any request is sent, and before a scene changes in
        // reconnect mode 2.
        HandleLoginFinished(true);

        m_bEnableReconnect = true;

        Command cmd = new Command((byte)P.GTBase_ReqAllGroupLobbyOnlineRecord);
        m_userClient.SendCommandToBase(cmd);

        // Sends one jackpot request for each ThemdID value, always with type 0. Replies arrive in
        // OnGJP.
        foreach (int i in Enum.GetValues(typeof(ClientNetwork.ThemdID)))
        {
            int t = 0;
            SendGJackPotReq(i, ref t);
        }

        UnityEngine.Debug.Log("send cmd");

        LobbyGameDef.Instance.ResetGameList();

        if (GameEngine.Instance())
        {
            GameEngine.Instance().getLobbyClientMoney();
            GameEngine.Instance().OnConnected();
        }

        // Drops commands that were queued during the previous connection, so the next registered
        // GameObject does not receive them.
        PacketQueue.Clear();

        Instance.reLoginCount = 0;

        // Mode 2 goes straight back into the game that was interrupted. It sends the cached IP
        // again, or asks the user for it if none is cached.
        if (m_iDoReconnect == 2)
        {
            m_iDoReconnect = 0;

            IG_ErrorMessageUI.Instance().ShowUI(false);

            LoadingBar.m_sLoadingSceneName = LobbyGameDef.Instance.GetSceneNameByGameName(m_sDoReconnectGameName);
            LoadingBar.m_sGameName = m_sDoReconnectGameName;

            UnityEngine.Debug.Log("GameName : " + m_sDoReconnectGameName);

            if (m_sEnRealIP.Length > 0)
            {
                SendUserEnRealIP(m_sEnRealIP);
            }
            else
            {
                VELLAVEL.GameApp.m_bDoAskUserRealIP = true;
            }

            UnityEngine.Debug.Log("LoadingGame");
            SceneManager.LoadScene("LoadingGame", LoadSceneMode.Single);
        }
        else
        {
            // Otherwise the group-name permission request goes out, and Update finishes the login
            // once the reply arrives.
            m_bStartCheckLoginRule = true;

            VELLAVEL.GameApp.m_bDoAskUserRealIP = true;
            _SendGroupNameToAskAllowedLogin();
            // Only a fresh login, mode 0, saves the user ID. A lobby reconnect in mode 1 does not.
            if (m_iDoReconnect == 0)
            {
                // save the user id
                LobbyHandleUserInfoConfig.SaveUserID();
            }
        }
    }

    /// <summary>
    /// regist a game client to m_userClient
    /// </summary>
    /// <param name="gameClient">game client</param>
    public void RegistGameClient(IGameClientCallbacks gameClient, int iGameID, string sGameName)
    {
        // The game client gets the user client before the select-game command is sent, so it is
        // ready for the replies.
        m_GameClient = gameClient;
        m_GameClient.OnInit(m_userClient, sGameName);

        Command cmd = new Command(P.KFC_SelectGame, iGameID);
        m_userClient.SendCommandToBase(cmd);
    }

    private void SetPlayerInfo()
    {
    }


    /// <summary>
    /// being called when base disconnected
    /// </summary>
    public void OnDisconnected()
    {
        DebugConsole.LogError("OnDisconnected");
		m_bBaseConnected = false;
        m_bStartCheckLoginRule = false;

        // A master kick turns off reconnecting and the escape key. The kick message appears here
        // only outside a game.
        if (m_userClient.disconnectReason == Bralefen.Types.UserDisconnectReason.MASTER_KICKED)
        {
            m_bEnableReconnect = false;
            VELLAVEL.GameApp.m_bEnableEscapeKey = false;

            if (m_GameClient == null)
            {
                TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
                                                      TopViewModel.MessageUI_BtnType.OnlyConfirm, 
                                                      lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.DISCONNECTED_MASTER_KICKED) + "\n(" + lannelio.GameErrorCode.DISCONNECTED_MASTER_KICKED.ToString() + ")",
                                                      new TopViewModel.TopMenuEventDelegate(OnReturnLogin));
            }
        }

        DebugConsole.Log(" IUserClientCallbacks::OnDisconnected reson=" + m_userClient.disconnectReason);

        LobbyGameDef.Instance.ResetGameList();

        ConnectedFlag = false;

        // Moves to mode 1, and then to mode 2 if a game client is active. For example, a drop
        // during a game with reconnect enabled ends at mode 2.
        if (m_bEnableReconnect)
        {
			m_iDoReconnect = 1;
			DebugConsole.Log("m_iDoReconnect = 1");
        }

        if (m_GameClient != null)
        {
            m_GameClient.Leave();

            if (m_bEnableReconnect)
            {
                m_iDoReconnect = 2;
                DebugConsole.Log("m_iDoReconnect = 2");
            }

            // The game name is read before m_GameClient is cleared below, because OnConnected
            // needs it to pick the scene.
            m_sDoReconnectGameName = m_GameClient.GetGameName();

            m_WantReconnectGameClient = m_GameClient;
        }

        m_GameClient = null;

        Reset();

        // Any pending reconnect shows the error UI and starts the network check. Update turns that
        // check into _DoReconnect once the state reaches 2.
        if (m_iDoReconnect > 0)
        {
            IG_ErrorMessageUI.Instance().ShowUI(true);
            m_bCheckNetwork = true;
        }
    }


    public void OnFoundThemes( List<Bralefen.ThemeInfo> themes )
    {
        List<Bralefen.ThemeInfo> OK2PC_Server = new List<Bralefen.ThemeInfo>();
        bool ShowOK2PC = false;

        string sMonkeyThemeHeader = "IG_Monkey3D";
        string sStoryThemeHeader = "IG_MonkeyStoryPlus_"; 
        string sOceanKingHeader = "IG_OceanKing2";
        string sOceanKingPlusHeader = "IG_OceanKing2Plus";

        foreach (Bralefen.ThemeInfo item in themes)
        {
            // The length checks come first so that Substring never runs on a name shorter than the
            // prefix.
            if ((item.themeName.Length >= sMonkeyThemeHeader.Length && item.themeName.Substring(0, sMonkeyThemeHeader.Length) == sMonkeyThemeHeader) ||
                    (item.themeName.Length >= sStoryThemeHeader.Length && item.themeName.Substring(0, sStoryThemeHeader.Length) == sStoryThemeHeader) ||
                    (item.themeName.Length >= sOceanKingHeader.Length && item.themeName.Substring(0, sOceanKingHeader.Length) == sOceanKingHeader) ||
                    (item.themeName.Length >= sOceanKingPlusHeader.Length && item.themeName.Substring(0, sOceanKingPlusHeader.Length) == sOceanKingPlusHeader)
                    )
            {
                ShowOK2PC = true;

                // Only the listed exact names go into the filtered list. Other themes with a
                // matching prefix still turn on filtering but are dropped.
                if (item.themeName == sMonkeyThemeHeader + "_99")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sStoryThemeHeader + "99")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sOceanKingHeader + "_99")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sOceanKingHeader + "_Normal_99")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sOceanKingHeader + "_Anglerfish_99")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sOceanKingHeader + "_Crab_99")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sOceanKingHeader + "_Sarcosuchus_99")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sOceanKingHeader + "_Kraken_99")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sOceanKingPlusHeader + "_01")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sOceanKingPlusHeader + "_Rookie_99")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sOceanKingPlusHeader + "_Normal_99")
                {
                    OK2PC_Server.Add(item);
                }
                else if (item.themeName == sOceanKingPlusHeader + "_Club_99")
                {
                    OK2PC_Server.Add(item);
                }

                // When this setting is on, every matching theme sets ShowOK2PC back to false, so
                // the full list is kept.
                if (CheckVersion.b_isUseOK2PCServer)
                {
                    ShowOK2PC = false;
                }
            }
        }

        // For example, a list of IG_Monkey3D_01, IG_Monkey3D_99 and a theme without a matching
        // prefix is reduced to IG_Monkey3D_99 alone.
        if (ShowOK2PC == true)
        {
            themes = OK2PC_Server;
        }



        DebugConsole.Log(" IUserClientCallbacks::OnFoundThemes");

        // ThemeInfos ends up pointing at the list kept here, and SelectGame indexes into it.
        ThemeInfos = null;
        ThemeInfos = new List<Bralefen.ThemeInfo>();
        ThemeInfos.Clear();
        ThemeInfos = themes;
        bHadGotThemeInfos = true;

        DebugConsole.Log("themes number=" + themes.Count);

        // With no theme left, the failure is recorded, a message is shown, and the game client is
        // told the join failed.
        if (themes.Count <= 0)
        {
            DebugConsole.Log("No Game Server alive");

            preLoginFailed = true;

            TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
                                                  TopViewModel.MessageUI_BtnType.OnlyConfirm,
                                                  lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.JOINGAME_THEME_NOT_ACTIVE),
                                                  new TopViewModel.TopMenuEventDelegate(OnReturnSelectGame));

            //a little hack. it directly jump back to exit game
            m_GameClient.OnJoinFailed();

            return;
        }

        foreach (var theme in themes)
        {
            DebugConsole.Log(theme.themeName);
        }

        // A single theme is joined straight away. Several themes go to LoadingBar so the user can
        // choose, which then leads to JoinGame or SelectGame.
        if (themes.Count == 1)
        {
            m_GameClient.Join(themes[0].themeName);
        }
        else if (themes.Count > 1)
        {
            LoadingBar.SetMultiThemesInfo(themes, m_GameClient.GetGameName());
        }
    }



	public void JoinGame(string sThemeName)
	{
		m_GameClient.Join(sThemeName);
	}

    public void OnReplyWebPage(string url, Bralefen.WebPageKind kind)
    {
        // Any URL that contains "aspx" gets a trailing "?" before the platform opens it.
        if (url.Contains("aspx")) url += "?";
        UnityEngine.Application.OpenURL(url);
    }

    public void OnReplyLcEncode(string lc, Bralefen.WebPageKind kind, bool isWebFrame)
    {
        //internal method not implimented
    }

    public void OnReplyCareerStats(Bralefen.Types.CareerStats status)
    {
        //internal method not implimented
    }

    public void OnServiceEvent(Bralefen.User.ServiceEvent serviceEvent)
    {
        //internal method not implimented
    }

    public void OnMoneyChanged(int money)
    {
        // In client money mode, the server value goes to a separate GameEngine handler.
        if (GameEngine.Instance().IsClientMoneyMode())
        {
            GameEngine.Instance().OnServerMoneyChanged(money);
        }
        else
        {
            GameEngine.Instance().OnMoneyChanged(money);
        }

        if (m_GameClient != null)
        {
            m_GameClient.OnMoneyChanged(money);
        }
    }

    public void OnMoneyAdded(int money, int addMoney)
    {
        UnityEngine.Debug.Log("add");

                 // While CallWebview.inEV is true, an EVGame is created for the current user
                 // before the amounts are passed on.
                 bool EV = CallWebview.inEV;
        if (EV==true)
        {
            EVGame.Instance.Create(false, m_userClient.userName);
        }
        else
        {
            UnityEngine.Debug.Log("in lobby");

        }



        GameEngine.Instance().OnMoneyAdded(money, addMoney);

        if (m_GameClient != null)
        {
            m_GameClient.OnMoneyAdded(money, addMoney);
        }
    }

    public void OnLiveMoneyAdded(int money, int addMoney)
    {
        UnityEngine.Debug.Log("live add");

        GameEngine.Instance().OnLiveMoneyAdded(money, addMoney);

        if (m_GameClient != null)
        {
            m_GameClient.OnLiveMoneyAdded(money, addMoney);
        }
    }

    public void OnTransferMoney(int iFinalMoney, int iAddMoney, int iTransferMoneyType)
    {
        UnityEngine.Debug.Log("OnTransferMoney");
        // At most one subscriber, set through SetOnTransferMoneyCB. The event is skipped when none
        // is set.
        if (m_dgOnTransferMoney != null)
            m_dgOnTransferMoney(iFinalMoney, iAddMoney, iTransferMoneyType);
    }

    public void OnS4RJP(int Jp1, int Jp2, int Jp3, int Jp4)
    {
        // Allocates a new array on each call, so an array returned earlier by getS4R keeps its old
        // values.
        jp = new int[4];
        jp[0] = Jp1;
        jp[1] = Jp2;
        jp[2] = Jp3;
        jp[3] = Jp4;
        UnityEngine.Debug.Log("get");
        getS4RMoney = true;

    }

    public void BoardS4RJP(int Jp1, int Jp2, int Jp3, int Jp4)
    {
        // Unlike OnS4RJP, this writes into the existing array, so callers that hold it from getS4R
        // see the new values.
        if (jp == null)
        {
            jp = new int[4];
        }
        jp[0] = Jp1;
        jp[1] = Jp2;
        jp[2] = Jp3;
        jp[3] = Jp4;
        UnityEngine.Debug.Log("get");
        getS4RMoney = true;
        getBoardS4R = true;
    }


    public int[] getS4R()
    {
        if (jp != null)
        {
            return jp;
        }
        return null;
    }

    /// <summary>
    /// Inserts or overwrites the jackpot for the theme. The type is only logged.
    /// </summary>
    public void OnGJP(int m_iThemeID, int m_iJPType, int m_iJackpot)
    {
        UnityEngine.Debug.Log("GAME JP ID :" + m_iThemeID + "m_iJPType :" + m_iJPType + "m_iJackpot : " + m_iJackpot);
        if (!m_iMapIDJP.ContainsKey(m_iThemeID))
        {
            m_iMapIDJP.Add(m_iThemeID, m_iJackpot);
        }
        else
        {
            m_iMapIDJP[m_iThemeID] = m_iJackpot;
        }
        m_bisGetGameJP = true;
    }
    public void BoardGJP(int m_iThemeID, int m_iJPType, int m_iJackpot)
    {
        // Stores the value the same way as OnGJP, and also sets the board flag.
        UnityEngine.Debug.Log("GAME JP ID :" + m_iThemeID + "m_iJPType :" + m_iJPType + "m_iJackpot : " + m_iJackpot);
        if (!m_iMapIDJP.ContainsKey(m_iThemeID))
        {
            m_iMapIDJP.Add(m_iThemeID, m_iJackpot);
        }
        else
        {
            m_iMapIDJP[m_iThemeID] = m_iJackpot;
        }
        m_bisGetGameJP = true;
        m_bisGetBroadGameJP = true;
    }

    public void OnOtherCmd(uint protocol, string args)
    {
        GameEngine.Instance().OnOtherCmd(protocol, args);
    }

    public void OnJoined()
    {
        DebugConsole.Log("OnJoined");

        // Marks the game as connected and switches to GS_PLAY before the game client hears about
        // the join.
        OnGameConnected();

        if (m_GameClient != null)
        {
            m_GameClient.OnJoined();
        }
    }

    public void OnJoinFailed()
    {
        if (m_GameClient != null)
        {
            m_GameClient.OnJoinFailed();
        }
        Reset();
    }

    /// <summary>
    /// A null or destroyed GameObject is ignored and the queue is kept. A valid one receives every
    /// queued command in arrival order.
    /// </summary>
    public void RegisterOnCommand(GameObject r_GameObject)
    {
        if (r_GameObject)
        {
            MainGameNetwork = r_GameObject;
            if (PacketQueue.Count > 0)
            {
                foreach (var command in PacketQueue)
                {
                    MainGameNetwork.SendMessage("OnCommand", command);
                }
                PacketQueue.Clear();
            }
        }
    }

    public void UnRegisterOnCommand(GameObject r_GameObject)
    {
        // Clears the target only if it is the same object, so an older object cannot remove a
        // newer registration.
        if (MainGameNetwork == r_GameObject)
        {
            MainGameNetwork = null;
        }
    }

    /// <summary>
    /// Each command goes to both the registered GameObject and the game client, whichever exist;
    /// with no GameObject registered it is queued for the next RegisterOnCommand.
    /// </summary>
    public void OnCommand(Command command)
    {
        // A Unity object that has been destroyed counts as false here, so commands are queued
        // instead of being sent to it.
        if (MainGameNetwork)
        {
            MainGameNetwork.SendMessage("OnCommand", command);
        }
        else
        {
            PacketQueue.Add(command);
        }

        if (m_GameClient != null)
        {
            m_GameClient.OnCommand(command);
        }

        return;
    }
    //Implementation of IUserClientCallbacks End here
    #region "Singleton Static method & vars"
    private static ClientNetwork _Instance = null;

    /// <summary>
    /// A second call logs a warning and keeps the existing instance.
    /// </summary>
    public static void CreateInstance()
    {
        if (_Instance != null)
        {
            DebugConsole.LogWarning("WARNING: ClientNetwork already has an instance! METHOD: " + MethodBase.GetCurrentMethod());
            return;
        }

        _Instance = new ClientNetwork();

        if (_Instance == null)
        {
            DebugConsole.LogError("ERROR: ClientNetwork failed to create an instance! METHOD: " + MethodBase.GetCurrentMethod());
        }
    }

    public static void DestroyInstance()
    {
        if (_Instance == null)
        {
            DebugConsole.LogWarning("WARNING: ClientNetwork has no instance! METHOD: " + MethodBase.GetCurrentMethod());
        }
    }
    #endregion

	public bool DoLogin(Bralefen.Types.ConnectParameters paras, bool isDirectlyConnectToBase)
	{
		// Replaces any previous user client with a new one that reports to this object. The result
		// arrives later through OnConnected, OnConnectFailed or OnAccessDenied, not through the
		// return value.
		m_userClient = UserClientFactory.CreateUserClient(this);
        m_userClient.SetGameNameAndID(GameDefine.GAME_NAME, GameDefine.GAME_ID);
		m_userClient.DirectlyConnectToBase = isDirectlyConnectToBase;
		m_userClient.Connect(paras);

		return true;
	}

	public bool DoLogout()
	{
		m_userClient.Disconnect();
		
		return true;
	}

    public void SelectGame(int iRoomIdx)
    {
        // Indexes the list kept by the last OnFoundThemes.
        m_GameClient.Join(ThemeInfos[iRoomIdx].themeName);
    }

    public void LeaveGame()
    {
        if (m_GameClient != null)
        {
            m_GameClient.Leave();
        }
        Reset();
    }

    //implementation of IUserClientCallbacks
    public void OnAccessDenied(PERMISSION_TYPE permission)
    {
        DebugConsole.Log("OnAccessDenied" + permission);
    }

    /// <summary>
    /// Tracks the game connection, not the base connection. It is true from OnGameConnected until
    /// OnLeaveGame or OnDisconnected.
    /// </summary>
    private bool ConnectedFlag = false;

    /// <summary>
    /// Return true if the client is connected to a game
    /// </summary>
    public bool IsConnected
    {
        get
        {
            return ConnectedFlag;
        }
    }

    public void OnGameConnected()
    {
        DebugConsole.Log("OnGameConnected");

        ConnectedFlag = true;

        VELLAVEL.GameStateManager.Instance.NextState = VELLAVEL.GameState.GS_PLAY;
    }

    /// <summary>
    /// Being called when kicked out of this game
    /// </summary>
    public void OnLeaveGame(LeaveGameReason reason)
    {
        DebugConsole.Log("Leave Game:" + reason);

        ConnectedFlag = false;

        // Only a game server shutdown shows a message. Every reason still notifies the game client
        // and drops it.
        switch (reason)
        {
            case LeaveGameReason.USER_REQUEST:
            case LeaveGameReason.MASTER_KICK:
                break;
            case LeaveGameReason.LEAVE_GAME_GAME_SERVER_SHUTDOWN:
                {
                    TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
                                                          TopViewModel.MessageUI_BtnType.OnlyConfirm,
                                                          lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.DISCONNECTED_GAME_SERVER_DISCONNECT),
                                                          new TopViewModel.TopMenuEventDelegate(OnReturnSelectGame));
                    break;
                }
            default: break;
        }
        
        if (m_GameClient != null)
        {
            m_GameClient.OnLeft();
        }

        Reset();
    }

    /// <summary>
    /// Return a instance, if no instance exist, creat one.
    /// </summary>
    public static ClientNetwork Instance
    {
        // Creates the instance lazily on first access, with a warning.
        get
        {
            if (_Instance == null)
            {
                DebugConsole.LogWarning("WARNING: ClientNetwork has no instance METHOD: " + MethodBase.GetCurrentMethod());
                ClientNetwork.CreateInstance();
            }

            return _Instance;
        }
    }

    public static bool IsInstanceExist()
    {
        if (_Instance == null)
        {
            return false;
        }

        return true;
    }

    public void SendCommand(Command command)
    {
        if (m_GameClient != null)
        {
            m_GameClient.SendCommand(command);
        }
    }

    /// <summary>
    /// call the main process of base-network-client
    /// </summary>
    public void Update()
    {
        if (m_userClient != null)
        {
            // The user client is pumped first, so callbacks it raises this frame have already run
            // when the game client updates.
            m_userClient.MainProcess();
        }

        if (m_GameClient != null)
        {
            m_GameClient.OnUpdate();
        }

        if (m_bCheckNetwork)
        {
            DebugConsole.LogError("Network state : " + m_iCheckNetworkState);
            if (m_iCheckNetworkState == 0)
            {
                VELLAVEL.GameApp.m_bCheckNetwork = true;
            }
            else if (m_iCheckNetworkState == 2)
            {
                m_iCheckNetworkState = 0;
                m_bCheckNetwork = false;

                _DoReconnect();
            }
        }

        if (m_userClient != null && !m_userClient.IsDisconnected())
        {
            DateTime CurrentTime = DateTime.Now;
            long n = CurrentTime.Ticks - m_HeartBeatLastSentTime.Ticks;
            TimeSpan t = new TimeSpan(n);
            // The negative case sends a heartbeat at once if the clock went backwards. For
            // example, after 9.9 seconds nothing is sent, and after 10 seconds one heartbeat goes
            // out and the timer restarts.
            if (t.TotalSeconds >= 10 || t.TotalSeconds < 0)
            {
                m_HeartBeatLastSentTime = CurrentTime;
                Command cmd = new Command((byte)P.GTBase_ReqHeartBeat);
                m_userClient.SendCommandToBase(cmd);
            }
        }

        // Runs once per login, after the game list has arrived and the allowed-login flag has been
        // set, either by the reply or to 1 locally.
        if (m_bStartCheckLoginRule && 
            m_userClient != null && 
            m_userClient.GameList != string.Empty &&
            m_userClient.AllowedLoginFlagByGroupName >= 0)  
        {
            m_bStartCheckLoginRule = false;

            string sCurrentRegionGroup = GameConfig_IG.instance.GetGroupName();
            // For the "VN" group the flag is forced to 1, so login always goes ahead. A refusal,
            // flag 0, only clears the assigned category.
            if( sCurrentRegionGroup == "VN" )
            {
                int iCurrentFlag = m_userClient.AllowedLoginFlagByGroupName;
                m_userClient.AllowedLoginFlagByGroupName = 1;

                if (iCurrentFlag == 0)
                {
                    GameConfig_IG.instance.m_sAssignedCategory = string.Empty;
                }
            }

            // A flag of 0 shows an error and returns to login. Any other value loads the game
            // list, hides the reconnect UI, clears the reconnect mode and opens the Lobby.
            if (m_userClient.AllowedLoginFlagByGroupName == 0)
            {
                TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical,
                                                      TopViewModel.MessageUI_BtnType.OnlyConfirm,
                                                      lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.LOGINFAILED_INVALID_GROUPNAME) + "(" + lannelio.GameErrorCode.LOGINFAILED_INVALID_GROUPNAME.ToString() + ")");
                OnReturnLogin();
            }
            else
            {

                LobbyGameDef.Instance.SetGameList(m_userClient.GameList);

                bool bNeedHideLoginLoadingUI = false;
                if (m_iDoReconnect > 0)
                {
                    IG_ErrorMessageUI.Instance().ShowUI(false);
                    bNeedHideLoginLoadingUI = true;
                }

				m_iDoReconnect = 0;

                VELLAVEL.GameApp.m_bInGame = false;

                SceneManager.LoadScene("Lobby");
            }
        }
    }
    #region "Constructor & helper methods"
    private void Init()
    {
        bHadGotThemeInfos = false;
        // Sets the one-shot login callback to the no-op default, so HandleLoginFinished can always
        // call it.
        m_handleLoginFinishedCB = new HandleLoginFinishedCB(_DefaultHandleLoginFinished);
    }

    private void Release()
    {
    }
    ~ClientNetwork()
    {
        Release();
    }

    public List<Bralefen.ThemeInfo> ThemeInfos { get; private set; }

    public bool bHadGotThemeInfos { get; private set; }
    #endregion
    #region "Properties"
    public uint GetThemeId()
    {
        return 0;
    }
    public Bralefen.User.IUserClient m_userClient { get; private set; }
    #endregion
    #region "Private methods"
    /// <summary>
    /// Only drops the reference and never calls Leave. Callers that need a leave call it first.
    /// </summary>
    private void Reset()
    {
        m_GameClient = null;
    }

    private void _DoReconnect()
    {
        // Restarts the whole login flow through LoginStage.
        LoginStage.Reset();
        LoginStage.DoStartLogin();
    }

	public void HandleLoginFinished(bool bLoginSuccess)
	{
		// Calls whatever callback is set, then restores the default, so each callback set from
		// outside fires at most once.
		m_handleLoginFinishedCB(bLoginSuccess);

		_ResetHandleLoginFinishedCB();
	}

    private void _ResetHandleLoginFinishedCB()
    {
        m_handleLoginFinishedCB = new HandleLoginFinishedCB(_DefaultHandleLoginFinished);
    }

	private void _DefaultHandleLoginFinished(bool bLoginSuccess)
	{
		return;
	}

    private void _SendGroupNameToAskAllowedLogin()
    {
        string sGroupName = GameConfig_IG.instance.GetGroupName();
        if (m_userClient != null)
        {
            // An empty group name skips the request and sets the flag to 1 locally, so Update's
            // login rule check can continue.
            if (sGroupName.Length > 0)
            {
                Command command = new Command(P.BRALEFEN_REQ_CHECKALLOWEDLOGIN);
                command.WriteString(sGroupName, Bralefen.Serialization.StringType.WIDE);
                m_userClient.SendCommandToBase(command);
            }
            else
            {
                m_userClient.AllowedLoginFlagByGroupName = 1;
            }
        }
    }

    public void SendUserEnRealIP(string sEnRealIP)
    {
        // An empty value is ignored and does not overwrite the cached IP that OnConnected sends
        // again.
        if (m_userClient != null && sEnRealIP.Length > 0)
        {
            m_sEnRealIP = sEnRealIP;
            Command command = new Command(P.BRALEFEN_SEND_GAME_SSL_INFO);
            command.WriteString(m_sEnRealIP, Bralefen.Serialization.StringType.NARROW);
            m_userClient.SendCommandToBase(command);
        }
    }

    public void SetOnTransferMoneyCB(OnTransferMoneyCB cb)
    {
        // Replaces any earlier subscriber, because only one delegate is kept.
        m_dgOnTransferMoney = cb;
    }
    
    public void ResetOnTransferMoneyCB()
    {
        m_dgOnTransferMoney = null;
    }

    #endregion
}
