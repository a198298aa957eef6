// Part of the stand-in for the game's servers: the login and base servers over TCP, in the wire
// format of src/Bralefen (Command frames, LoginPermissionData access, the base's commands).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Bralefen;
using Bralefen.Common;
using Bralefen.Protocols;
using Bralefen.Serialization;
using Bralefen.Types;
using Bralefen.User.Transceiver;
using LanvaNix.Network;
using LanvaNix.Protocols;

namespace Server
{
    /// <summary>
    /// One client connection to the login or the base port.
    /// </summary>
    internal sealed class Connection
    {
        readonly TcpClient m_client;
        readonly object m_write = new object();

        public Connection(TcpClient client, bool isBase)
        {
            m_client = client;
            client.NoDelay = true;
            Stream = client.GetStream();
            IsBase = isBase;
        }

        public readonly Stream Stream;
        public readonly bool IsBase;
        public Account Account;
        public uint Key;
        public bool Closed;
        public DateTime LastHeard = DateTime.UtcNow;
        public readonly Dictionary<uint, Seat> Seats = new Dictionary<uint, Seat>();

        public void Send(Command command)
        {
            lock (m_write)
            {
                if (Closed)
                {
                    return;
                }
                try
                {
                    Command.WriteFrame(Stream, command);
                }
                catch (Exception)
                {
                    Close();
                }
            }
        }

        public void Close()
        {
            Closed = true;
            m_client.Close();
        }
    }

    public sealed partial class StandIn
    {
        const double LOGIN_TIMEOUT = 60, BASE_TIMEOUT = 300, TRANSFER_TIMEOUT = 30;

        /// <summary>
        /// A transfer that the login permitted and the base has not yet seen, by check key.
        /// </summary>
        sealed class Transfer
        {
            public Account Account;
            public Connection Login;
            public DateTime Since;
        }

        readonly Dictionary<uint, Transfer> m_transfers = new Dictionary<uint, Transfer>();

