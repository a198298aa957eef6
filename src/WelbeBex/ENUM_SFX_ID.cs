/*
 * Sound effect IDs numbered by position from 0. They are grouped into interface sounds, bonus and
 * catch sounds, fish voices at 47 to 80, and scene, room, flame, math and award sounds. Aliases at
 * the end mark where the voice sets begin and end.
 */
namespace WelbeBex
{
    public enum ENUM_SFX_ID
    {
        /// <summary>
        /// Counting from this 0, every member's value is its place in the list, so inserting or
        /// removing one renumbers all that follow, including the aliases below.
        /// </summary>
        SFX_BET_SWITCH,
        SFX_GUNS_SWITCH,
        SFX_MAX_BET,
        SFX_AUTO,
        SFX_SHOOT_01,
        SFX_SHOOT_02,
        SFX_RECYCLE_COIN,
        SFX_BONUS_BOMB_TITLE,
        SFX_BONUS_BOMB_MOVE,
        SFX_BONUS_BOMB_BURST,
        SFX_BONUS_ELECTRIC_TITLE,
        SFX_BONUS_ELECTRIC_READY_LOOP,
        SFX_BONUS_ELECTRIC_LOOP,
        SFX_BONUS_ELECTRIC_LINK,
        SFX_BONUS_ELECTRIC_END,
        SFX_CATCH_BIG_FISH,
        SFX_MONEY_ROLLING_1,
        SFX_MONEY_ROLLING_2,
        SFX_MONEY_ROLLING_3,
        SFX_MOENY_ROLLING_BREAK_1,
        SFX_MONEY_ROLLING_BREAK_2,
        SFX_MONEY_ROLLING_BREAK_3,
        SFX_MONEY_ROLLING_END_1,
        SFX_MONEY_ROLLING_END_2,
        SFX_LOCAL_COIN_JUMP_1,
        SFX_LOCAL_COIN_JUMP_2,
        SFX_LOCAL_COIN_JUMP_3,
        SFX_REMOTE_COIN_JUMP_1,
        SFX_REMOTE_COIN_JUMP_2,
        SFX_REMOTE_COIN_JUMP_3,
        SFX_BOSS_CATCH,
        SFX_DRAGON_CATCH,
        SFX_LOBSTER_KING_CATCH,
        SFX_TIGER_SHARK_CATCH,
        SFX_ELE_JELLY_CATCH,
        SFX_BONUS_FROZEN_TITLE,
        SFX_BONUS_FROZEN_BEGIN,
        SFX_BONUS_FROZEN_BROKEN,
        SFX_BONUS_TORPEDO_TITLE,
        SFX_BONUS_TORPEDO_READY,
        SFX_BONUS_TORPEDO_UP,
        SFX_BONUS_TORPEDO_DOWN,
        SFX_BONUS_TORPEDO_EXPLOSION,
        SFX_SPECIAL_FISH_NOTIFY,
        SFX_BOSS_NOTIFY,
        SFX_ELECTRIC_JELLYFISH_MOVE_1,
        SFX_ELECTRIC_JELLYFISH_MOVE_2,

        /// <summary>
        /// Fish voices run from 47 here to KILLERWHALE_VOICE_4 at 80, with each species' voices
        /// kept together so that a species spans one unbroken range.
        /// </summary>
        OCTOPUS_VOICE_1,
        OCTOPUS_VOICE_2,
        OCTOPUS_VOICE_3,
        ANGLEFISH_VOICE_1,
        ANGLEFISH_VOICE_2,
        ANGLEFISH_VOICE_3,
        ANGLEFISH_VOICE_4,
        SEATURTLE_VOICE_1,
        SEATURTLE_VOICE_2,
        SAWTOOTHSHARK_VOICE_1,
        SEASNAIL_VOICE_1,
        SEASNAIL_VOICE_2,
        NEMO_VOICE_1,
        NEMO_VOICE_2,
        NEMO_VOICE_3,
        NEMO_VOICE_4,
        BUTTERFLY_VOICE_1,
        BUTTERFLY_VOICE_2,
        BUTTERFLY_VOICE_3,
        BUTTERFLY_VOICE_4,
        PUFFERFISH_VOICE_1,
        PUFFERFISH_VOICE_2,
        PUFFERFISH_VOICE_3,
        SHARK_VOICE_1,
        SHARK_VOICE_2,
        SHARK_VOICE_3,
        SHARK_VOICE_4,
        SHARK_VOICE_5,
        SHARK_VOICE_6,
        SHARK_VOICE_7,
        KILLERWHALE_VOICE_1,
        KILLERWHALE_VOICE_2,
        KILLERWHALE_VOICE_3,
        KILLERWHALE_VOICE_4,

