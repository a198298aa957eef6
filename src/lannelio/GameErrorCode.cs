/*
 * Maps numeric message ids to the fixed English texts shown for login, disconnect, server, join,
 * credit and lobby messages. The private constructor of the one shared instance fills a single
 * dictionary, and GetMsg is the only way to read it. Access-deny reasons are cast to byte and
 * stored under that number, so they share one id space with the named constants below. GetMsg
 * gives a text for every id and never returns null.
 */
using System.Collections.Generic;
using Bralefen.Types;

namespace lannelio
{
    /// <summary>
    /// Message ids and their texts. The access-deny reasons of a login use their own byte values
    /// as ids; 190 is the login failure with a reason that has no text of its own.
    /// </summary>
    public class GameErrorCode
    {
        /// <summary>
        /// The constants are grouped by tens: login at 100 and 101, disconnects at 110 to 112,
        /// server problems at 120 and 121, idle at 130, joining a game at 140 to 142, credit at
        /// 150, lobby at 160 to 164 and 170, and the fallback login failure at 190.
        /// </summary>
        public const uint LOGINFAILED_LOGIN_FAILED = 100;
        public const uint LOGINFAILED_INVALID_GROUPNAME = 101;
        public const uint DISCONNECTED_NETWORK_FAILED = 110;
        public const uint DISCONNECTED_MASTER_KICKED = 111;
        public const uint DISCONNECTED_GAME_SERVER_DISCONNECT = 112;
        public const uint SERVER_RESPONSE_DATA_ERROR = 120;
        public const uint SERVER_TOOLONG_NOT_RESPONSE_CLIENT = 121;
        public const uint CLIENT_WARNING_IDLE_TOO_LONG_NEW = 130;
        public const uint JOINGAME_THEME_NOT_ACTIVE = 140;
        public const uint JOINGAME_MONEY_IS_BELOW_MINIMUM = 141;
        public const uint JOINGAME_MONEY_IS_ABOVE_MAXIMUM = 142;
        public const uint ERRORID_COIN_NOT_ENOUGH = 150;
        public const uint LOBBY_NEW_VERSION_DETECTED = 160;
        public const uint LOBBY_PROGRESS_PANEL_NULL = 161;
        public const uint LOBBY_GAME_DOWNLOADING = 162;
        public const uint LOBBY_GAME_LOCKED = 163;
        public const uint LOBBY_GAME_MEM_REQ_1GB = 164;
        public const uint LOBBY_EXIT_GAME = 170;
        public const uint LOGINFAILED_UNKNOWN_REASON = 190;

        private static readonly GameErrorCode s_instance = new GameErrorCode();
        private readonly Dictionary<uint, string> m_dicMsg = new Dictionary<uint, string>();

        public static GameErrorCode instance
        {
            get { return s_instance; }
        }

        private GameErrorCode()
        {
            // The entries are stored with the indexer, not Add. If two entries shared a key, the
            // later assignment would silently replace the earlier text instead of throwing.
            m_dicMsg[(byte)AccessDenyReason.USER_NAME_NOT_FOUND] = "Access denied: unknown user name.";
            m_dicMsg[(byte)AccessDenyReason.PASSWORD_INCORRECT] = "Access denied: wrong password.";
            m_dicMsg[(byte)AccessDenyReason.DUPLICATE_LOGIN] = "Access denied: this account is already logged in.";
            m_dicMsg[(byte)AccessDenyReason.INVALID_PROTOCOL_VERSION] = "Access denied: please update the game.";
            m_dicMsg[(byte)AccessDenyReason.L1_REJECT] = "Access denied by the server.";
            m_dicMsg[(byte)AccessDenyReason.NO_BASE] = "Access denied: no game server is available.";
            m_dicMsg[(byte)AccessDenyReason.USER_NAME_IS_EMPTY] = "Access denied: please enter a user name.";
            m_dicMsg[LOGINFAILED_LOGIN_FAILED] = "The server is under maintenance. Please try again later.";
            m_dicMsg[LOGINFAILED_INVALID_GROUPNAME] = "This account may not log in here.";
            m_dicMsg[DISCONNECTED_NETWORK_FAILED] = "The network connection failed.";
            m_dicMsg[DISCONNECTED_MASTER_KICKED] = "You have been logged out by the server.";
            m_dicMsg[DISCONNECTED_GAME_SERVER_DISCONNECT] = "The game server has closed.";
            m_dicMsg[SERVER_RESPONSE_DATA_ERROR] = "The server sent data that cannot be read.";
            m_dicMsg[SERVER_TOOLONG_NOT_RESPONSE_CLIENT] = "The server has not answered for too long.";
            m_dicMsg[CLIENT_WARNING_IDLE_TOO_LONG_NEW] = "You have been idle for too long.";
            m_dicMsg[JOINGAME_THEME_NOT_ACTIVE] = "This game is not open now.";
            m_dicMsg[JOINGAME_MONEY_IS_BELOW_MINIMUM] = "Your credit is below the minimum of this room.";
            m_dicMsg[JOINGAME_MONEY_IS_ABOVE_MAXIMUM] = "Your credit is above the maximum of this room.";
            m_dicMsg[ERRORID_COIN_NOT_ENOUGH] = "Not enough credit.";
            m_dicMsg[LOBBY_NEW_VERSION_DETECTED] = "A new version is available. Update now?";
            m_dicMsg[LOBBY_PROGRESS_PANEL_NULL] = "The download panel is missing.";
            m_dicMsg[LOBBY_GAME_DOWNLOADING] = "A game is downloading...";
            m_dicMsg[LOBBY_GAME_LOCKED] = "This game is locked.";
            m_dicMsg[LOBBY_GAME_MEM_REQ_1GB] = "This game needs at least 1 GB of memory.";
            m_dicMsg[LOBBY_EXIT_GAME] = "Exit the game?";
            // A deny reason with no text of its own is not mapped here. Looking up its byte would
            // give the "Error n" fallback below, so a caller that wants this text must pass 190
            // itself.
            m_dicMsg[LOGINFAILED_UNKNOWN_REASON] = "Login failed.";
        }

        /// <summary>
        /// An unknown id gives a text that names it.
        /// </summary>
        public string GetMsg(uint id)
        {
            string sMsg;
            if (m_dicMsg.TryGetValue(id, out sMsg))
            {
                return sMsg;
            }
            // An unknown id still gives something that can be shown. For example, id 999 returns
            // "Error 999", built by concatenating the uint onto the prefix.
            return "Error " + id;
        }
    }
}
