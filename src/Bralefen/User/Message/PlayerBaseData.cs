/*
 * Holds a player's base record (target user name, guild ID and name, friend and group limits, and
 * a byte value) and writes it field by field through GetObjectData. The constructor sets defaults,
 * and the setters are private.
 */
using LanvaNix.Protocols;
using Bralefen.Serialization;

namespace Bralefen.User.Message
{
    public class PlayerBaseData:GtSerializable
    {
        public PlayerBaseData()
        {
            toUser = new UserName();
            guildID = 0;
            guildName = string.Empty;
            maxFriend = 0;
            maxGroup = 0;
            sexual = 77;
        }

        private const short USER_GUILDNAME_LENGTH = 11;

        public UserName             toUser      { get; private set; }
        public int                  guildID     { get; private set; }
        public string               guildName   { get; private set; }
        public short                maxFriend   { get; private set; }
        public short                maxGroup    { get; private set; }
        public byte                 sexual      { get; private set; }

        public void GetObjectData(SerializationInfo info)
        {
            // The order of these AddValue calls is the order the fields are written, so reordering
            // them changes the output layout.
            info.AddValue(() => toUser);
            info.AddValue(() => guildID);
            // The guild name is written as a narrow string with a field width of
            // USER_GUILDNAME_LENGTH + 1, which is 11 + 1 = 12.
            info.AddValue(() => guildName, StringType.NARROW, USER_GUILDNAME_LENGTH + 1);
            info.AddValue(() => maxFriend);
            info.AddValue(() => maxGroup);
            info.AddValue(() => sexual);
        }
    }
}