        /// <summary>
        /// Value 81, the first member after the voices; SFX_VOC_FISH_ID_81 equals it, so adding a
        /// voice above would shift this value and break that match.
        /// </summary>
        SCENE_SWITCH,

        ALARM,

        JELLY_KING_MOVE,
        TIGER_SHARK_OUT,

        ROOM_CHOOSE,
        ROOM_NEXT,
        ROOM_KEY,
        ROOM_OK,
        ROOM_CANCEL,

        FLAME_TITLE,
        FLAME_READY,
        FLAME_GO,
        FLAME_SHOOT,
        FLAME_BONUS_GET,
        FLAME_BONUS_RET,
        FLAME_GUN_CHANGED,

        MANTARAY_VOICE_1,
        MANTARAY_VOICE_2,
        MANTARAY_VOICE_3,

        MATH_MINUS_1BET,
        MATH_MINUS_30BETS,
        MATH_COUNTING,
        MATH_30BETS,
        MATH_SUM,
        MATH_SUM_1,
        MATH_COUNT_JACKPOT,
        MATH_COUNT_PAY,

        AWARD_PAYOUT,
        AWARD_PAYOUT_2,
        AWARD_PAYOUT_3,
        GIRL_01_ANALSYT,
        GIRL_02_ANALSYT,
        GIRL_03_ANALSYT,

        /// <summary>
        /// Other names for the values above, last so that they number nothing after them. A voice
        /// set is picked with Random.Range(first, end), whose end is left out: each _N past a set's
        /// last voice is the value after it, and SFX_VOC_FISH_ID_59 to _81 are the sound table's
        /// numbers of the nemo, butterfly, puffer, shark and killer whale voices and their end.
        /// </summary>
        OCTOPUS_VOICE_4 = OCTOPUS_VOICE_3 + 1,
        /// <summary>
        /// ANGLEFISH_VOICE_4 is 53, so this is 54, the same value as SEATURTLE_VOICE_1; with
        /// ANGLEFISH_VOICE_1 at 50, the range 50 to 54 holds the four ANGLEFISH voices.
        /// </summary>
        ANGLEFISH_VOICE_5 = ANGLEFISH_VOICE_4 + 1,
        SEATURTLE_VOICE_4 = SEATURTLE_VOICE_2 + 1,
        /// <summary>
        /// Each of these names carries its own value: NEMO_VOICE_1 is 59, BUTTERFLY_VOICE_1 63,
        /// PUFFERFISH_VOICE_1 67, SHARK_VOICE_1 70 and KILLERWHALE_VOICE_1 77.
        /// </summary>
        SFX_VOC_FISH_ID_59 = NEMO_VOICE_1,
        SFX_VOC_FISH_ID_63 = BUTTERFLY_VOICE_1,
        SFX_VOC_FISH_ID_67 = PUFFERFISH_VOICE_1,
        SFX_VOC_FISH_ID_70 = SHARK_VOICE_1,
        SFX_VOC_FISH_ID_77 = KILLERWHALE_VOICE_1,
        /// <summary>
        /// KILLERWHALE_VOICE_4 is 80, so this is 81; starting from 77, it bounds the four killer
        /// whale voices.
        /// </summary>
        SFX_VOC_FISH_ID_81 = KILLERWHALE_VOICE_4 + 1,
    }
}
