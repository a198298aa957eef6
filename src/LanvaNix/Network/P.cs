using Bralefen;

namespace LanvaNix.Network
{
    /// <summary>
    /// Base-server command ids under the names the lobby uses; each is the UserToBaseCommandType
    /// member that does the same.
    /// </summary>
    public static class P
    {
        /// <summary>Game jackpot of a theme: Int32 theme id, Int32 jackpot type.</summary>
        public const byte G_GJP = (byte)UserToBaseCommandType.GSJACKPOT_REQ;
        /// <summary>Asks for the lobby's game list (answered with MOBILE_GAME_LIST).</summary>
        public const byte GTBase_ReqAllGroupLobbyOnlineRecord = (byte)UserToBaseCommandType.USER_GAME_STATE_INFO_REQ;
        public const byte GTBase_ReqHeartBeat = (byte)UserToBaseCommandType.MOBILE_HEARTBEAT;
        /// <summary>Int32 id of the game the user goes into.</summary>
        public const byte KFC_SelectGame = (byte)UserToBaseCommandType.USER_CHANGE_GAME_ID;
        /// <summary>Wide group name; answered with IS_IN_GROUPNAME_ACK.</summary>
        public const byte BRALEFEN_REQ_CHECKALLOWEDLOGIN = (byte)UserToBaseCommandType.IS_IN_GROUPNAME_REQ;
        /// <summary>Narrow encrypted address of the player.</summary>
        public const byte BRALEFEN_SEND_GAME_SSL_INFO = (byte)UserToBaseCommandType.PLAYER_IPADDRESS;
    }

    /// <summary>
    /// LoginPermissionData.permission: NONE in a request, GRANTED or DENIED in the answer.
    /// </summary>
    public enum PERMISSION_TYPE : byte
    {
        NONE,
        GRANTED,
        DENIED,
    }
}
