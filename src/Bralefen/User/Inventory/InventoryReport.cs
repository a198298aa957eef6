/*
 * Pairs a file name with a result code from the nested Type enum and registers both, name first.
 */
using Bralefen.Serialization;
using System;

namespace Bralefen.User.Inventory
{
    public class InventoryReport : Serializable
    {
        public InventoryReport()
        {
            fileName = string.Empty;
            // UNDEFINE (255) lies outside the result codes 0 to 5, so a new report stays undefined
            // until a code is set.
            type = Type.UNDEFINE;
        }

        public string fileName { get; set; }

        public Type type { get; set; }

        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => fileName, StringType.NARROW);
            info.AddValue(() => type);
        }

        /// <summary>
        /// Backed by uint, so values other than the named members can still be stored and
        /// registered.
        /// </summary>
        public enum Type : uint
        {
            IMAGE_OK = 0,
            IMAGE_ID_NOT_FOUND = 1,
            INVALID_FILE_FORMAT = 2,
            FILE_NAME_NOT_SPECIFIC = 3,
            REQUEST_TIMEOUT = 4,
            RECIPE_IMAGE_ID_NOT_FOUND = 5,
            UNDEFINE = 255,
        }
    }
}
