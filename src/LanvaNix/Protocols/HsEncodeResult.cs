/*
 * Carries an encode result: a type byte, a code and a result string. All three are publicly
 * settable and default to 0, 0 and an empty string.
 */
using System;
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// HSエンコード結果
    /// </summary>
    public class HsEncodeResult : GtSerializable
    {
        /// <summary>
        /// One less than ConstValue.NM_ENCODE_RESULT_SIZE: 67 - 1 = 66, the length passed when the
        /// result string is registered.
        /// </summary>
        private const short NM_ENCODE_RESULT_SIZE = (short)ConstValue.NM_ENCODE_RESULT_SIZE - 1;

        public HsEncodeResult()
        {
            this.type = 0;
            this.code = 0;
            this.result = String.Empty;
        }

        public byte type { get; set; }

        public uint code { get; set; }

        public String result { get; set; }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => type);
            info.AddValue(() => code);
            info.AddValue(() => result, StringType.NARROW, NM_ENCODE_RESULT_SIZE);
        }
    }
}
