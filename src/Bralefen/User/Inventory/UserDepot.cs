/*
 * Pairs an account id with a byte count, which can range from 0 to 255, and registers the two in
 * that order.
 */
using Bralefen.Serialization;
using Bralefen.Types;
using System;

namespace Bralefen.User.Inventory
{
    public class UserDepot : Serializable
    {
        public UserDepot()
        {
            // A new depot starts at AccountId.INVALID with a count of 0.
            accountId = AccountId.INVALID;
            count = 0;
        }

        public AccountId accountId { get; set; }

        public byte count { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => accountId);
            info.AddValue(() => count);
        }
    }
}
