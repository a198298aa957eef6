namespace OceanKing2
{
    /// <summary>
    /// Fish IDs and fish kinds that the forts test by name. The IDs are GameDefine.FishID values
    /// (ControlManager.sFishStatus.ID); the kinds are DrawGizmos.eFishKind values
    /// (sFishStatus.FishKind).
    /// </summary>
    public static class FishID_Define
    {
        public const int FISH_COOMANDO_KINGGODZILLA = (int)GameDefine.FishID.super_octopus_19;
        public const int FISH_ARMY_KINGGODZILLA = (int)GameDefine.FishID.super_crab_20;
        public const int FISH_COOMANDO_IDAKING = (int)GameDefine.FishID.super_lantern_21;
        public const int SKYSERPENT_KING_TRAGET = (int)GameDefine.FishID.super_crocodile_22;
        public const int CHAIN_LIGHTING = (int)GameDefine.FishID.dragon_23;
        public const int FISH_EMPEROR = (int)GameDefine.FishID.super_bomb_crab_24;
        public const int WITCH_PRINCESS = (int)GameDefine.FishID.laser_crab_25;
        public const int FISH_QUEEN = (int)GameDefine.FishID.drill_crab_26;

        public const int KIND_ELEC = (int)DrawGizmos.eFishKind.Flash_Fish;
        public const int KIND_WIND = (int)DrawGizmos.eFishKind.Wind_Fish;
    }
}
