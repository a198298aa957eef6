/*
 * Names an account and a begin and end index, and registers those three values in that order.
 */
using Bralefen.Serialization;
using Bralefen.Types;
using System;

namespace Bralefen.User.Inventory
{
    public class RequestVitemInfo : Serializable
    {
        public RequestVitemInfo()
        {
            accountId = AccountId.INVALID;
            beginIndex = 0u;
            endIndex = 0u;
        }

        /// <summary>
        /// Stores the arguments as given, with no check that beginIdx is at most endIdx. The
        /// parameterless form uses AccountId.INVALID and zeros.
        /// </summary>
        public RequestVitemInfo(AccountId accountId, uint beginIdx, uint endIdx)
        {
            this.accountId = accountId;
            this.beginIndex = beginIdx;
            this.endIndex = endIdx;
        }

        public AccountId accountId { get; set; }

        public uint beginIndex { get; set; }

        public uint endIndex { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => accountId);
            info.AddValue(() => beginIndex);
            info.AddValue(() => endIndex);
        }
    }
}
