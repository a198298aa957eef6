/*
 * Holds up to MAX_PICTURES (4) EsPic images in a fixed-size array, which is registered with the
 * serializer as four elements.
 */
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    public class HsEncodePic : GtSerializable
    {
        /// <summary>
        /// 最大画像数
        /// </summary>
        public const uint MAX_PICTURES = 4;

        public HsEncodePic()
        {
            // The array's four slots start as null. The property has a private setter, so callers
            // fill slots by index rather than replacing the array.
            this.pictures = new EsPic[MAX_PICTURES];
        }

        /// <summary>
        /// 画像一覧
        /// </summary>
        public EsPic[] pictures { get; private set; }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => pictures, (short)MAX_PICTURES);
        }
    }
}
