/*
 * Bit tests of a uint value against TreasureModelFlag masks: Match needs every flag bit set, and
 * Forbid needs none of them set.
 */
using Bralefen.User.HandPai;

namespace Bralefen.User.TreasureChest
{
    public class MatchFlagsHelper
    {
        public MatchFlagsHelper()
        {
        }

        public static bool Match( uint value, TreasureModelFlag flags)
        {
            if( ( value & (uint)flags ) == (uint)flags )
            {
                return true;
            }
            return false;
        }

        public static bool Forbid( uint value, TreasureModelFlag flags)
        {
            // An empty flag mask makes both Forbid and Match return true.
            return ( ( value & (uint)flags ) == (uint)0 );
        }
    }
}
