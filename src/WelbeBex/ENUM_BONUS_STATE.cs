namespace WelbeBex
{
    /// <summary>
    /// The bonus a blast reply starts for its shooter (BlastResultInfo.m_PlayerState).
    /// </summary>
    public enum ENUM_BONUS_STATE
    {
        NONE,
        BONUS_BOMB_CRAB,
        BONUS_ELECTROJELLYFISH,
        BONUS_FROZEN_SCENE,
        BONUS_TORPEDO,
        BONUS_FLAME,
    }
}
