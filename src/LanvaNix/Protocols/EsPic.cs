using System;
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// 似顔絵写真
    /// </summary>
    public class EsPic : GtSerializable
    {
        /// <summary>
        /// 画像幅
        /// </summary>
        public const uint WIDTH = 16;
        /// <summary>
        /// 画像高さ
        /// </summary>
        public const uint HEIGHT = 24;
        /// <summary>
        /// 画像面積
        /// </summary>
        public const uint PIXELS = WIDTH * HEIGHT;

        public EsPic()
        {
            // A picture is 16 × 24 = 384 bytes, one byte per pixel. The array is allocated at full
            // size to match the fixed count written below.
            this.pixels = new Byte[PIXELS];
        }

        /// <summary>
        /// 画像データ
        /// </summary>
        public Byte[] pixels { get; private set; }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => pixels, (short)PIXELS);
        }
    }
}
