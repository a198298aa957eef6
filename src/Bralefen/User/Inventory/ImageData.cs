/*
 * Holds one image record (an id, a type, an authentication serial number, a length, a file name, a
 * byte serialNumber, an isFinalPiece flag, a byte payload and an update time) and hands all nine
 * fields to the serializer through GetObjectData.
 */
using Bralefen.Serialization;
using System;
using System.Collections.Generic;

namespace Bralefen.User.Inventory
{
    public class ImageData : Serializable
    {
        /// <summary>
        /// Zero, the same value the constructor assigns to serialNumber.
        /// </summary>
        public const byte DEFAULT_SERIAL_NUMBER = 0;

        /// <summary>
        /// Every property gets a value here, so a new instance registers no null string or list.
        /// </summary>
        public ImageData()
        {
            id = 0u;
            type = ImageType.UNKNOWN;
            authenSerialNumber = 0u;
            imageLength = 0;
            fileName = string.Empty;
            serialNumber = 0;
            isFinalPiece = false;
            data = new List<byte>();
            updateTime = DateTime.MinValue;
        }

        public uint id { get; set; }

        public ImageType type { get; set; }

        public uint authenSerialNumber { get; set; }

        public uint imageLength { get; set; }

        public string fileName { get; set; }

        public byte serialNumber { get; set; }

        public bool isFinalPiece { get; set; }

        public List<byte> data { get; set; }

        public DateTime updateTime { get; set; }

        /// <summary>
        /// Registers fields in a different order from their declarations, starting with
        /// authenSerialNumber and putting id after type. fileName is passed with StringType.NARROW.
        /// </summary>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => authenSerialNumber);
            info.AddValue(() => imageLength);
            info.AddValue(() => fileName, StringType.NARROW);
            info.AddValue(() => type);
            info.AddValue(() => id);
            info.AddValue(() => serialNumber);
            info.AddValue(() => isFinalPiece);
            info.AddValue(() => data);
            info.AddValue(() => updateTime);
        }
    }
}
