namespace WelbeBex
{
    public enum ENUM_BULLET_TYPE
    {
        BULLET_COMMON,
        BULLET_FAST,
        BULLET_TARGETED,
        BULLET_TORPEDO,
        BULLET_DRILL,
        BULLET_DRILL_FLASH,
        BULLET_DRILL_EXPLODE,
        BULLET_FLAME,
        BULLET_WHIRLWINDS,
        BULLET_ELECTRIC_LINK,
        BULLET_BOMB,
        BULLET_FROZEN,
        BULLET_ELECTRIC,
        /// <summary>
        /// Equals the count of entries above it, 13; new types go above it.
        /// </summary>
        BULLET_MAX,
    }
}
