/*
 * Holds a login permission payload: a protocol version, a user name and password, and several
 * numeric fields, registered in a fixed order for serialization. Clone returns a new instance with
 * the same values, which callers can change without touching the original.
 */
using System;
using System.Linq.Expressions;
using Bralefen.Serialization;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// ログイン許可データ
    /// </summary>
    public class LoginPermissionData : GtSerializable
    {
        public LoginPermissionData()
        {
            // Defaults version to LegacyProtocol.PROTOCOL_VERSION (17), a constant that fits in
            // the short property. The other fields start empty or zero.
            version = LegacyProtocol.PROTOCOL_VERSION;
            userName = String.Empty;
            password = String.Empty;
            idx = 0;
            checkkey = 0;
            clientId = 0;
            permission = 0;
        }

        public short version
        {
            get;
            set;
        }

        public String userName
        {
            get;
            set;
        }

        public String password
        {
            get;
            set;
        }

        public int idx
        {
            get;
            set;
        }

        public uint checkkey
        {
            get;
            set;
        }
        public byte clientId
        {
            get;
            set;
        }

        public byte permission
        {
            get;
            set;
        }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => version);
            // userName and password use StringType.CHAR_ARRAY, not the NARROW used by the other
            // string fields in these messages. Their lengths are USER_NAME_LENGTH (21) and
            // USER_PASSWORD_LENGTH (15).
            info.AddValue(() => userName, StringType.CHAR_ARRAY, (short)ConstValue.USER_NAME_LENGTH);
            info.AddValue(() => password, StringType.CHAR_ARRAY, (short)ConstValue.USER_PASSWORD_LENGTH);
            info.AddValue(() => idx);
            info.AddValue(() => checkkey);
            info.AddValue(() => clientId);
            info.AddValue(() => permission);
        }

        public LoginPermissionData Clone()
        {
            // The initializer runs after the constructor's defaults and overwrites all seven
            // properties. The strings are shared rather than duplicated, which is enough because
            // .NET strings are immutable.
            LoginPermissionData data = new LoginPermissionData()
            {
                version = this.version,
                userName = this.userName,
                password = this.password,
                idx = this.idx,
                checkkey = this.checkkey,
                clientId = this.clientId,
                permission = this.permission,
            };

            return data;
        }
    }
}
