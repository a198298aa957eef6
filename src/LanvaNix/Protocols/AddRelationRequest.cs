/*
 * Holds a request to add a relation: the requesting user, the target's name as plain text, and the
 * relation wanted. Unlike the other relation messages, the target is a bare string rather than a
 * UserName, so it carries no account id. The defaults are an empty name and FriendRelation.NONE.
 */
using System.Linq.Expressions;
using Bralefen.Serialization;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// 関係追加要求
    /// </summary>
    public sealed class AddRelationRequest : GtSerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AddRelationRequest()
            : this(new UserName(), string.Empty, FriendRelation.NONE)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AddRelationRequest(UserName user, string friendName, FriendRelation relation)
        {
            this.user = user;
            this.friendName = friendName;
            this.relation = relation;
        }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public UserName user { get; private set; }
        /// <summary>
        /// フレンド名
        /// </summary>
        public string friendName { get; private set; }
        /// <summary>
        /// フレンド関係
        /// </summary>
        public FriendRelation relation { get; private set; }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => user);
            // friendName is registered as a narrow string with length USER_NICKNAME_LENGTH (15),
            // the same limit UserName uses for nicknames. relation is registered after it on the
            // same line.
            info.AddValue(() => friendName, StringType.NARROW, (short)ConstValue.USER_NICKNAME_LENGTH); info.AddValue(() => relation);
        }
    }
}
