/*
 * Combines a RecipeBasicData and a RecipeVariationData into one recipe and registers them with
 * basic first.
 */
using Bralefen.Serialization;
using System;

namespace Bralefen.User.Inventory
{
    public class RecipeData : Serializable
    {
        public RecipeData()
        {
            // Both parts are created here, so a new instance never hands GetObjectData a null
            // nested object.
            basic = new RecipeBasicData();
            variation = new RecipeVariationData();
        }

        public RecipeBasicData basic { get; set; }

        public RecipeVariationData variation { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => basic);
            info.AddValue(() => variation);
        }
    }
}
