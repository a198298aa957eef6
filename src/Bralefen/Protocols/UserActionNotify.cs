/*
 * Holds a user's nickname, account id and a one-byte result as a serializable message whose values
 * are fixed at construction.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.Types;
using Bralefen;

namespace Bralefen.Protocols {
    public sealed class UserActionNotify : Serializable {
        /// <summary>
        /// Defaults are reserved 0, an empty nickname, AccountId.INVALID and result 0.
        /// </summary>
        public UserActionNotify():
            this(0, String.Empty, Bralefen.Types.AccountId.INVALID, 0) {
        }

        public UserActionNotify(String nickname, Bralefen.Types.AccountId accountId, byte result):
            this(0, nickname, accountId, result) {
        }

        public UserActionNotify(uint reserved, String nickname, Bralefen.Types.AccountId accountId, byte result) {
            this.reserved = reserved;
            this.nickname = nickname;
            this.accountId = accountId;
            this.result = result;
        }

        public uint reserved {
            get;
            private set;
        }

        public String nickname {
            get;
            private set;
        }

        public Bralefen.Types.AccountId accountId {
            get;
            private set;
        }

        public byte result {
            get;
            private set;
        }

        /// <summary>
        /// The entries are queued and taken back in call order, so this sequence fixes the order:
        /// reserved, then nickname as a wide string, then accountId, then result. Reordering these
        /// calls changes that order.
        /// </summary>
        public void GetObjectData( Bralefen.Serialization.SerializationInfo info ) {
            info.AddValue(() => reserved);
            info.AddValue(() => nickname, StringType.WIDE );
            info.AddValue(() => accountId);
            info.AddValue(() => result);
        }
    }
}
