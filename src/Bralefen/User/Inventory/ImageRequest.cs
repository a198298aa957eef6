/*
 * Describes a request for an image by vitem id, image type, serial number and file name, plus a
 * timestamp, and registers those five values with the serializer.
 */
using Bralefen.Serialization;
using System;


namespace Bralefen.User.Inventory
{
    public class ImageRequest : Serializable
    {
        public ImageRequest()
        {
            vitemId = 0u;
            imageType = ImageType.UNKNOWN;
            imageSerialNumber = 0u;
            fileName = string.Empty;
            dateTime = DateTime.MinValue;
        }

        /// <summary>
        /// Leaves dateTime unset, so it keeps default(DateTime), which equals the DateTime.MinValue
        /// that the parameterless constructor assigns.
        /// </summary>
        public ImageRequest(uint id, ImageType type, uint serialNumber, string fileName)
        {
            vitemId = id;
            imageType = type;
            imageSerialNumber = serialNumber;
            this.fileName = fileName;
        }

        public uint vitemId { get; set; }

        public ImageType imageType { get; set; }

        public uint imageSerialNumber { get; set; }

        public string fileName { get; set; }

        public DateTime dateTime { get; set; }

        /// <summary>
        /// fileName is registered with StringType.NARROW, after the three numeric fields.
        /// </summary>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => vitemId);
            info.AddValue(() => imageType);
            info.AddValue(() => imageSerialNumber);
            info.AddValue(() => fileName, StringType.NARROW);
            info.AddValue(() => dateTime);
        }
    }
}
