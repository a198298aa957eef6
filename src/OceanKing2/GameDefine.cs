/*
 * Groups the game's ID enums under one class: barrel and bullet kinds, fish feature kinds, fish
 * species, script stages and special events. BulletTypeID repeats BarrelID's names and values in
 * order and adds BOMB as 10.
 */
namespace OceanKing2
{
    public class GameDefine
    {
        public enum BarrelID
        {
            NORMAL = 0,
            SPEED,
            TARGETED,
            ELEC,
            DRILL,
            DRILL_GOING_EXPLO,
            DRILL_EXPLO,

            FIRE,
            WIND,
            LIGHTING
        };

        public enum BulletTypeID
        {
            NORMAL = 0,
            SPEED,
            TARGETED,
            ELEC,
            DRILL,
            DRILL_GOING_EXPLO,
            DRILL_EXPLO,
            FIRE,
            WIND,
            LIGHTING,
            BOMB
        };

        public enum FishFeatureType
        {
            NORMAL = 0,
            WIND,
            LIGHTING
        };

        public enum FishID
        {
            flying_0 = 0,
            clown_1,
            butterfly_2,
            fugu_3,
            lionfish_4,
            flatfish_5,
            lobster_6,
            spearfish_7,
            octopus_8,

            lantern_9,
            turtle_10,
            saw_11,
            devilfish_12,
            jumbo_clown_13,

            jumbo_butterfly_14,
            jumbo_fugu_15,
            shark_16,
            killer_whale_17,
            whale_king_18,

            super_octopus_19,
            super_crab_20,
            super_lantern_21,
            super_crocodile_22,
            dragon_23,

            super_bomb_crab_24,
            laser_crab_25,
            drill_crab_26,

            /// <summary>
            /// Total follows the last fish, so it equals the number of fish IDs, 27.
            /// </summary>
            Total
        };

        public enum ScriptStatusID
        {
            // no king: the normal stage
            NONE = 0,
            /// <summary>
            /// Normal shares 0 with NONE, so both names compare equal and Taco starts at 1.
            /// </summary>
            Normal = 0,
            Taco,
            Crab,
            Lantern,
            Crocodile
        };

        public enum SpecialID
        {
            NORMAL = 0,
            FREE_FIRE,
            BONUS,                      // tw
            FEATURE_LIGHTNING,          // tw
            FEATURE_WIND,               // tw
            
            /// <summary>
            /// The explicit values leave 5 through 12 unnamed. FISH_SUPER_BOMB to JUMBO_FUGU runs
            /// 13 to 18, and SHARK = 19 restates the next number in that run, which goes on to
            /// DRAGON at 22.
            /// </summary>
            FISH_SUPER_BOMB = 13,
            FISH_LASER,
            FISH_DRILL,
            JUMBO_CLOWN,
            JUMBO_BUTTERFLY,
            JUMBO_FUGU,
            SHARK = 19,
            KILLER_WHALE,
            WHALE_KING,
            DRAGON
        };
    }
}
