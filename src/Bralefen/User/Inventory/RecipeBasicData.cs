/*
 * Holds a recipe's id and product values (name, index, count, probability, level and
 * failedComposeId) and registers them in declaration order.
 */
using Bralefen.Serialization;
using System;

namespace Bralefen.User.Inventory
{
    public class RecipeBasicData : Serializable
    {
        public RecipeBasicData()
        {
            recipeId = 0u;
            productName = string.Empty;
            productIndex = 0u;
            // productCount starts at 1 rather than 0. As a byte it can only range from 0 to 255.
            productCount = 1;
            probability = 0u;
            level = 0;
            failedComposeId = 0u;
        }

        public uint recipeId { get; set; }

        public string productName { get; set; }

        public uint productIndex { get; set; }

        public byte productCount { get; set; }

        public uint probability { get; set; }

        public byte level { get; set; }

        public uint failedComposeId { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => recipeId);
            // productName uses StringType.WIDE, unlike the fileName fields in this namespace,
            // which use NARROW.
            info.AddValue(() => productName, StringType.WIDE);
            info.AddValue(() => productIndex);
            info.AddValue(() => productCount);
            info.AddValue(() => probability);
            info.AddValue(() => level);
            info.AddValue(() => failedComposeId);
        }
    }
}
