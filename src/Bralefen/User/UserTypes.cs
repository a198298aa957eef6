namespace Bralefen.User
{
    /// <summary>
    /// Why a game client left its game.
    /// </summary>
    public enum LeaveGameReason
    {
        UNDEF,
        USER_REQUEST,
        USER_DISCONNECT,
        MASTER_KICK,
        LEAVE_GAME_GAME_SERVER_SHUTDOWN,
    }

    public enum WebEnvironmentProductionType
    {
        UNKNOWN,
    }
}
