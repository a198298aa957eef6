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

        /// <summary>
        /// Other names: the fort's own bullets end at BULLET_TARGETED (the ones after it come from
        /// bonuses), and the flame's type.
        /// </summary>
        BULLET_TWO_BULLETS = BULLET_TARGETED,
        BULLET_TYPE_LARGE = BULLET_TARGETED,
        BULLET_TYPE_FLAME = BULLET_FLAME,
    }
}
