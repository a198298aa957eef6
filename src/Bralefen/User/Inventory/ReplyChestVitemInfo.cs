/*
 * Carries an account id, a begin and end slot index and a list of VitemData, and registers them in
 * that order.
 */
using Bralefen.Serialization;
using Bralefen.Types;
using System;
using System.Collections.Generic;

namespace Bralefen.User.Inventory
{
    public class ReplyChestVitemInfo : Serializable
    {
        public ReplyChestVitemInfo()
        {
            // Starts with AccountId.INVALID, zero for both slot indices and an empty vitem list,
            // so nothing registered is null.
            accountId = AccountId.INVALID;
            beginSlotIndex = 0u;
            endSlotIndex = 0u;
            vitems = new List<VitemData>();
        }

        public AccountId accountId { get; set; }

        public uint beginSlotIndex { get; set; }

        public uint endSlotIndex { get; set; }

        public List<VitemData> vitems { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => accountId);
            info.AddValue(() => beginSlotIndex);
            info.AddValue(() => endSlotIndex);
            info.AddValue(() => vitems);
        }
    }
}
