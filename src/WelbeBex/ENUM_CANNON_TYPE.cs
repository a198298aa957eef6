/*
 * Cannon kinds numbered 0 to 12 in ENUM_BULLET_TYPE's order; CANNON_MAX, 13, counts them.
 */
namespace WelbeBex
{
    public enum ENUM_CANNON_TYPE
    {
        CANNON_COMMON,
        CANNON_FAST,
        CANNON_TARGETED,
        CANNON_TORPEDO,
        CANNON_DRILL,
        CANNON_DRILL_FLASH,
        CANNON_DRILL_EXPLODE,
        CANNON_FLAME,
        CANNON_WHIRLWINDS,
        CANNON_ELECTRIC_LINK,
        CANNON_BOMB,
        CANNON_FROZEN,
        CANNON_ELECTRIC,
        CANNON_MAX,
    }
}
