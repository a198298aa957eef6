/*
 * Announces a new FriendRelation between two users, each identified by a full UserName. The
 * parameterless constructor gives two default names and FriendRelation.NONE. The properties have
 * private setters, so outside code fixes their values only through a constructor.
 */
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// フレンド関係更新通知
    /// </summary>
    public sealed class ChangeRelation : GtSerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ChangeRelation()
            :this(new UserName(), new UserName(), FriendRelation.NONE)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ChangeRelation(UserName user, UserName friend, FriendRelation relation)
        {
            this.user = user;
            this.friend = friend;
            this.relation = relation;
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
        /// フレンド関係
        /// </summary>
        public FriendRelation relation { get; private set; }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            // The registration order is user, friend, relation; the first two statements share
            // this line.
            info.AddValue(() => user); info.AddValue(() => friend);
            info.AddValue(() => relation);
        }
    }
}
