using System;
using System.Collections.Generic;
using System.IO;
using Bralefen.Serialization;
using Bralefen.Types;

namespace Bralefen.Common
{
    public delegate void CommandHandler(Command command);

    public delegate void ExceptionHandler(Exception exception);

    public delegate void ChangeStateHandler(ServiceUserState state);

    /// <summary>
    /// One protocol message: a type byte and its content. Writes append to the content; reads
    /// take from a cursor that starts at the beginning. On a stream, and nested in other content,
    /// a command is its type, a UInt16 content length and the content bytes.
    /// </summary>
    public class Command
    {
        private MemoryStream m_content;
        private long m_readPosition;

        public Command()
            : this(0)
        {
        }

        public Command(byte type)
        {
            this.type = type;
            m_content = new MemoryStream();
        }

        public Command(byte type, byte[] content)
            : this(type)
        {
            m_content.Write(content, 0, content.Length);
        }

        /// <summary>
        /// The content starts with the given value, written by its own serialization rules.
        /// </summary>
        public Command(byte type, object content)
            : this(type)
        {
            WriteObject(content);
        }

        public byte type { get; private set; }

        public ushort contentLength
        {
            get { return (ushort)m_content.Length; }
        }

        public byte[] contentData
        {
            get { return m_content.ToArray(); }
        }

        public T ReadObject<T>()
        {
            T value = default(T);
            m_content.Position = m_readPosition;
            Serializer.Deserialize(m_content, ref value);
            m_readPosition = m_content.Position;
            return value;
        }

        public void WriteObject<T>(T value)
        {
            m_content.Seek(0, SeekOrigin.End);
            Serializer.Serialize(m_content, (object)value);
        }

        public void WriteInt32(int value)
        {
            WriteObject(value);
        }

        public int ReadInt32()
        {
            return ReadObject<int>();
        }

        public uint ReadUint32()
        {
            return ReadObject<uint>();
        }

        /// <summary>
        /// A string with a UInt16 unit count first.
        /// </summary>
        public void WriteString(string value, StringType stringType)
        {
            WriteObject(new StringValue(value, stringType));
        }

        public string ReadString(StringType stringType)
        {
            StringValue value = new StringValue(string.Empty, stringType);
            m_content.Position = m_readPosition;
            Serializer.Deserialize(m_content, ref value);
            m_readPosition = m_content.Position;
            return value.value;
        }

        /// <summary>
        /// A list: UInt16 count, then the items.
        /// </summary>
        public void WriteVector<T>(List<T> items)
        {
            WriteObject(items);
        }

        /// <summary>
        /// Same type, content and read cursor; changing the copy leaves this one as it is.
        /// </summary>
        public Command Clone()
        {
            Command copy = new Command(type, contentData);
            copy.m_readPosition = m_readPosition;
            return copy;
        }

        /// <summary>
        /// Writes one command: type, UInt16 content length, content.
        /// </summary>
        public static void WriteFrame(Stream stream, Command command)
        {
            byte[] content = command.contentData;
            byte[] frame = new byte[3 + content.Length];
            frame[0] = command.type;
            frame[1] = (byte)checked((ushort)content.Length);
            frame[2] = (byte)(content.Length >> 8);
            Buffer.BlockCopy(content, 0, frame, 3, content.Length);
            stream.Write(frame, 0, frame.Length);
        }

        /// <summary>
        /// Reads one command written by WriteFrame; null when the stream ends before its first byte.
        /// </summary>
        public static Command ReadFrame(Stream stream)
        {
            int type = stream.ReadByte();
            if (type < 0)
            {
                return null;
            }
            byte[] length = Serializer.ReadBytes(stream, 2);
            return new Command((byte)type, Serializer.ReadBytes(stream, length[0] | (length[1] << 8)));
        }

        /// <summary>
        /// Carries a bare string with its type through the serializer.
        /// </summary>
        private sealed class StringValue : Serializable
        {
            private readonly StringType m_stringType;

            public StringValue(string value, StringType stringType)
            {
                this.value = value;
                m_stringType = stringType;
            }

            public string value { get; private set; }

            public void GetObjectData(SerializationInfo info)
            {
                info.AddValue(() => value, m_stringType);
            }
        }
    }
}
