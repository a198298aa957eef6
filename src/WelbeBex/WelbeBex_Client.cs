using Bralefen.Common;
using Bralefen.Types;
using Bralefen.User;
using UnityEngine;

namespace WelbeBex
{
    /// <summary>
    /// The game's link to the lobby's client. The game is online when it was started from the lobby
    /// (ClientNetwork is logged in): Regist hands this to ClientNetwork, which finds the game's themes
    /// and joins the one chosen through it, and the server's commands come to the game through
    /// iG_cmdSender. Started on its own it plays in local mode against LocalServer.
    /// </summary>
    public class WelbeBex_Client : IGameClientCallbacks
    {
        public const string DEF_GAME_NAME = "IG_WelbeBex";

        private static WelbeBex_Client s_instance;

        private IGameClient m_gameClient;
        private string m_gameName = DEF_GAME_NAME;
        private bool m_leaving;

        public static WelbeBex_Client Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new WelbeBex_Client();
                return s_instance;
            }
        }

        public bool IsOnline
        {
            get { return ClientNetwork.IsInstanceExist() && ClientNetwork.Instance.m_userClient != null; }
        }

        public bool IsJoined
        {
            get { return m_gameClient != null && m_gameClient.IsJoined(); }
        }

        /// <summary>
        /// Registers with ClientNetwork as the game the lobby launched.
        /// </summary>
        public void Regist()
        {
            string gameName = string.IsNullOrEmpty(LoadingBar.m_sGameName) ? DEF_GAME_NAME : LoadingBar.m_sGameName;
            m_leaving = false;
            ClientNetwork.Instance.RegistGameClient(this, LobbyGameDef.Instance.GetGameIDByGameName(gameName), gameName);
        }

        /// <summary>
        /// The game is set up: the lobby's loading screen may go.
        /// </summary>
        public void SetLoadingBarReady()
        {
            if (IsOnline)
                LoadingBar.SetGameReady();
        }

        /// <summary>
        /// Leaves the game: online the theme is left, locally the game stops.
        /// </summary>
        public void Leave()
        {
            if (IsOnline)
            {
                m_leaving = true;
                ClientNetwork.Instance.LeaveCurrentGame();
            }
            else
                Utility.SingletonMono<WelbeBex_MainGame>.Instance.StopGame();
        }

        /// <summary>
        /// Back to the lobby's game choice; a game started on its own has no lobby, so it quits.
        /// </summary>
        public void OnReturnSelectGame()
        {
            if (IsOnline)
                ClientNetwork.Instance.OnReturnSelectGame();
            else
                Application.Quit();
        }

        #region IGameClientCallbacks
        /// <summary>
        /// Makes the game client and asks the base for the game's themes; ClientNetwork joins one
        /// when they come (or lets the loading screen offer them).
        /// </summary>
        public void OnInit(IUserClient userClient, string gameName)
        {
            m_gameName = gameName;
            m_gameClient = userClient.CreateGameClient(this);
            userClient.FindThemes(gameName);
        }

        public string GetGameName()
        {
            return m_gameName;
        }

        public void Join(string themeName)
        {
            m_gameClient.Join(themeName, new ReleaseVersion());
        }

        /// <summary>
        /// ClientNetwork's leave: only a joined theme is left.
        /// </summary>
        void IGameClientCallbacks.Leave()
        {
            if (IsJoined)
                m_gameClient.Leave();
        }

        public void SendCommand(Command command)
        {
            if (m_gameClient != null)
                m_gameClient.SendCommand(command);
        }

        public void OnUpdate()
        {
        }

        /// <summary>
        /// The game's own join (JOIN_LOBBY_COMPLETE) follows from the server.
        /// </summary>
        public void OnJoined()
        {
            Utility.Debug.Log("Client - joined " + m_gameClient.themeName);
        }

        public void OnJoinFailed()
        {
            Utility.Debug.Log("Client - failed to join " + m_gameClient.themeName, Utility.Debug.ENUM_LOG_MODE.WARNING);
            ClientNetwork.Instance.OnReturnSelectGame();
        }

        /// <summary>
        /// Left without asking (kicked, server gone): the game stops and goes back to the lobby.
        /// </summary>
        public void OnLeft()
        {
            if (m_leaving)
                return;
            m_leaving = true;
            WelbeBex_MainGame game = Object.FindObjectOfType<WelbeBex_MainGame>();
            if (game != null)
                game.StopGame();
            ClientNetwork.Instance.OnReturnSelectGame();
        }

        public void OnCommand(Command command)
        {
            iG_cmdSender.Instance.SendToClientCommand(command);
        }

        /// <summary>
        /// The seat's credit is kept by the game itself: bets go at once, wins when their coins or
        /// bonus notices land, so the user's money is not pushed into it here.
        /// </summary>
        public void OnMoneyChanged(int money)
        {
        }

        public void OnMoneyAdded(int money, int addMoney)
        {
        }

        public void OnLiveMoneyAdded(int money, int addMoney)
        {
        }
        #endregion
    }
}
