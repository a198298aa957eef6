/*
 * Pairs a user name string with a numeric code for serialization. Both properties are publicly
 * settable and start as an empty string and 0.
 */
using System;
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// HSエンコード
    /// </summary>
    public class HsEncode : GtSerializable
    {
        public HsEncode()
        {
            this.userName = String.Empty;
            this.code = 0;
        }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public String userName { get; set; }

        /// <summary>
        /// コード
        /// </summary>
        public uint code { get; set; }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            // The name is registered as a narrow string limited to USER_NAME_LENGTH (21), which is
            // longer than the 15 used for nicknames.
            info.AddValue(() => userName, StringType.NARROW, (short)ConstValue.USER_NAME_LENGTH);
            info.AddValue(() => code);
        }
    }
}
