/*
 * Server message codes with fixed numbers; 1, 2, 20, 30 and 102 match the client request codes in
 * ENUM_C2S_PROTOCOL, while the rest, such as the updates at 10 to 14, have no request counterpart.
 */
namespace WelbeBex.Network
{
    public enum ENUM_S2C_PROTOCOL
    {
        WELBEBEX_S2C_JOIN_LOBBY_COMPLETE = 0,

        WELBEBEX_S2C_ROOM_LIST_ACK = 1,
        WELBEBEX_S2C_GAME_INFO_ACK = 2,
        
        WELBEBEX_S2C_PLAYER_UPDATE = 10,
        WELBEBEX_S2C_SCRIPT_UPDATE = 11,
        WELBEBEX_S2C_BULLET_UPDATE = 12,
        WELBEBEX_S2C_BLAST_UPDATE = 13,
        WELBEBEX_S2C_SUPPLY_FISH = 14,
        
        WELBEBEX_S2C_SHOOT_ACK = 20,
        WELBEBEX_S2C_CHARGE_FAILED = 21,
        
        WELBEBEX_S2C_BLAST_ACK = 30,
        WELBEBEX_S2C_FORCE_LEAVE_GAME = 101,

        WELBEBEX_S2C_LEAVE_ROOM_ACK = 102,
    }
}
