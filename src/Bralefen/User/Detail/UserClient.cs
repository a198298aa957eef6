/*
 * Connects a user in up to two stages and then keeps that session alive, all driven by repeated
 * MainProcess calls rather than threads or timers. ProcessLogin and ProcessBase poll each
 * transceiver's state and move the State field forward. Once the base connection exists, its
 * commands reach OnBaseCommand through the event attached in ConnectBase. Games wait in
 * m_joiningGames until their join permit arrives and then sit in m_games under the game index the
 * base assigned. Deny, Fail, Lost and Disconnect all end in CloseAll and DISCONNECTED, and each of
 * the first three then raises a single callback through Callback.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Bralefen.Common;
using Bralefen.Protocols;
using Bralefen.Serialization;
using Bralefen.Types;
using Bralefen.User.Message;
using Bralefen.User.Transceiver;
using Ishtar;

namespace Bralefen.User.Detail
{
    /// <summary>
    /// Implementation of IUserClient. Connect opens the login server (unless DirectlyConnectToBase)
    /// and asks it for a transfer; the permit names the base server, which is then opened with the
    /// login's check key. Once the base has granted access the user info is requested, and its
    /// arrival is OnConnected. Everything runs on the thread that calls MainProcess: received
    /// commands are turned into IUserClientCallbacks calls, game and service commands go to their
    /// clients, and joined games send their keep-alive.
    /// </summary>
    internal sealed class UserClient : IUserClientSealed
    {
        /// <summary>
        /// Connect leaves UNCONNECTED or DISCONNECTED for CONNECTING, and only OnUserInfo moves on
        /// to CONNECTED. DISCONNECTING lasts only inside Disconnect. Deny, Fail, Lost and
        /// Disconnect all finish in DISCONNECTED.
        /// </summary>
        enum State : byte
        {
            UNCONNECTED,
            CONNECTING,
            CONNECTED,
            DISCONNECTING,
            DISCONNECTED,
        }

        IUserClientCallbacks m_callbacks;
        ExceptionHandler m_exceptionHandler;
        State m_state;
        LoginTransceiver m_login;
        BaseTransceiver m_base;
        /// <summary>
        /// Ensures RequestTransfer is sent once per Connect, even though ProcessLogin sees the
        /// CONNECTED login state on every tick; Connect clears it.
        /// </summary>
        bool m_transferRequested;
        /// <summary>
        /// Ensures REQUEST_USER_INFO is sent once per Connect while the base reports CONNECTED on
        /// every tick; Connect clears it.
        /// </summary>
        bool m_userInfoRequested;
        /// <summary>
        /// Set by SetGameNameAndID and used by Connect only as a default for an empty
        /// initialGameName.
        /// </summary>
        string m_gameName = string.Empty;
        /// <summary>
        /// Used by Connect as the gameKind when the caller's userClientKey has a zero gameKind.
        /// </summary>
        short m_gameId;
        /// <summary>
        /// Incremented before each theme keep-alive, so the first one carries 1. Neither Connect
        /// nor CloseAll resets it, so it keeps counting across all games and sessions.
        /// </summary>
        uint m_keepAliveSerialNo;
        /// <summary>
        /// Its interval and timeout are scaled by 1000 in the two getters below.
        /// </summary>
        ThemeKeepAliveSetting m_keepAliveSetting = new ThemeKeepAliveSetting();
        /// <summary>
        /// Games whose join request has been sent and whose PERMIT_JOIN_GAME has not yet arrived.
        /// OnPermitJoinGame matches permits against this list in request order.
        /// </summary>
        List<GameClient> m_joiningGames = new List<GameClient>();
        /// <summary>
        /// Joined games keyed by the game index from their permit. Every REDIRECT and PASS from a
        /// game is routed by that index.
        /// </summary>
        Dictionary<uint, GameClient> m_games = new Dictionary<uint, GameClient>();
        /// <summary>
        /// Holds one client per service type. Its entries outlive CloseAll and go only through
        /// DestroyAllServiceClient.
        /// </summary>
        Dictionary<ServiceType, ServiceClient> m_services = new Dictionary<ServiceType, ServiceClient>();
        /// <summary>
        /// Holds the last state the base reported for each type. It survives
        /// DestroyAllServiceClient, so a new client of that type starts from it, but CloseAll
        /// clears it.
        /// </summary>
        Dictionary<ServiceType, ServiceUserState> m_serviceStates = new Dictionary<ServiceType, ServiceUserState>();
        /// <summary>
        /// Replaced as a whole by each USER_INFO. The money notifications then overwrite only its
        /// money.
        /// </summary>
        UserCredit m_credit = new UserCredit();

        /// <summary>
        /// Everything starts unfilled. GameList stays empty until MOBILE_GAME_LIST arrives, and
        /// AllowedLoginFlagByGroupName stays -1 until IS_IN_GROUPNAME_ACK.
        /// </summary>
        public UserClient(IUserClientCallbacks callbacks)
        {
            m_callbacks = callbacks;
            m_state = State.UNCONNECTED;
            messageClient = new MessageClient(this);
            userProfile = new UserProfile();
            userStatus = new UserStatus();
            connectParameters = new ConnectParameters();
            disconnectReason = UserDisconnectReason.UNDEF;
            accessDenyReason = AccessDenyReason.UNDEF;
            GameList = string.Empty;
            AllowedLoginFlagByGroupName = -1;
        }

        #region IUserClient

        /// <summary>
        /// Must be called repeatedly. Every connection step, every received command and every
        /// callback happens inside this call.
        /// </summary>
        public void MainProcess()
        {
            // Login goes first, so a transfer permit seen on this tick creates m_base and lets the
            // next check poll it in the same call.
            if (null != m_login)
            {
                ProcessLogin();
            }
            // Checked again after ProcessLogin, because a failure there runs CloseAll and clears
            // m_base.
            if (null != m_base)
            {
                ProcessBase();
            }
            if (State.CONNECTED == m_state)
            {
                // A copy is iterated so that changes to m_games made during these calls cannot
                // break the enumeration.
                foreach (GameClient game in new List<GameClient>(m_games.Values))
                {
                    if (game.IsJoined())
                    {
                        game.SendKeepAlive();
                    }
                }
            }
        }

        /// <summary>
        /// A call made while CONNECTING, CONNECTED or DISCONNECTING is only logged and ignored.
        /// </summary>
        public void Connect(ConnectParameters parameters)
        {
            if (State.UNCONNECTED != m_state && State.DISCONNECTED != m_state)
            {
                Tracer.WriteWarn("UserClient is already connecting, state: " + m_state);
                return;
            }
            connectParameters = new ConnectParameters(parameters);
            // With initialGameName empty and SetGameNameAndID("X", 5) called earlier, the transfer
            // asks for "X" and the key's gameKind becomes 5.
            if (string.IsNullOrEmpty(connectParameters.initialGameName))
            {
                connectParameters.initialGameName = m_gameName;
            }
            if (0 == connectParameters.userClientKey.gameKind)
            {
                // A new key is built and assigned back so that gameKind can be changed on
                // connectParameters.
                UserClientKey key = new UserClientKey(connectParameters.userClientKey);
                key.gameKind = m_gameId;
                connectParameters.userClientKey = key;
            }
            // Cleared so that reasons left over from the previous session do not carry into this
            // one.
            disconnectReason = UserDisconnectReason.UNDEF;
            accessDenyReason = AccessDenyReason.UNDEF;
            // Reset so that this session requests the transfer and the user info again.
            m_transferRequested = false;
            m_userInfoRequested = false;
            m_state = State.CONNECTING;
            // Skips the login stage. The base is opened with the caller's own parameters instead
            // of those from a transfer permit.
            if (DirectlyConnectToBase)
            {
                ConnectBase(new ConnectParameters(connectParameters));
                return;
            }
            // From here on, ProcessLogin drives this connection on each MainProcess call.
            m_login = new LoginTransceiver();
            m_login.Connect(new ConnectParameters(connectParameters));
        }

        /// <summary>
        /// Logs out and closes both connections. The caller asked for it, so no OnDisconnected
        /// follows; joined games are told they left.
        /// </summary>
        public void Disconnect()
        {
            // Does nothing when no connection is in progress or established.
            if (State.CONNECTING != m_state && State.CONNECTED != m_state)
            {
                return;
            }
            m_state = State.DISCONNECTING;
            disconnectReason = UserDisconnectReason.USER_CALL_DISCONNECT;
            // LOGOUT must go out before CloseAll drops m_base. It is skipped if the base link is
            // not up yet, for example while still at the login stage.
            if (null != m_base && m_base.IsConnected())
            {
                m_base.SendCommand(new Command((byte)UserToBaseCommandType.LOGOUT));
            }
            CloseAll();
            // disconnectReason stays USER_CALL_DISCONNECT afterwards, until the next Connect
            // clears it.
            m_state = State.DISCONNECTED;
        }

        /// <summary>
        /// The answer arrives as RETURN_GAME_THEMES and is passed to OnFoundThemes. If the base is
        /// not connected, the request is dropped with a warning.
        /// </summary>
        public void FindThemes(string gameName)
        {
            Command command = new Command((byte)UserToBaseCommandType.FIND_GAME_THEMES);
            command.WriteString(gameName, StringType.NARROW);
            SendCommandToBase(command);
        }

        /// <summary>
        /// The answer arrives as REPLY_CAREER_STATS and is passed to OnReplyCareerStats.
        /// </summary>
        public void QueryCareerStats(string gameName)
        {
            Command command = new Command((byte)UserToBaseCommandType.QUERY_CAREER_STATS);
            command.WriteString(gameName, StringType.NARROW);
            SendCommandToBase(command);
        }

        /// <summary>
        /// A zero flag asks for the page URL (EncodeRequest); any other flag asks for the code of
        /// the page in a web frame (LcEncodeRequest).
        /// </summary>
        public void LaunchWebPage(WebPageKind kind, uint flag)
        {
            if (0 == flag)
            {
                // Answered by REPLY_WEB_PAGE_URL, which leads to OnReplyWebPage.
                SendCommandToBase(new Command((byte)UserToBaseCommandType.QUERY_WEB_PAGE_URL, new EncodeRequest(EncodeMode.UNDEF, kind)));
            }
            else
            {
                // Answered by REPLY_WEB_FRAME_PAGE_URL, which leads to OnReplyLcEncode.
                SendCommandToBase(new Command((byte)UserToBaseCommandType.QUERY_WEB_FRAME_PAGE_URL, new LcEncodeRequest(EncodeMode.UNDEF, kind, true)));
            }
        }

        public void SetExceptionHandler(ExceptionHandler handler)
        {
            m_exceptionHandler = handler;
        }

        /// <summary>
        /// m_serviceStates is kept, so IsServiceEnabled still reports the last state the base gave.
        /// </summary>
        public void DestroyAllServiceClient()
        {
            foreach (ServiceClient service in m_services.Values)
            {
                service.Disconnect();
            }
            m_services.Clear();
        }

        /// <summary>
        /// No base command carries a daily refill, so there is never one to take.
        /// </summary>
        public bool TakeDailyRefillResult(ref DailyRefillResult refill)
        {
            return false;
        }

        /// <summary>
        /// The game is not tracked here until it asks to join through JoinGame or JoinGameByIp.
        /// </summary>
        public IGameClient CreateGameClient(IGameClientCallbacks callbacks)
        {
            return new GameClient(this, callbacks);
        }

        /// <summary>
        /// Asks the base for the service; its state arrives with SERVICE_CHANGE_STATE.
        /// </summary>
        public IServiceClientForUser CreateServiceClient(ServiceType type, CommandHandler handler)
        {
            ServiceClient service = new ServiceClient(this, type, handler);
            // The map holds at most one client per type, so a second client of the same type takes
            // the key.
            m_services[type] = service;
            ServiceUserState state;
            // A state already reported for this type is handed over at once, before the base
            // answers the request.
            if (m_serviceStates.TryGetValue(type, out state))
            {
                service.userState = state;
            }
            SendCommandToBase(new Command((byte)UserToBaseCommandType.REQUEST_SERVICE, new ServiceInfo(type, ServiceUserState.SEARCHING)));
            return service;
        }

        public bool IsUnconnected() { return State.UNCONNECTED == m_state; }
        public bool IsConnecting() { return State.CONNECTING == m_state; }
        public bool IsConnected() { return State.CONNECTED == m_state; }
        public bool IsDisconnecting() { return State.DISCONNECTING == m_state; }
        public bool IsDisconnected() { return State.DISCONNECTED == m_state; }
        public bool IsActive() { return State.CONNECTING == m_state || State.CONNECTED == m_state; }

        /// <summary>
        /// Only RUNNING counts. A type the base never reported gives false.
        /// </summary>
        public bool IsServiceEnabled(ServiceType type)
        {
            ServiceUserState state;
            return m_serviceStates.TryGetValue(type, out state) && ServiceUserState.RUNNING == state;
        }

        /// <summary>
        /// Checks the transport, not State. Commands can therefore go out while still CONNECTING,
        /// once the base link is up but before OnConnected.
        /// </summary>
        public void SendCommandToBase(Command command)
        {
            if (null == m_base || !m_base.IsConnected())
            {
                Tracer.WriteWarn("Base is not connected, command dropped: " + command.type);
                return;
            }
            m_base.SendCommand(command);
        }

        public MessageClient messageClient { get; private set; }

        /// <summary>
        /// Before USER_INFO arrives, or when it carries an empty name, this is the name given to
        /// Connect.
        /// </summary>
        public string userName
        {
            get { return string.IsNullOrEmpty(userProfile.userName) ? connectParameters.userName : userProfile.userName; }
        }

        public string nickname { get { return userProfile.nickname; } }

        public AccountId accountId { get { return userProfile.accountId; } }

        /// <summary>
        /// Gives 0 whenever there is no base connection.
        /// </summary>
        public uint GetNetworkQuality()
        {
            return null != m_base ? m_base.networkQuality : 0;
        }

        public int money { get { return m_credit.money; } }

        public CurrencyType currency { get { return m_credit.currencyType; } }

        public UserProfile userProfile { get; private set; }

        public UserStatus userStatus { get; private set; }

        public bool DirectlyConnectToBase { get; set; }

        public ConnectParameters connectParameters { get; private set; }

        public UserDisconnectReason disconnectReason { get; private set; }

        public AccessDenyReason accessDenyReason { get; private set; }

        public WebDomainType comeFromDomain { get { return userProfile.domainInfo.type; } }

        public string GameList { get; private set; }

        /// <summary>
        /// Stays -1 until the base answers with IS_IN_GROUPNAME_ACK.
        /// </summary>
        public int AllowedLoginFlagByGroupName { get; set; }

        /// <summary>
        /// Read only by the next Connect, which uses these values as defaults.
        /// </summary>
        public void SetGameNameAndID(String sGameName, short iGameID)
        {
            m_gameName = sGameName;
            m_gameId = iGameID;
        }

        #endregion

        #region IUserClientSealed and GameClient

        /// <summary>
        /// Unlike SendCommandToBase, this and the next two senders drop the command silently when
        /// the base is not connected.
        /// </summary>
        public void SendPassCommandToGame(uint gameIndex, Command command)
        {
            if (null != m_base && m_base.IsConnected())
            {
                m_base.SendPassCommandToGame(gameIndex, command);
            }
        }

        public void SendCommandToGame(uint gameIndex, Command command)
        {
            if (null != m_base && m_base.IsConnected())
            {
                m_base.SendCommandToGame(gameIndex, command);
            }
        }

        public void SendCommandToService(ServiceType serviceType, Command command)
        {
            if (null != m_base && m_base.IsConnected())
            {
                m_base.SendCommandToService(serviceType, command);
            }
        }

        /// <summary>
        /// A stored interval of 30 is returned as 30000.
        /// </summary>
        public uint GetThemeKeepAliveSendInterval()
        {
            return m_keepAliveSetting.interval * 1000;
        }

        public uint GetThemeKeepAliveTimeout()
        {
            return m_keepAliveSetting.timeout * 1000;
        }

        /// <summary>
        /// Without a base connection the join fails at once with an unfilled permit.
        /// </summary>
        public void JoinGame(GameClient game, ReleaseVersion version)
        {
            // Checks the session state. While still CONNECTING, the game gets an unfilled permit
            // right away and is never queued.
            if (!IsConnected())
            {
                game.OnJoinedGame(new PermitJoinGameContent());
                return;
            }
            // The game is queued before the request goes out, so OnPermitJoinGame can find it when
            // the permit arrives.
            m_joiningGames.Add(game);
            SendCommandToBase(new Command((byte)UserToBaseCommandType.REQUEST_JOIN_GAME, new RequestJoinGame(game.themeName, version)));
        }

        public void JoinGameByIp(GameClient game, ReleaseVersion version, IPEndPoint ipEndpoint)
        {
            if (!IsConnected())
            {
                game.OnJoinedGame(new PermitJoinGameContent());
                return;
            }
            m_joiningGames.Add(game);
            // The endpoint goes to the base in its text form.
            SendCommandToBase(new Command((byte)UserToBaseCommandType.REQUEST_JOIN_GAME_BY_IP, new RequestJoinGameByIp(ipEndpoint.ToString(), version)));
        }

        public void LeaveGame(GameClient game, UserDisconnectReason reason)
        {
            // The game stays in m_games until PERMIT_LEAVE_GAME arrives. If that permit is
            // rejected, the game stays there.
            SendCommandToBase(new Command((byte)UserToBaseCommandType.REQUEST_LEAVE_GAME, new RequestLeaveGame(game.gameIndex, reason)));
        }

        public void SendThemeKeepAliveToBase(string themeName, uint gameIndex)
        {
            ThemeKeepAliveInfo info = new ThemeKeepAliveInfo();
            info.accountId = accountId;
            info.gameIndex = gameIndex;
            info.themeName = themeName;
            // One counter is shared by all games and themes, so two games alternate serials: 1, 2,
            // 3 and so on.
            info.serialNo = ++m_keepAliveSerialNo;
            SendCommandToBase(new Command((byte)UserToBaseCommandType.THEME_KEEP_ALIVE, info));
        }

        #endregion

        #region Connection steps

        /// <summary>
        /// Runs once per tick while a login connection exists. A decision is made only for the
        /// state the transceiver reports after its own MainProcess.
        /// </summary>
        void ProcessLogin()
        {
            m_login.MainProcess();
            switch (m_login.state)
            {
                case Transceiver.Transceiver.State.CONNECTED:
                    // The checks run in order: rejection ends in Deny with NO_BASE, cancellation
                    // ends in Fail, a permit opens the base, and only when none of these apply is
                    // the transfer requested.
                    if (m_login.isTransferRejected)
                    {
                        Deny(AccessDenyReason.NO_BASE);
                    }
                    else if (m_login.isTransferCanceled)
                    {
                        Fail();
                    }
                    else if (m_login.isTransferPermitted && null == m_base)
                    {
                        ConnectBase(m_login.baseConnectParameters);
                    }
                    else if (!m_transferRequested)
                    {
                        m_transferRequested = true;
                        m_login.RequestTransfer(connectParameters.initialGameName);
                    }
                    break;
                case Transceiver.Transceiver.State.DENIED:
                    Deny(m_login.accessDenyReason);
                    break;
                case Transceiver.Transceiver.State.FAILED:
                    Fail();
                    break;
                case Transceiver.Transceiver.State.DISCONNECTED:
                    // A login that closes after handing over to the base is simply dropped.
                    // Without a base, it counts as a failed connect.
                    if (null == m_base)
                    {
                        Fail();
                    }
                    else
                    {
                        m_login = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// Used both after a transfer permit and for DirectlyConnectToBase.
        /// </summary>
        void ConnectBase(ConnectParameters parameters)
        {
            m_base = new BaseTransceiver();
            // The handler is attached before Connect, and CloseAll detaches it when m_base is
            // dropped.
            m_base.OnCommandEvent += OnBaseCommand;
            m_base.Connect(parameters);
        }

        void ProcessBase()
        {
            // Commands raised inside this call can run callbacks that call Disconnect, which
            // clears m_base, so it is checked again before use.
            m_base.MainProcess();
            if (null == m_base)
            {
                return;
            }
            switch (m_base.state)
            {
                case Transceiver.Transceiver.State.CONNECTED:
                    // The transport being up is not yet a connection. State stays CONNECTING until
                    // the requested USER_INFO arrives.
                    if (!m_userInfoRequested)
                    {
                        m_userInfoRequested = true;
                        m_base.SendCommand(new Command((byte)UserToBaseCommandType.REQUEST_USER_INFO));
                    }
                    break;
                case Transceiver.Transceiver.State.DENIED:
                    Deny(m_base.accessDenyReason);
                    break;
                case Transceiver.Transceiver.State.FAILED:
                    Fail();
                    break;
                case Transceiver.Transceiver.State.DISCONNECTED:
                    // A base that closes after OnConnected is a lost connection and leads to
                    // OnDisconnected. Closing before that is a failed connect and leads to
                    // OnConnectFailed.
                    if (State.CONNECTED == m_state)
                    {
                        Lost();
                    }
                    else
                    {
                        Fail();
                    }
                    break;
            }
        }

        void Deny(AccessDenyReason reason)
        {
            // Stored before the callback so that OnAccessDenied can read accessDenyReason.
            accessDenyReason = reason;
            CloseAll();
            // Set before the callback, so a handler may call Connect again, since Connect accepts
            // DISCONNECTED.
            m_state = State.DISCONNECTED;
            Callback(() => m_callbacks.OnAccessDenied(), "OnAccessDenied");
        }

        void Fail()
        {
            CloseAll();
            m_state = State.DISCONNECTED;
            ReconnectParameters parameters = new ReconnectParameters();
            // With reconnectMaxTries 3, wantReconnect is true; with 0 it is false. This only
            // advises the callback, which decides whether to call Connect again.
            parameters.wantReconnect = 0 < connectParameters.reconnectMaxTries;
            parameters.delay = connectParameters.reconnectDelay;
            Callback(() => m_callbacks.OnConnectFailed(parameters), "OnConnectFailed");
        }

        /// <summary>
        /// The base closed a connected user: joined games leave, then OnDisconnected.
        /// </summary>
        void Lost()
        {
            // disconnectReason is left as it was, so a preceding ADMIN_KICK_USER still shows as
            // MASTER_KICKED.
            CloseAll();
            m_state = State.DISCONNECTED;
            Callback(() => m_callbacks.OnDisconnected(), "OnDisconnected");
        }

        /// <summary>
        /// Games are told before the connections close, and a copy is iterated while they are told.
        /// Profile, status and credit are kept. Service clients stay in m_services, but their known
        /// states are cleared.
        /// </summary>
        void CloseAll()
        {
            foreach (GameClient game in new List<GameClient>(m_games.Values))
            {
                game.OnUserDisconnecting();
            }
            m_games.Clear();
            m_joiningGames.Clear();
            if (null != m_login)
            {
                m_login.Disconnect();
                m_login = null;
            }
            if (null != m_base)
            {
                m_base.Disconnect();
                m_base.OnCommandEvent -= OnBaseCommand;
                m_base = null;
            }
            m_serviceStates.Clear();
        }

        /// <summary>
        /// Keeps an exception thrown by a callback from leaving MainProcess or Disconnect. The
        /// handler from SetExceptionHandler gets it if one is set; otherwise it is traced with the
        /// callback's name.
        /// </summary>
        void Callback(Action action, string name)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (null != m_exceptionHandler)
                {
                    m_exceptionHandler(e);
                }
                else
                {
                    Tracer.WriteError("IUserClientCallbacks." + name + "() throws: " + e);
                }
            }
        }

        #endregion

        #region Base commands

        /// <summary>
        /// Each case reads its fields in the order the base wrote them, and unknown types are only
        /// traced.
        /// </summary>
        void OnBaseCommand(Command command)
        {
            switch ((BaseToUserCommandType)command.type)
            {
                case BaseToUserCommandType.USER_INFO:
                    OnUserInfo(command);
                    break;
                case BaseToUserCommandType.RETURN_GAME_THEMES:
                    {
                        List<ThemeInfo> themes = command.ReadObject<List<ThemeInfo>>();
                        Callback(() => m_callbacks.OnFoundThemes(themes), "OnFoundThemes");
                    }
                    break;
                case BaseToUserCommandType.PERMIT_JOIN_GAME:
                    OnPermitJoinGame(command.ReadObject<PermitJoinGameContent>());
                    break;
                case BaseToUserCommandType.PERMIT_LEAVE_GAME:
                    {
                        PermitLeaveGameContent permit = command.ReadObject<PermitLeaveGameContent>();
                        // The game is removed only when the leave is accepted. A rejected leave
                        // keeps it joined.
                        GameClient game = TakeGame(permit.gameIndex, !permit.rejected);
                        if (permit.rejected)
                        {
                            Tracer.WriteWarn("Leave game rejected, gameIndex: " + permit.gameIndex);
                        }
                        else if (null != game)
                        {
                            // A game being expelled reports its expel reason instead of
                            // USER_REQUEST.
                            game.OnLeftGame(game.IsExpelling() ? game.expelReason : LeaveGameReason.USER_REQUEST);
                        }
                    }
                    break;
                case BaseToUserCommandType.NOTIFY_LEAVE_GAME:
                    {
                        NotifyLeaveGameContent notify = command.ReadObject<NotifyLeaveGameContent>();
                        GameClient game = TakeGame(notify.gameIndex, true);
                        if (null != game)
                        {
                            // MASTER_KICKED maps to MASTER_KICK, USER_CALL_DISCONNECT maps to
                            // USER_REQUEST, and any other reason becomes UNDEF.
                            game.OnLeftGame(UserDisconnectReason.MASTER_KICKED == notify.reason ? LeaveGameReason.MASTER_KICK
                                : UserDisconnectReason.USER_CALL_DISCONNECT == notify.reason ? LeaveGameReason.USER_REQUEST : LeaveGameReason.UNDEF);
                        }
                    }
                    break;
                case BaseToUserCommandType.GAME_DISCONNECT:
                    {
                        // The payload is only the game index, and the game is removed before it is
                        // told.
                        GameClient game = TakeGame(command.ReadUint32(), true);
                        if (null != game)
                        {
                            game.OnLeftGame(LeaveGameReason.LEAVE_GAME_GAME_SERVER_SHUTDOWN);
                        }
                    }
                    break;
                case BaseToUserCommandType.REDIRECT_FROM_GAME:
                    {
                        RedirectContent content = RedirectCommand.InputRedirectCommand(command.contentData);
                        // Here someIndex is a game index, and the game stays joined.
                        GameClient game = TakeGame(content.someIndex, false);
                        if (null != game)
                        {
                            game.OnCommand(content.packageCommand);
                        }
                    }
                    break;
                case BaseToUserCommandType.PASS_FROM_GAME:
                    OnPassFromGame(RedirectCommand.InputRedirectCommand(command.contentData));
                    break;
                case BaseToUserCommandType.REDIRECT_FROM_SERVICE:
                    {
                        RedirectContent content = RedirectCommand.InputRedirectCommand(command.contentData);
                        // Here someIndex carries a service type rather than a game index.
                        ServiceType type = (ServiceType)content.someIndex;
                        if (ServiceType.MESSAGE == type)
                        {
                            // MESSAGE commands go to messageClient as a clone, and to any
                            // ServiceClient of that type as the original, so both see the command.
                            messageClient.OnCommand(content.packageCommand.Clone());
                        }
                        ServiceClient service;
                        if (m_services.TryGetValue(type, out service))
                        {
                            service.OnCommand(content.packageCommand);
                        }
                    }
                    break;
                case BaseToUserCommandType.PASS_FROM_SERVICE:
                    {
                        RedirectContent content = RedirectCommand.InputRedirectCommand(command.contentData);
                        foreach (GameClient game in new List<GameClient>(m_games.Values))
                        {
                            // Each joined game's chatroom receives its own clone of the command.
                            game.chatroomModel.OnServiceCommand((ServiceType)content.someIndex, content.packageCommand.Clone());
                        }
                    }
                    break;
                case BaseToUserCommandType.SERVICE_CHANGE_STATE:
                    {
                        ServiceInfo info = command.ReadObject<ServiceInfo>();
                        // UNCHANGED is not stored, but it is still passed to a registered client's
                        // userState.
                        if (ServiceUserState.UNCHANGED != info.serviceState)
                        {
                            m_serviceStates[info.serviceType] = info.serviceState;
                        }
                        ServiceClient service;
                        if (m_services.TryGetValue(info.serviceType, out service))
                        {
                            service.userState = info.serviceState;
                        }
                    }
                    break;
                case BaseToUserCommandType.ADMIN_KICK_USER:
                    // Only records the reason and leaves the connection open. If the base then
                    // closes, Lost keeps MASTER_KICKED as the reason.
                    disconnectReason = UserDisconnectReason.MASTER_KICKED;
                    break;
                case BaseToUserCommandType.NOTIFY_MONEY_CHANGED:
                    {
                        // The base sends the new total, which replaces the stored money instead of
                        // being added to it.
                        m_credit.money = command.ReadInt32();
                        Callback(() => m_callbacks.OnMoneyChanged(m_credit.money), "OnMoneyChanged");
                    }
                    break;
                case BaseToUserCommandType.NOTIFY_Add_MONEY_CHANGED:
                    {
                        m_credit.money = command.ReadInt32();
                        // The first int is the new total and the second is the amount added.
                        int addMoney = command.ReadInt32();
                        Callback(() => m_callbacks.OnMoneyAdded(m_credit.money, addMoney), "OnMoneyAdded");
                    }
                    break;
                case BaseToUserCommandType.NOTIFY_Add_LIVE_MONEY_CHANGED:
                    {
                        m_credit.money = command.ReadInt32();
                        int addMoney = command.ReadInt32();
                        Callback(() => m_callbacks.OnLiveMoneyAdded(m_credit.money, addMoney), "OnLiveMoneyAdded");
                    }
                    break;
                case BaseToUserCommandType.NOTIFY_TRANSFER_MONEY:
                    {
                        m_credit.money = command.ReadInt32();
                        int addMoney = command.ReadInt32();
                        // A third int carries the transfer type, passed on unchanged.
                        int transferType = command.ReadInt32();
                        Callback(() => m_callbacks.OnTransferMoney(m_credit.money, addMoney, transferType), "OnTransferMoney");
                    }
                    break;
                case BaseToUserCommandType.GSJACKPOT_ACK:
                case BaseToUserCommandType.BROADCAST_GSJACKPOT:
                    {
                        // Both types carry theme id, jackpot type and amount in that order. ACK
                        // leads to OnGJP and BROADCAST leads to BoardGJP.
                        int themeId = command.ReadInt32();
                        int jpType = command.ReadInt32();
                        int jackpot = command.ReadInt32();
                        if (BaseToUserCommandType.GSJACKPOT_ACK == (BaseToUserCommandType)command.type)
                        {
                            Callback(() => m_callbacks.OnGJP(themeId, jpType, jackpot), "OnGJP");
                        }
                        else
                        {
                            Callback(() => m_callbacks.BoardGJP(themeId, jpType, jackpot), "BoardGJP");
                        }
                    }
                    break;
                case BaseToUserCommandType.S4R_JACKPOT_ACK:
                case BaseToUserCommandType.BROADCAST_S4R_JACKPOT:
                    {
                        // Both types carry exactly four ints. ACK leads to OnS4RJP and BROADCAST
                        // leads to BoardS4RJP.
                        int[] jp = new int[4];
                        for (int i = 0; i < jp.Length; ++i)
                        {
                            jp[i] = command.ReadInt32();
                        }
                        if (BaseToUserCommandType.S4R_JACKPOT_ACK == (BaseToUserCommandType)command.type)
                        {
                            Callback(() => m_callbacks.OnS4RJP(jp[0], jp[1], jp[2], jp[3]), "OnS4RJP");
                        }
                        else
                        {
                            Callback(() => m_callbacks.BoardS4RJP(jp[0], jp[1], jp[2], jp[3]), "BoardS4RJP");
                        }
                    }
                    break;
                case BaseToUserCommandType.MOBILE_GAME_LIST:
                    // Only stored here, with no callback.
                    GameList = command.ReadString(StringType.NARROW);
                    break;
                case BaseToUserCommandType.IS_IN_GROUPNAME_ACK:
                    AllowedLoginFlagByGroupName = command.ReadInt32();
                    break;
                case BaseToUserCommandType.REPLY_CAREER_STATS:
                    {
                        CareerStats stats = command.ReadObject<CareerStats>();
                        Callback(() => m_callbacks.OnReplyCareerStats(stats), "OnReplyCareerStats");
                    }
                    break;
                case BaseToUserCommandType.REPLY_WEB_PAGE_URL:
                    {
                        EncodeResult result = command.ReadObject<EncodeResult>();
                        Callback(() => m_callbacks.OnReplyWebPage(result.webPageUrl, result.kind), "OnReplyWebPage");
                    }
                    break;
                case BaseToUserCommandType.REPLY_WEB_FRAME_PAGE_URL:
                    {
                        LcEncodeResult result = command.ReadObject<LcEncodeResult>();
                        Callback(() => m_callbacks.OnReplyLcEncode(result.code, result.kind, result.isWebFrame), "OnReplyLcEncode");
                    }
                    break;
                default:
                    Tracer.WriteWarn("Unhandled base command: " + command.type);
                    break;
            }
        }

        /// <summary>
        /// The first USER_INFO completes the connection: the login connection is no longer
        /// needed, the S4R jackpots are asked for, and OnConnected follows.
        /// </summary>
        void OnUserInfo(Command command)
        {
            // Profile, status and credit are replaced by every USER_INFO, including those that
            // arrive after the connection is complete.
            userProfile = command.ReadObject<UserProfile>();
            userStatus = command.ReadObject<UserStatus>();
            m_credit = command.ReadObject<UserCredit>();
            if (State.CONNECTING != m_state)
            {
                return;
            }
            // Set before the callback so that OnConnected sees IsConnected() as true and can join
            // games at once.
            m_state = State.CONNECTED;
            if (null != m_login)
            {
                m_login.Disconnect();
                m_login = null;
            }
            // Answered by S4R_JACKPOT_ACK, which leads to OnS4RJP.
            SendCommandToBase(new Command((byte)UserToBaseCommandType.S4R_JACKPOT_REQ));
            Callback(() => m_callbacks.OnConnected(), "OnConnected");
        }

        /// <summary>
        /// Answers come in request order; a permit naming a waiting theme goes to that game.
        /// </summary>
        void OnPermitJoinGame(PermitJoinGameContent permit)
        {
            // A permit with no waiting game is traced and dropped.
            if (0 == m_joiningGames.Count)
            {
                Tracer.WriteWarn("No game is joining, theme: " + permit.themeName);
                return;
            }
            // With [A, B] waiting, a permit for theme B goes to B, and a permit for an unknown
            // theme C goes to A.
            GameClient game = m_joiningGames.Find((joining) => joining.themeName == permit.themeName) ?? m_joiningGames[0];
            m_joiningGames.Remove(game);
            // Only a successful join is registered under its game index. The game is removed from
            // the waiting list and told in every case.
            if (UserJoinGameResult.SUCCESS == permit.result)
            {
                m_games[permit.gameIndex] = game;
            }
            game.OnJoinedGame(permit);
        }

        /// <summary>
        /// The chatroom's commands come in GAME_PASS_OPERATION, the ranking's in PASS.
        /// </summary>
        void OnPassFromGame(RedirectContent content)
        {
            // The game stays joined, and the inner command is unpacked from the pass before it is
            // routed.
            GameClient game = TakeGame(content.someIndex, false);
            if (null == game)
            {
                return;
            }
            Command pass = content.packageCommand;
            if ((byte)UserToGameCommandType.GAME_PASS_OPERATION == pass.type)
            {
                game.chatroomModel.OnCommand(pass.ReadObject<Command>());
            }
            else if ((byte)ProtocolToGame.PASS == pass.type)
            {
                game.rankingModel.OnCommand(pass.ReadObject<Command>());
            }
            else
            {
                Tracer.WriteWarn("Unknown pass command: " + pass.type);
            }
        }

        /// <summary>
        /// An unknown index is traced and yields null, and every caller checks for that. remove
        /// decides whether the game is also dropped from m_games.
        /// </summary>
        GameClient TakeGame(uint gameIndex, bool remove)
        {
            GameClient game;
            if (!m_games.TryGetValue(gameIndex, out game))
            {
                Tracer.WriteWarn("No game at index " + gameIndex);
                return null;
            }
            if (remove)
            {
                m_games.Remove(gameIndex);
            }
            return game;
        }

        #endregion
    }
}
