/*
 * Names a target user by nickname and account id, serialized in that order with the nickname as a
 * narrow string.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen;

namespace Bralefen {
    public class TargetUser : Serializable {
        /// <summary>
        /// Defaults are an empty nickname and AccountId.INVALID.
        /// </summary>
        public TargetUser():
            this(String.Empty, Bralefen.Types.AccountId.INVALID) {
        }

        public TargetUser(String nickname, Bralefen.Types.AccountId accountId) {
            this.nickname = nickname;
            this.accountId = accountId;
        }

        public void GetObjectData( Bralefen.Serialization.SerializationInfo info ) {
            // Uses the narrow encoding here, whereas UserActionNotify sends its nickname as a wide
            // string.
            info.AddValue(() => nickname, StringType.NARROW );
            info.AddValue(() => accountId);
        }

        public String nickname {
            get;
            private set;
        }

        public Bralefen.Types.AccountId accountId {
            get;
            private set;
        }
    }
}
