/*
 * Holds a recipe's varying values (failure item count, kinds, material ids and counts, start time
 * and expire time) and registers them in declaration order.
 */
using Bralefen.Serialization;
using System;


namespace Bralefen.User.Inventory
{
    public class RecipeVariationData : Serializable
    {
        public const byte MAX_MATERIAL_COUNT = 6;

        public RecipeVariationData()
        {
            failureItemCount = 1;
            kinds = 0;
            // Both arrays get MAX_MATERIAL_COUNT (6) zeroed entries, so a new instance registers
            // six ids and six counts. The setters still accept arrays of any length.
            materialIds = new uint[MAX_MATERIAL_COUNT];
            materialCounts = new byte[MAX_MATERIAL_COUNT];
            startTime = DateTime.MinValue;
            // Both times start at DateTime.MinValue rather than the current time.
            expireTime = DateTime.MinValue;
        }

        public byte failureItemCount { get; set; }

        public byte kinds { get; set; }

        public uint[] materialIds { get; set; }

        public byte[] materialCounts { get; set; }

        public DateTime startTime { get; set; }

        public DateTime expireTime { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => failureItemCount);
            info.AddValue(() => kinds);
            info.AddValue(() => materialIds);
            info.AddValue(() => materialCounts);
            info.AddValue(() => startTime);
            info.AddValue(() => expireTime);
        }
    }
}
