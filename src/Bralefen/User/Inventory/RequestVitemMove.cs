/*
 * Describes moving from one slot and vitem id to another slot and vitem id, and registers the four
 * values with the source pair before the target pair.
 */
using Bralefen.Serialization;
using System;


namespace Bralefen.User.Inventory
{
    public class RequestVitemMove : Serializable
    {
        public RequestVitemMove()
        {
            fromSlotIndex = 0u;
            // Vitem ids default to uint.MaxValue (4294967295), while slot indices default to 0, so
            // an unset id stays distinct from id 0.
            fromVitemId = uint.MaxValue;
            toSlotIndex = 0u;
            toVitemId = uint.MaxValue;
        }

        /// <summary>
        /// Assigns all four values as given, with no range or equality check between source and
        /// target.
        /// </summary>
        public RequestVitemMove(uint fromSlotIndex, uint fromVitemId, uint toSlotIndex, uint toVitemId)
        {
            this.fromSlotIndex = fromSlotIndex;
            this.fromVitemId = fromVitemId;
            this.toSlotIndex = toSlotIndex;
            this.toVitemId = toVitemId;
        }

        public uint fromSlotIndex { get; set; }

        public uint fromVitemId { get; set; }

        public uint toSlotIndex { get; set; }

        public uint toVitemId { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => fromSlotIndex);
            info.AddValue(() => fromVitemId);
            info.AddValue(() => toSlotIndex);
            info.AddValue(() => toVitemId);
        }
    }
}
