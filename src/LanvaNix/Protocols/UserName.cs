/*
 * Identifies a user by nickname and AccountId, and is the name type nested in the relation,
 * friend, action and talk messages. The parameterless constructor gives an empty nickname and
 * AccountId.INVALID.
 */
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// ユーザー名
    /// </summary>
    public sealed class UserName : GtSerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserName()
            : this(string.Empty, AccountId.INVALID)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserName(string nickname, AccountId accountId)
        {
            this.nickname = nickname;
            // Builds a new AccountId from the argument's id instead of keeping the argument
            // itself.
            this.accountId = new AccountId(accountId.id);
        }

        /// <summary>
        /// 名前
        /// </summary>
        public string nickname { get; private set; }
        /// <summary>
        /// アカウントID
        /// </summary>
        public AccountId accountId { get; private set; }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        /// <param name="info"></param>
        public void GetObjectData(SerializationInfo info)
        {
            // The nickname is registered as a narrow string with length USER_NICKNAME_LENGTH (15),
            // followed by the account id.
            info.AddValue(() => nickname, StringType.NARROW, (short)ConstValue.USER_NICKNAME_LENGTH);
            info.AddValue(() => accountId);
        }
    }
}
