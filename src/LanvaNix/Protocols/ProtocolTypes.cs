using Bralefen.Serialization;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// Bit flags of a user's state; LOGIN is set while the user is online.
    /// </summary>
    public enum UserState
    {
        NONE = 0,
        LOGIN = 1,
    }

    public enum FriendRelation
    {
        NONE,
    }

    /// <summary>
    /// Encode login result, a fixed narrow field of NM_ENCODE_RESULT_SIZE bytes.
    /// </summary>
    public class NmEncodeLoginResult : GtSerializable
    {
        public NmEncodeLoginResult()
        {
            this.result = string.Empty;
        }

        public string result { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => result, StringType.NARROW, (short)ConstValue.NM_ENCODE_RESULT_SIZE);
        }
    }
}
