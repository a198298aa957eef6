using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// 再生プレイ情報
    /// </summary>
    public class ResumePlayInfo : GtSerializable
    {
        /// <summary>
        /// Encodeログイン結果
        /// </summary>
		public NmEncodeLoginResult encodeResult { get; set; }
        /// <summary>
        /// ゲーム種別
        /// </summary>
		public short gameKind { get; set; }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            // Fields go on the wire in call order, so encodeResult must stay ahead of gameKind to
            // match the layout the server sends.
            info.AddValue(() => encodeResult);
            info.AddValue(() => gameKind);
        }
    }
}
