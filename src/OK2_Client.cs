using Bralefen.Common;
using Bralefen.Types;
using Bralefen.User;

namespace OK2
{
	/// <summary>
	/// The OK2 game's side of ClientNetwork: Regist hands it to ClientNetwork, which finds the
	/// game's themes and joins one through it; then the server's commands come to the game through
	/// iG_cmdSender, and the user's money to the player's fort. Online only when the lobby logged
	/// in; started on its own the game plays in local mode.
	/// </summary>
	public class OK2_Client : IGameClientCallbacks
	{
		public const string DEF_GAME_NAME = "IG_OceanKing2";

		private static OK2_Client m_Instance;

		public static OK2_Client Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new OK2_Client();
				}
				return m_Instance;
			}
		}

		public IUserClient m_userClient;
		public IGameClient m_gameClient;
		private string m_szGameName = DEF_GAME_NAME;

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
			string szGameName = string.IsNullOrEmpty(LoadingBar.m_sGameName) ? DEF_GAME_NAME : LoadingBar.m_sGameName;
			ClientNetwork.Instance.RegistGameClient(this, LobbyGameDef.Instance.GetGameIDByGameName(szGameName), szGameName);
		}

		/// <summary>
		/// Makes the game client and asks for the game's themes; ClientNetwork joins one when they
		/// come (or lets the loading screen offer them).
		/// </summary>
		public void OnInit(IUserClient userClient, string gameName)
		{
			m_userClient = userClient;
			m_szGameName = gameName;
			m_gameClient = userClient.CreateGameClient(this);
			userClient.FindThemes(gameName);
		}

		public string GetGameName()
		{
			return m_szGameName;
		}

		public void Join(string themeName)
		{
			m_gameClient.Join(themeName, new ReleaseVersion());
		}

		public void Leave()
		{
			if (IsJoined)
			{
				m_gameClient.Leave();
			}
		}

		public void SendCommand(Command command)
		{
			if (m_gameClient != null)
			{
				m_gameClient.SendCommand(command);
			}
		}

		public void OnUpdate()
		{
		}

		public void OnJoined()
		{
			LoadingBar.SetGameReady();
		}

		public void OnJoinFailed()
		{
			if (OK2_GlobalResource.Instance != null)
			{
				OK2_GlobalResource.Instance.MainGame.OnServerTimeout(0f, lannelio.GameErrorCode.SERVER_RESPONSE_DATA_ERROR, string.Empty, true);
			}
		}

		public void OnLeft()
		{
			if (OK2_GlobalResource.Instance != null)
			{
				OK2_GlobalResource.Instance.MainGame.OnServerTimeout(0f, lannelio.GameErrorCode.DISCONNECTED_GAME_SERVER_DISCONNECT, string.Empty, true);
			}
		}

		public void OnCommand(Command command)
		{
			iG_cmdSender.Instance.SendToClientCommand(command);
		}

		public void OnMoneyChanged(int money)
		{
			_setMoney(money);
		}

		public void OnMoneyAdded(int money, int addMoney)
		{
			_setMoney(money);
		}

		public void OnLiveMoneyAdded(int money, int addMoney)
		{
			_setMoney(money);
		}

		/// <summary>
		/// The user's money is in cents; the fort shows credits.
		/// </summary>
		private void _setMoney(int money)
		{
			if (OK2_GlobalResource.Instance != null && OK2_GlobalResource.Instance.FortMgr.myFort != null)
			{
				OK2_GlobalResource.Instance.FortMgr.myFort.PlayerMoney = iG_RatioCtrl.Instance.CentToCredit(money);
			}
		}
	}
}
