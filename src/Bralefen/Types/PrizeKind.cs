/*
 * Byte codes naming kinds of prize, with 0 reserved as INVALID and kinds numbered 1 to 6.
 */
namespace Bralefen.Types
{
    using Ishtar;
    using Bralefen.Serialization;

    public class PrizeKind
    {
        public const byte INVALID	= 0;
        public const byte VITEM 	= 1;
        public const byte ICOIN 	= 2;
        public const byte GOLD 		= 3;
        public const byte WEBPRIZE 	= 4;
        public const byte SCRATCH_CARD 	= 5;
        public const byte DIAMOND 	= 6;
    }
}