        void Serve(Connection connection)
        {
            lock (m_sync)
            {
                if (m_stopped)
                {
                    connection.Close();
                    return;
                }
                m_connections.Add(connection);
            }
            try
            {
                Command command;
                while (null != (command = Command.ReadFrame(connection.Stream)))
                {
                    lock (m_sync)
                    {
                        if (connection.Closed)
                        {
                            break;
                        }
                        connection.LastHeard = DateTime.UtcNow;
                        Guard(() =>
                        {
                            if ((byte)Transceiver.AccessCommandType.ACCESS_REQUEST == command.type)
                            {
                                Access(connection, command);
                            }
                            else if (null == connection.Account)
                            {
                                Say("command " + command.type + " before access, dropped");
                            }
                            else if (connection.IsBase)
                            {
                                OnBase(connection, command);
                            }
                            else
                            {
                                OnLogin(connection, command);
                            }
                        }, (connection.IsBase ? "base" : "login") + " command " + command.type);
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (m_sync)
            {
                Drop(connection);
            }
        }

        /// <summary>
        /// The login checks name and password; the base takes the check key that the login gave
        /// with the transfer (or, without one, name and password too).
        /// </summary>
        void Access(Connection connection, Command command)
        {
            if (null != connection.Account)
            {
                return;
            }
            LoginPermissionData request = command.ReadObject<LoginPermissionData>();
            AccessDenyReason reason = AccessDenyReason.UNDEF;
            Account account = null;
            Transfer transfer;
            if (LegacyProtocol.PROTOCOL_VERSION != request.version)
            {
                reason = AccessDenyReason.INVALID_PROTOCOL_VERSION;
            }
            else if (connection.IsBase && 0 != request.checkkey)
            {
                if (m_transfers.TryGetValue(request.checkkey, out transfer) && string.Equals(transfer.Account.Name, request.userName, StringComparison.OrdinalIgnoreCase))
                {
                    m_transfers.Remove(request.checkkey);
                    account = transfer.Account;
                    transfer.Login.Send(new Command((byte)LoginToUserCommandType.COMPLETE_TRANSFER));
                }
                else
                {
                    reason = AccessDenyReason.L1_REJECT;
                }
            }
            else if (string.IsNullOrEmpty(request.userName))
            {
                reason = AccessDenyReason.USER_NAME_IS_EMPTY;
            }
            else
            {
                account = m_accounts.Find((a) => string.Equals(a.Name, request.userName, StringComparison.OrdinalIgnoreCase));
                if (null == account)
                {
                    reason = AccessDenyReason.USER_NAME_NOT_FOUND;
                }
                else if (account.Password != request.password)
                {
                    reason = AccessDenyReason.PASSWORD_INCORRECT;
                    account = null;
                }
            }
            LoginPermissionData answer = new LoginPermissionData();
            answer.userName = request.userName;
            answer.clientId = request.clientId;
            if (null != account)
            {
                connection.Account = account;
                connection.Key = 0 != request.checkkey && connection.IsBase ? request.checkkey : (uint)m_random.Next(1, int.MaxValue);
                answer.checkkey = connection.Key;
                answer.permission = (byte)PERMISSION_TYPE.GRANTED;
            }
            else
            {
                answer.permission = (byte)PERMISSION_TYPE.DENIED;
            }
            Command result = new Command((byte)Transceiver.AccessCommandType.ACCESS_RESULT, answer);
            result.WriteObject(reason);
            connection.Send(result);
            Say((connection.IsBase ? "base" : "login") + " access " + request.userName + ": " + (null != account ? "granted" : reason.ToString()));
            if (null == account)
            {
                connection.Close();
            }
        }

        void OnLogin(Connection connection, Command command)
        {
            if ((byte)UserToLoginCommandType.REQUEST_TRANSFER != command.type)
            {
                Say("login command " + command.type + " not handled");
                return;
            }
            RequestTransferContent request = command.ReadObject<RequestTransferContent>();
            m_transfers[connection.Key] = new Transfer { Account = connection.Account, Login = connection, Since = DateTime.UtcNow };
            connection.Send(new Command((byte)LoginToUserCommandType.PERMIT_TRANSFER,
                Make<PermitTransferContent>("result", TransferResult.SUCCESS, "baseAddress", "127.0.0.1", "basePort", (ushort)BasePort)));
            Say("transfer " + connection.Account.Name + " (" + request.gameName + ") to base :" + BasePort);
        }

        void OnBase(Connection connection, Command command)
        {
            Account account = connection.Account;
            switch ((UserToBaseCommandType)command.type)
            {
                case UserToBaseCommandType.REQUEST_USER_INFO:
                    {
                        Command info = new Command((byte)BaseToUserCommandType.USER_INFO,
                            Make<UserProfile>("userName", account.Name, "nickname", account.Name, "accountId", new AccountId(account.Id)));
                        info.WriteObject(new UserStatus { verified = !account.Free });
                        info.WriteObject(new UserCredit { money = account.Money });
                        connection.Send(info);
                    }
                    break;
                case UserToBaseCommandType.LOGOUT:
                    Drop(connection);
                    break;
                case UserToBaseCommandType.MOBILE_HEARTBEAT:
                    break;
                case UserToBaseCommandType.THEME_KEEP_ALIVE:
                    {
                        ThemeKeepAliveInfo alive = command.ReadObject<ThemeKeepAliveInfo>();
                        if (!connection.Seats.ContainsKey(alive.gameIndex))
                        {
                            Say("keep-alive for " + alive.themeName + " at " + alive.gameIndex + ", which is not joined");
                        }
                    }
                    break;
                case UserToBaseCommandType.S4R_JACKPOT_REQ:
                    connection.Send(S4RJackpots(BaseToUserCommandType.S4R_JACKPOT_ACK));
                    break;
                case UserToBaseCommandType.GSJACKPOT_REQ:
                    {
                        uint themeId = command.ReadUint32();
                        int jpType = command.ReadInt32();
                        connection.Send(GameJackpot(BaseToUserCommandType.GSJACKPOT_ACK, themeId, jpType));
                    }
                    break;
                case UserToBaseCommandType.USER_GAME_STATE_INFO_REQ:
                    {
                        Command list = new Command((byte)BaseToUserCommandType.MOBILE_GAME_LIST);
                        list.WriteString(string.Join(";", m_games.ConvertAll((game) => game.ListEntry)), StringType.NARROW);
                        connection.Send(list);
                    }
                    break;
                case UserToBaseCommandType.IS_IN_GROUPNAME_REQ:
                    {
                        string group = command.ReadString(StringType.WIDE);
                        bool allowed = 0 == account.Group.Length || string.Equals(account.Group, group, StringComparison.OrdinalIgnoreCase);
                        connection.Send(new Command((byte)BaseToUserCommandType.IS_IN_GROUPNAME_ACK, allowed ? 1 : 0));
                    }
                    break;
                case UserToBaseCommandType.FIND_GAME_THEMES:
                    {
                        string gameName = command.ReadString(StringType.NARROW);
                        List<ThemeInfo> found = new List<ThemeInfo>();
                        foreach (Theme theme in AllThemes())
                        {
                            if (theme.Name.StartsWith(gameName + "_", StringComparison.Ordinal))
                            {
                                found.Add(Make<ThemeInfo>("themeName", theme.Name, "themeTitle", theme.Title, "themeDesc", theme.Game.Name,
                                    "maxPlayers", theme.MaxPlayers, "numPlayers", (uint)theme.Seats.Count, "maxRooms", 1u, "numPlayingRooms", theme.Seats.Count > 0 ? 1u : 0u));
                            }
                        }
                        connection.Send(new Command((byte)BaseToUserCommandType.RETURN_GAME_THEMES, found));
                    }
                    break;
                case UserToBaseCommandType.REQUEST_JOIN_GAME:
                    Join(connection, command.ReadObject<RequestJoinGame>().themeName);
                    break;
                case UserToBaseCommandType.REQUEST_JOIN_GAME_BY_IP:
                    Join(connection, null);
                    break;
                case UserToBaseCommandType.REQUEST_LEAVE_GAME:
                    {
                        RequestLeaveGame request = command.ReadObject<RequestLeaveGame>();
                        Seat seat;
                        connection.Seats.TryGetValue(request.gameIndex, out seat);
                        if (null != seat)
                        {
                            Leave(seat);
                        }
                        connection.Send(new Command((byte)BaseToUserCommandType.PERMIT_LEAVE_GAME, Make<PermitLeaveGameContent>("rejected", null == seat,
                            "gameIndex", request.gameIndex, "themeId", null != seat ? new ThemeId(seat.Theme.Id) : ThemeId.INVALID, "themeName", null != seat ? seat.Theme.Name : string.Empty)));
                    }
                    break;
                case UserToBaseCommandType.REDIRECT_TO_GAME:
                    {
                        RedirectContent content = RedirectCommand.InputRedirectCommand(command.contentData);
                        Seat seat;
                        if (!connection.Seats.TryGetValue(content.someIndex, out seat))
                        {
                            Say("game command " + content.packageCommand.type + " for game index " + content.someIndex + ", which is not joined");
                        }
                        else if (null == seat.Theme.Handler)
                        {
                            Say(seat.Theme.Game.Name + " has no handler, command " + content.packageCommand.type + " dropped");
                        }
                        else
                        {
                            seat.Theme.Handler.OnCommand(seat, content.packageCommand);
                        }
                    }
                    break;
                case UserToBaseCommandType.PASS_TO_GAME:
                    PassChat(connection, RedirectCommand.InputRedirectCommand(command.contentData));
                    break;
                case UserToBaseCommandType.REQUEST_SERVICE:
                    {
                        ServiceInfo service = command.ReadObject<ServiceInfo>();
                        connection.Send(new Command((byte)BaseToUserCommandType.SERVICE_CHANGE_STATE, new ServiceInfo(service.serviceType, ServiceUserState.RUNNING)));
                    }
                    break;
                case UserToBaseCommandType.USER_CHANGE_GAME_ID:
                    Say(account.Name + " goes into game " + command.ReadInt32());
                    break;
                case UserToBaseCommandType.PLAYER_IPADDRESS:
                    break;
                default:
                    Say("base command " + command.type + " not handled");
                    break;
            }
        }

        /// <summary>
        /// Joins the theme when it exists and has room and the user is in fewer than the maximum
        /// of games; the permit carries the game index that later commands name.
        /// </summary>
        void Join(Connection connection, string themeName)
        {
            Theme theme = AllThemes().Find((t) => t.Name == themeName);
            uint index = 0;
            while (connection.Seats.ContainsKey(index))
            {
                index++;
            }
            bool ok = null != theme && theme.Seats.Count < theme.MaxPlayers && connection.Seats.Count < BaseUserProtocol.MAX_GAMES_PER_USER;
            connection.Send(new Command((byte)BaseToUserCommandType.PERMIT_JOIN_GAME, Make<PermitJoinGameContent>(
                "result", ok ? UserJoinGameResult.SUCCESS : UserJoinGameResult.FAILED, "gameIndex", ok ? index : uint.MaxValue,
                "themeId", ok ? new ThemeId(theme.Id) : ThemeId.INVALID, "themeName", themeName ?? string.Empty, "themeTitle", null != theme ? theme.Title : string.Empty)));
            Say(connection.Account.Name + " joins " + themeName + ": " + (ok ? "seat at index " + index : "refused"));
            if (ok)
            {
                Seat seat = new Seat(theme, connection, index);
                theme.Seats.Add(seat);
                connection.Seats[index] = seat;
                if (null != theme.Handler)
                {
                    theme.Handler.OnJoin(seat);
                }
            }
        }

        void Leave(Seat seat)
        {
            seat.Connection.Seats.Remove(seat.GameIndex);
            if (null != seat.Theme.Handler)
            {
                Guard(() => seat.Theme.Handler.OnLeave(seat), seat.Theme.Name + " leave");
            }
            seat.Theme.Seats.Remove(seat);
            Say(seat.Account.Name + " leaves " + seat.Theme.Name);
        }

        /// <summary>
        /// The theme's chat: a chat message in GAME_PASS_OPERATION goes on to the other seats.
        /// </summary>
        void PassChat(Connection connection, RedirectContent content)
        {
            Seat seat;
            Command pass = content.packageCommand;
            if (!connection.Seats.TryGetValue(content.someIndex, out seat) || (byte)UserToGameCommandType.GAME_PASS_OPERATION != pass.type
                || (byte)UserToThemeChatroomCommandType.CHAT_MESSAGE != pass.Clone().ReadObject<Command>().type)
            {
                Say("pass command " + pass.type + " not handled");
                return;
            }
            foreach (Seat other in seat.Theme.Seats)
            {
                if (other != seat)
                {
                    other.Connection.Send(RedirectCommand.OutputRedirectCommand((byte)BaseToUserCommandType.PASS_FROM_GAME, other.GameIndex, pass));
                }
            }
        }

        void Drop(Connection connection)
        {
            if (!m_connections.Remove(connection))
            {
                return;
            }
            foreach (Seat seat in new List<Seat>(connection.Seats.Values))
            {
                Leave(seat);
            }
            foreach (KeyValuePair<uint, Transfer> transfer in new List<KeyValuePair<uint, Transfer>>(m_transfers))
            {
                if (transfer.Value.Login == connection)
                {
                    m_transfers.Remove(transfer.Key);
                }
            }
            connection.Close();
        }

        void CheckTimeouts()
        {
            DateTime now = DateTime.UtcNow;
            foreach (Connection connection in m_connections.ToArray())
            {
                if ((now - connection.LastHeard).TotalSeconds > (connection.IsBase ? BASE_TIMEOUT : LOGIN_TIMEOUT))
                {
                    Say((connection.IsBase ? "base" : "login") + " connection of " + (null != connection.Account ? connection.Account.Name : "?") + " silent, closed");
                    Drop(connection);
                }
            }
            foreach (KeyValuePair<uint, Transfer> transfer in new List<KeyValuePair<uint, Transfer>>(m_transfers))
            {
                if ((now - transfer.Value.Since).TotalSeconds > TRANSFER_TIMEOUT)
                {
                    m_transfers.Remove(transfer.Key);
                    transfer.Value.Login.Send(new Command((byte)LoginToUserCommandType.TRANSFER_TIME_OUT));
                }
            }
        }

        void BroadcastJackpots()
        {
            List<Command> commands = new List<Command>();
            if (Jackpots.m_changedS4R)
            {
                commands.Add(S4RJackpots(BaseToUserCommandType.BROADCAST_S4R_JACKPOT));
            }
            foreach (long key in Jackpots.m_changedGame)
            {
                commands.Add(GameJackpot(BaseToUserCommandType.BROADCAST_GSJACKPOT, (uint)(key >> 8), (int)(key & 0xFF)));
            }
            Jackpots.m_changedS4R = false;
            Jackpots.m_changedGame.Clear();
            foreach (Connection connection in m_connections)
            {
                if (connection.IsBase && null != connection.Account)
                {
                    commands.ForEach(connection.Send);
                }
            }
        }

        Command S4RJackpots(BaseToUserCommandType type)
        {
            Command command = new Command((byte)type);
            foreach (int value in Jackpots.S4R)
            {
                command.WriteInt32(value);
            }
            return command;
        }

        Command GameJackpot(BaseToUserCommandType type, uint themeId, int jpType)
        {
            Command command = new Command((byte)type, (int)themeId);
            command.WriteInt32(jpType);
            command.WriteInt32(Jackpots.Game(themeId, jpType));
            return command;
        }

        List<Theme> AllThemes()
        {
            List<Theme> themes = new List<Theme>();
            m_games.ForEach((game) => themes.AddRange(game.Themes));
            return themes;
        }

        /// <summary>
        /// A protocol object with its (privately set) properties given as name, value pairs.
        /// </summary>
        static T Make<T>(params object[] pairs) where T : new()
        {
            T value = new T();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                typeof(T).GetProperty((string)pairs[i]).SetValue(value, pairs[i + 1]);
            }
            return value;
        }
    }
}
