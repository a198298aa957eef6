/*
 * Game flow states; NONE is 0, the value of an unset field.
 */
namespace WelbeBex.FSM
{
    public enum ENUM_GAME_STATE
    {
        NONE,
        JOIN,           //joinRoom
        CREATE,         //createRoom
        GAMEPLAY,
        NEXTLEVEL,
        LEAVEROOM
    }
}
