/*
 * Ties a recipe id to a succeeded attribute, a failed attribute and a list of further
 * VitemAttribute entries, and registers all four in declaration order.
 */
using Bralefen.Serialization;
using System;
using System.Collections.Generic;

namespace Bralefen.User.Inventory
{
    public class RecipeInfo : Serializable
    {
        public RecipeInfo()
        {
            recipeId = 0u;
            succeededAttribute = new VitemAttribute();
            failedAttribute = new VitemAttribute();
            // The list starts empty rather than null, and the two single attributes start as fresh
            // default objects.
            attributes = new List<VitemAttribute>();
        }

        public uint recipeId { get; set; }

        public VitemAttribute succeededAttribute { get; set; }

        public VitemAttribute failedAttribute { get; set; }

        public List<VitemAttribute> attributes { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => recipeId);
            info.AddValue(() => succeededAttribute);
            info.AddValue(() => failedAttribute);
            info.AddValue(() => attributes);
        }
    }
}
