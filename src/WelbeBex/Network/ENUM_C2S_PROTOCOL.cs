/*
 * Client request codes; each shares its number with the matching server code in ENUM_S2C_PROTOCOL.
 */
namespace WelbeBex.Network
{
    public enum ENUM_C2S_PROTOCOL
    {
        WELBEBEX_C2S_ROOM_LIST_REQ = 1,
        WELBEBEX_C2S_GAME_INFO_REQ = 2,
        
        WELBEBEX_C2S_SHOOT_REQ = 20,
        WELBEBEX_C2S_BLAST_REQ = 30,

        WELBEBEX_C2S_LEAVE_ROOM_REQ = 102,
    }
}
