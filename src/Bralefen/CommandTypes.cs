namespace Bralefen
{
    /// <summary>
    /// Numbers below Protocol.BRALEFEN_PROTOCOL_BEGIN belong to the connection itself (access
    /// request and result), so the login commands start after it, like the base commands.
    /// </summary>
    public enum UserToLoginCommandType : byte
    {
        BEGIN = 16,
        REQUEST_TRANSFER,
    }

    public enum LoginToUserCommandType : byte
    {
        BEGIN = 16,
        PERMIT_TRANSFER,
        TRANSFER_TIME_OUT,
        COMPLETE_TRANSFER,
    }

    /// <summary>
    /// Type of the command sent with PASS_TO_GAME that carries a chatroom or channel command.
    /// </summary>
    public enum UserToGameCommandType : byte
    {
        GAME_PASS_OPERATION,
    }

    /// <summary>
    /// PASS carries a ranking command beside the chatroom's GAME_PASS_OPERATION, so it takes the
    /// next number.
    /// </summary>
    public enum ProtocolToGame : byte
    {
        PASS = 1,
    }

    public enum UserToThemeChatroomCommandType : byte
    {
        CHAT_MESSAGE,
        WHISPER_MESSAGE,
    }

    public enum ThemeChatroomToUserCommandType : byte
    {
        CHAT_MESSAGE,
        WHISPER_MESSAGE,
        SEND_TOO_FAST,
        FORBID,
        NOTIFY,
    }

    /// <summary>
    /// Sent in GAME_PASS_OPERATION like the chatroom commands, so they number on after those.
    /// </summary>
    public enum GameToUserChannelCommandType : byte
    {
        CHANNEL_SUBSCRIBE = 2,
        CHANNEL_UNSUBSCRIBE,
        CHANNEL_PUBLISH,
    }

    public enum MessageServiceToUserCommandType : byte
    {
        ICALLCALL_COMMAND,
        FRIEND_LOGIN_NOTIFY,
        FRIEND_LOGOUT_NOTIFY,
        USER_GROUP_LIST,
        UNMUTE,
        MUTE_DEADLINE,
        GAME_THEME_CHAT,
        GAME_THEME_WHISPER,
        GAME_THEME_SEND_TOO_FAST,
        GAME_THEME_FORBID,
    }

    public enum MessageUserToServiceCommandType : byte
    {
        GAME_THEME_WHISPER,
    }

    /// <summary>
    /// Talk between users through the message service, both ways.
    /// </summary>
    public enum MessageCommandType : byte
    {
        REQUEST_TALK,
    }

    public enum AdminServiceToUserCommandType : byte
    {
        RESPONSE_GAME_MASTER,
        WHISPER,
        MASTER_DISCONNECT,
        MASTER_NOT_FOUND,
        MASTER_BUSY,
        MASTER_FREE,
        WHISPER_MISS,
        MASTER_CONNECT_USER,
        MASTER_MUTE_USER,
        MASTER_UNMUTE_USER,
        LOUD_USER,
        WHISPER_REJECT,
    }

    public enum AdminUserToServiceCommandType : byte
    {
        MASTER_COMMUNICATION,
    }

    public enum RankingToUserCommandType : byte
    {
        HAVE_RANKING,
        MESSAGE,
        RESULT,
        TOP3,
        USER_CURRENT_SCORE,
        WIN_SCORE,
    }

    public enum UserToRankingCommandType : byte
    {
    }
}
