namespace Bralefen.Serialization
{
    /// <summary>
    /// How a string goes on the wire. NARROW is encoded with Serializer.stringEncoding, WIDE is
    /// UTF-16 (two bytes a unit) and CHAR_ARRAY is one byte a char, whatever the encoding. With a
    /// length the field takes exactly that many units, zero-padded; without one a UInt16 unit count
    /// comes first. NONE is written as NARROW.
    /// </summary>
    public enum StringType
    {
        NONE,
        NARROW,
        WIDE,
        CHAR_ARRAY,
    }

    /// <summary>
    /// Encoding of NARROW strings. UNSPECIFIED is UTF-8.
    /// </summary>
    public enum SerializationStringEncoding
    {
        UNSPECIFIED,
        BIG5,
    }

    public class SerializationException : System.Exception
    {
        public SerializationException(string message)
            : base(message)
        {
        }
    }
}
