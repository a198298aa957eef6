using System.Xml.Serialization;
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;
using Bralefen;

namespace Bralefen {
    /// <summary>
    /// Shared protocol limits; message numbers below BRALEFEN_PROTOCOL_BEGIN are reserved and must
    /// not be used for new messages.
    /// </summary>
    public class Protocol {
        // 該數字之下的為Gt2預保留的號碼
        public const uint BRALEFEN_PROTOCOL_BEGIN = 16;

        // 指令的內容長度最大為2k
        public const uint MAX_COMMAND_CONTENT_LENGTH = 2 * 1024;
        // 廣播的內容長度最大為1k
        public const uint MAX_BROADCAST_CONTENT_LENGTH = 1 * 1024;
    }
}
