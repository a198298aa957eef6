/*
 * Describes one friend as carried in friend notifications and lists: the friend's name, a group
 * id, the relation and the friend's state. FriendList reads each of its entries by creating one
 * with the parameterless constructor and filling it from the stream. relation and state have
 * public setters so they can be updated after construction; bio and groupId cannot.
 */
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// フレンド通知データ
    /// </summary>
    public sealed class FriendData_IG : GtSerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FriendData_IG()
            : this(new UserName(), 0, FriendRelation.NONE, UserState.NONE)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FriendData_IG(UserName bio, UserState state)
            : this(bio, 0, FriendRelation.NONE, state)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FriendData_IG(UserName bio, uint groupId, FriendRelation relation, UserState state)
        {
            this.bio = bio;
            this.groupId = groupId;
            this.relation = relation;
            this.state = state;
        }

        /// <summary>
        /// フレンド名
        /// </summary>
        public UserName bio { get; private set; }
        /// <summary>
        /// フレンドグループ
        /// </summary>
        public uint groupId { get; private set; }
        /// <summary>
        /// フレンド関係
        /// </summary>
        public FriendRelation relation { get; set; }
        /// <summary>
        /// フレンドの状態
        /// </summary>
        public UserState state { get; set; }
        /// <summary>
        /// ログイン通知か
        /// </summary>
        public bool isOnline
        {
            // This is a bit test, not an equality check: it is true whenever all the LOGIN bits
            // are set in state, whatever other flags state also carries. Both sides are cast to
            // byte, so only the low eight bits of each value take part.
            get { return ((byte)state & (byte)UserState.LOGIN) == (byte)UserState.LOGIN; }
        }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => bio);
            info.AddValue(() => groupId);
            info.AddValue(() => relation);
            info.AddValue(() => state);
        }
    }
}
