/*
 * Reports the outcome of an action between a user and a friend as a single result byte alongside
 * both UserNames. The defaults are two empty names and a result of 0. The properties have private
 * setters, so their values come from the constructor.
 */
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// 操作通知
    /// </summary>
    public sealed class GtUserActionNotify : GtSerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GtUserActionNotify()
            :this(new UserName(), new UserName(), 0)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GtUserActionNotify(UserName user, UserName friend, byte result)
        {
            this.user = user;
            this.friend = friend;
            this.result = result;
        }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public UserName user { get; private set; }
        /// <summary>
        /// フレンド名
        /// </summary>
        public UserName friend { get; private set; }
        /// <summary>
        /// リザルト
        /// </summary>
        public byte result { get; private set; }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => user);
            info.AddValue(() => friend);
            // result is a raw byte with no enumeration tied to it here; it is registered after
            // both names.
            info.AddValue(() => result);
        }
    }
}
