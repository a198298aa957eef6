/*
 * Pairs a user name with the friend data being added, and registers both for serialization through
 * GetObjectData. The parameterless constructor fills both with default-constructed objects, so
 * neither property starts out null.
 */
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// 関係追加要求確認
    /// </summary>
    public sealed class AddRelationPermit : GtSerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AddRelationPermit()
            :this(new UserName(), new FriendData_IG())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AddRelationPermit(UserName user, FriendData_IG friend)
        {
            this.user = user;
            this.friend = friend;
        }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public UserName user { get; private set; }
        /// <summary>
        /// 追加フレンドデータ
        /// </summary>
        public FriendData_IG friend { get; private set; }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            // Fields are registered user first, then friend. Both are GtSerializable types with
            // their own GetObjectData listing their fields.
            info.AddValue(() => user);
            info.AddValue(() => friend);
        }
    }
}
