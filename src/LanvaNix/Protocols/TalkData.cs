/*
 * Carries a chat message from one user to another, with the sender's state, a type byte, a color
 * byte and variable-length text. It serializes by hand: AdjustGtAlignment precedes each field, and
 * the text's byte length goes out as contentLength before the text itself is written as a narrow
 * char array. Deserialize reads the same fields in the same order and sizes the text buffer from
 * that length byte. It then assigns through the properties, so contentLength again follows the
 * decoded content.
 */
using System;
using System.IO;
using Bralefen.Serialization;

namespace LanvaNix.Protocols
{
    /// <summary>
    /// トークデータ
    /// </summary>
    public sealed class TalkData : CustomizeSerializable
    {
        /// <summary>
        /// This field is the only storage for the text; contentLength is computed from it on every
        /// read. The constructor replaces this initial null with an empty string.
        /// </summary>
        private String m_content = null;

        /// <summary>
        /// 初期化
        /// </summary>
        public TalkData()
            : base()
        {
            this.fromUser = new UserName();
            this.toUser = new UserName();
            this.state = UserState.NONE;
            this.type = 0;
            this.color = 0;
            this.content = String.Empty;
        }

        public UserName fromUser { get; set; }
        public UserName toUser { get; set; }
        public UserState state { get; set; }
        public byte type { get; set; }
        public byte color { get; set; }
        public byte contentLength
        {
            // Derived from m_content on every call, so it always tracks content: the length in
            // bytes as the text goes on the wire (narrow); only the low byte is kept.
            get { return (byte)Serializer.narrowEncoding.GetByteCount(m_content); }
            private set { }
        }
        public String content
        {
            get { return m_content; }
            set
            {
                // The byte count is passed to contentLength's setter, which stores nothing. The
                // value readers see is recomputed from m_content by the getter.
                contentLength = (byte)Serializer.narrowEncoding.GetByteCount(value);

                m_content = value;
            }
        }

        public void Serialize(Stream stream)
        {
            stream.AdjustGtAlignment(fromUser);
            stream.Serialize(fromUser);

            stream.AdjustGtAlignment(toUser);
            stream.Serialize(toUser);

            stream.AdjustGtAlignment(state);
            stream.Serialize(state);

            stream.AdjustGtAlignment(type);
            stream.Serialize(type);

            stream.AdjustGtAlignment(color);
            stream.Serialize(color);

            // The length byte goes before the text so the reader can size its buffer from it.
            stream.AdjustGtAlignment(contentLength);
            stream.Serialize(contentLength);

            stream.AdjustGtAlignment(content);
            // The text is written from its characters with narrow encoding. No length is passed
            // here, because the count has already gone out in contentLength.
            stream.Serialize(content.ToCharArray(), StringType.NARROW);
        }

        public void Deserialize(Stream stream)
        {
            // Each field is read into a local first because a property cannot be passed as a ref
            // argument; the local is then copied to the property.
            UserName fromUser = new UserName();
            stream.AdjustGtAlignment(fromUser);
            stream.Deserialize<UserName>(ref fromUser);

            this.fromUser = fromUser;

            UserName toUser = new UserName();
            stream.AdjustGtAlignment(toUser);
            stream.Deserialize<UserName>(ref toUser);

            this.toUser = toUser;


            UserState state = UserState.NONE;
            stream.AdjustGtAlignment(state);
            stream.Deserialize(ref state);

            this.state = state;

            byte type = 0;
            stream.AdjustGtAlignment(type);
            stream.Deserialize(ref type);

            this.type = type;

            byte color = 0;
            stream.AdjustGtAlignment(color);
            stream.Deserialize(ref color);

            this.color = color;

            byte contentLength = 0;
            stream.AdjustGtAlignment(contentLength);
            stream.Deserialize(ref contentLength);

            // A length of zero gives an empty buffer and therefore an empty content string; the
            // buffer holds the length in bytes, the decoded characters fill its start.
            char[] content = new char[contentLength];
            stream.AdjustGtAlignment(content);
            stream.Deserialize(ref content, StringType.NARROW);
            // new char[] starts every slot at zero, so the slots the decoder does not fill stay
            // '\0' and TrimEnd removes that tail. For example, a length of 4 bytes that decodes to
            // 2 characters leaves 2 zero chars to trim. Assigning through content stores the
            // result in m_content.
            this.content = new String(content).TrimEnd('\0');
        }
    }
}
