using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// プロトコルバージョン
    /// </summary>
    public class LegacyProtocol
    {
        /// <summary>
        /// プロトコルバージョン
        /// </summary>
        public const int PROTOCOL_VERSION = 17;
    }
}
