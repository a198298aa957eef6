/*
 * Pairs an account id with a list of VitemData and registers both, account first. A new instance
 * holds AccountId.INVALID and an empty list rather than null.
 */
using Bralefen.Serialization;
using Bralefen.Types;
using System;
using System.Collections.Generic;

namespace Bralefen.User.Inventory
{
    public class UserVitemsData : Serializable
    {
        public UserVitemsData()
        {
            accountId = AccountId.INVALID;
            vitems = new List<VitemData>();
        }

        public AccountId accountId { get; set; }

        public List<VitemData> vitems { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => accountId);
            info.AddValue(() => vitems);
        }
    }
}
