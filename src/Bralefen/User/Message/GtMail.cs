/*
 * Writes and reads fixed-layout binary records for mail lists, single mails and mail attachments.
 * IntData and GtMailList list their fields through GetObjectData. GtMailInfo and MailContentInfo
 * write and read their fields by hand, in the same order in Serialize and Deserialize, with a
 * Serializer.AdjustGtAlignment call before each field. Text goes out through
 * MailBasicTypes.SerializeString, which fits each string to a set width, and comes back as a
 * fixed-size char array cut at the first zero char by changeToString. Flags and the creation time
 * are kept as raw byte and Int32 backing fields and exposed as bool and DateTime properties.
 */
using System;
using System.IO;
using Bralefen.Serialization;
using LanvaNix.Protocols;
using Bralefen.Types;

namespace Bralefen.User.Message
{
    /// <summary>
    /// 根据GT的枚举，本类只是一个静态类用于存放其他类所需要的公共方法
    /// </summary>
    class MailBasicTypes
    {
        /// <summary>
        /// 附件列表长度
        /// </summary>
        public const Int16 ICALL_MAILCONTENT_LENGTH = 201;

        /// <summary>
        /// 设置空间为length 长度， 并且序列化 空出的部分为空白部分
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="str"></param>
        /// <param name="length"></param>
        public static void SerializeString(Stream stream, String str, int length)
        {
            // Alignment is done for a byte array of the slot width before start is taken, so start
            // marks the first byte of the slot.
            Serializer.AdjustGtAlignment(stream, new byte[length]);
            long start = stream.Position;
            Serializer.Serialize(stream, str.ToCharArray(), StringType.NARROW);
            long end = stream.Position;
            // stringLen is measured from the stream position, so it counts the bytes the NARROW
            // write actually produced. For example, with length 15 and a write that took 4 bytes,
            // unmovedLen is 11 and 11 zero bytes follow.
            int stringLen = (int)(end - start);
            int unmovedLen = length - stringLen;
            // Pads with zero bytes up to length so the next field starts at a fixed offset. If the
            // text is longer than length, the written bytes are cut back to length.
            if (unmovedLen > 0)
            {
                byte[] blank = new byte[unmovedLen];
                Serializer.Serialize(stream, blank);
            }
            else if (unmovedLen < 0)
            {
                // The stream is shortened only when the text was appended at the end of the
                // stream. When it overwrote bytes inside a longer stream, only the position is
                // moved back.
                if (stream.Length == end)
                {
                    stream.SetLength(start + length);
                }
                // In both cases the next field starts at start + length. For example, with a
                // 21-byte title slot and 30 bytes written, the position goes back 9 bytes.
                stream.Position = start + length;
            }

        }

        /// <summary>
        /// Builds a string from the whole array and then cuts it at the first zero char, so
        /// {'a','b','\0','x'} gives "ab". An array with no zero char is kept whole, and an empty
        /// array gives an empty string.
        /// </summary>
        public static String changeToString(Char[] charArray)
        {
            String returnString = new String(charArray);
            //为了避免下面的处理， 对结尾处理，如果大于0则截取现在的字符串使他为正常的
            int lastIndex = returnString.IndexOf((char)0);
            if (lastIndex >= 0)
            {
                returnString = returnString.Substring(0, lastIndex);
            }
            return returnString;
        }
    }

    /// <summary>
    /// 操作服务器消息时使用，argv是一个值加上自己的test
    /// </summary>
    public class IntData : GtSerializable
    {
        /// <summary>
        /// Starts with a new UserName and zero, so a freshly built instance has a non-null self.
        /// </summary>
        public IntData()
        {
            self = new UserName();
            data = 0;
        }



        public UserName self { get; set; }

        public int data { get; set; }

        /// <summary>
        /// Lists the fields with AddValue in the order self, then data.
        /// </summary>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => self);
            info.AddValue(() => data);
        }
    }


    /// <summary>
    /// 邮件列表信息体， 存储邮件的主体内容
    /// </summary>
    public class GtMailList : GtSerializable
    {
        private const Int16 MAX_MAIL_DL = 10;

        /// <summary>
        /// The list starts with capacity 0 and a 10-slot array.
        /// </summary>
        public GtMailList()
        {
            toUser = new UserName();

            serverIndex = 0;
            capacity = 0;
            // All 10 elements are null until they are assigned.
            mailList = new GtMailInfo[MAX_MAIL_DL];
        }

        #region attribut..

        public UserName toUser { get; set; }
        /// <summary>
        /// 邮件服务器的索引号 根据索引号可以向服务器确定需要读取信息时的通讯需要
        /// </summary>
        public int serverIndex { get; set; }

        /// <summary>
        /// 邮件列表的数目
        /// </summary>
        public int capacity { get; set; }

        /// <summary>
        /// 读取出的所有的邮件信息
        /// </summary>
        public GtMailInfo[] mailList { get; private set; }

        #endregion

        #region implements

        /// <summary>
        /// The fields are listed in the order toUser, serverIndex, capacity, mailList.
        /// </summary>
        public void GetObjectData(SerializationInfo info)
        {
            info.AddValue(() => toUser);
            info.AddValue(() => serverIndex);
            info.AddValue(() => capacity);
            // The array is declared with the fixed count of 10 whatever capacity holds. capacity
            // is a separate value and is not compared with the array here.
            info.AddValue(() => mailList, MAX_MAIL_DL);
        }
        #endregion
    }


    /// <summary>
    /// 一封单独的邮件信息
    /// </summary>
    public class GtMailInfo : CustomizeSerializable
    {
        /// <summary>
        /// Width of the title slot in chars. Serialize and Deserialize both use it.
        /// </summary>
        private const Int16 ICALL_MAILTITLE_LENGTH = 21;
        /// <summary>
        /// The bool setters already write 0 into the backing bytes, and the later direct
        /// assignments of 0 give the same result.
        /// </summary>
        public GtMailInfo()
        {
            toUser = new UserName();
            mailIndex = 0;
            size = 0;
            senderName = String.Empty;

            type = 0;
            isRead = false;
            hasAttachment = false;
            title = String.Empty;
            m_longCreateTime = 0;
            content = String.Empty;
            m_isReadByte = 0;
            m_hasAttachmentByte = 0;
        }

        #region attribut

        public UserName toUser { get; set; }

        /// <summary>
        /// 服务器对应的索引  用于产生一个唯一的key 使服务器能找到该部分内容
        /// </summary>
        public int mailIndex { get; set; }

        /// <summary>
        /// 目前内容的大小， 为了使下面的数据不会不完整， 目前值只有201 此时也和结构体的大小一样
        /// </summary>
        public int size { get; set; }

        public String senderName { get; set; }

        /// <summary>
        /// 目前为多余的内容， 代表发送信息的类型
        /// </summary>
        public byte type { get; set; }

        /// <summary>
        /// 是否已读
        /// </summary>
        public bool isRead
        {
            get
            {
                // Only a byte of exactly 1 reads as true. A byte such as 2 from the stream reads
                // as false, but Serialize writes it back unchanged because it writes the raw byte.
                return m_isReadByte == 1;
            }
            set
            {
                m_isReadByte = value ? (byte)1 : (byte)0;
            }
        }

        /// <summary>
        /// 是否包含附件
        /// </summary>
        public bool hasAttachment
        {
            get
            {
                return m_hasAttachmentByte == 1;
            }
            set
            {
                m_hasAttachmentByte = value ? (byte)1 : (byte)0;
            }
        }

        public String title { get; set; }


        /// <summary>
        /// Only the Int32 backing field is stored, so each get converts it again and each set
        /// replaces it.
        /// </summary>
        public DateTime createTime
        {
            get
            {
                return CStyleDatetimeConverter.ConvertCStyleTicksToCShapDatetime(m_longCreateTime);
            }
            set
            {
                m_longCreateTime = CStyleDatetimeConverter.ConvertCShapDatetimeToCStyleTicks(value);
            }
        }

        public String content { get; set; }

        #endregion

        #region impelements

        /// <summary>
        /// The field order and the slot widths here (sender 15, title 21, content 201) must match
        /// Deserialize exactly, or every later field is read from the wrong offset. A null
        /// senderName, title or content throws in SerializeString at ToCharArray.
        /// </summary>
        public void Serialize(Stream stream)
        {
            Serializer.AdjustGtAlignment(stream, toUser);
            Serializer.Serialize(stream, toUser);

            Serializer.AdjustGtAlignment(stream, mailIndex);
            Serializer.Serialize(stream, mailIndex);

            Serializer.AdjustGtAlignment(stream, size);
            // size is written as stored and is not compared with the length of content.
            Serializer.Serialize(stream, size);

            MailBasicTypes.SerializeString(stream, senderName, 15);

            // type, the read flag and the attachment flag each go out as a single raw byte.
            Serializer.AdjustGtAlignment(stream, type);
            Serializer.Serialize(stream, type);

            Serializer.AdjustGtAlignment(stream, m_isReadByte);
            Serializer.Serialize(stream, m_isReadByte);

            Serializer.AdjustGtAlignment(stream, m_hasAttachmentByte);
            Serializer.Serialize(stream, m_hasAttachmentByte);

            MailBasicTypes.SerializeString(stream, title, ICALL_MAILTITLE_LENGTH);
            Serializer.AdjustGtAlignment(stream, m_longCreateTime);
            Serializer.Serialize(stream, m_longCreateTime);

            MailBasicTypes.SerializeString(stream, content, MailBasicTypes.ICALL_MAILCONTENT_LENGTH);
        }

        /// <summary>
        /// Each field is read into a local and then assigned, in the same order Serialize writes
        /// them. A failing read leaves the fields assigned before it already changed.
        /// </summary>
        public void Deserialize(Stream stream)
        {
            UserName userNameObj = new UserName();
            Serializer.AdjustGtAlignment(stream, userNameObj);
            Serializer.Deserialize(stream, ref userNameObj);
            toUser = userNameObj;

            Int32 tempMailIndex = 0;
            Serializer.AdjustGtAlignment(stream, tempMailIndex);
            Serializer.Deserialize(stream, ref tempMailIndex);
            mailIndex = tempMailIndex;

            Int32 tempSize = 0;
            Serializer.AdjustGtAlignment(stream, tempSize);
            Serializer.Deserialize(stream, ref tempSize);
            size = tempSize;

            // 15 chars match the 15-byte sender slot that Serialize writes.
            Char[] tempSenderName = new Char[15];
            Serializer.AdjustGtAlignment(stream, senderName);
            Serializer.Deserialize(stream, ref tempSenderName, StringType.NARROW);
            // Zero padding from the slot is dropped, so a short name comes back without trailing
            // zero chars.
            senderName = MailBasicTypes.changeToString(tempSenderName);

            byte tempType = 0;
            Serializer.AdjustGtAlignment(stream, tempType);
            Serializer.Deserialize(stream, ref tempType);
            type = tempType;

            byte tempIsRead = 0;
            Serializer.AdjustGtAlignment(stream, tempIsRead);
            Serializer.Deserialize(stream, ref tempIsRead);
            m_isReadByte = tempIsRead;

            byte tempHasAttachemnet = 0;
            Serializer.AdjustGtAlignment(stream, tempHasAttachemnet);
            Serializer.Deserialize(stream, ref tempHasAttachemnet);
            // The flag bytes are stored raw, so isRead and hasAttachment apply their "equals 1"
            // rule only when they are read.
            m_hasAttachmentByte = tempHasAttachemnet;

            Char[] tempTitle = new Char[ICALL_MAILTITLE_LENGTH];
            Serializer.AdjustGtAlignment(stream, tempTitle);
            Serializer.Deserialize(stream, ref tempTitle, StringType.NARROW);
            // The title is trimmed at its first zero char, like the sender name.
            title = MailBasicTypes.changeToString(tempTitle);

            Int32 tempCreataTime = 0;
            Serializer.AdjustGtAlignment(stream, tempCreataTime);
            Serializer.Deserialize(stream, ref tempCreataTime);
            // The time is kept as the raw Int32. createTime converts it only on access.
            m_longCreateTime = tempCreataTime;

            // Rejects a server size outside 0..201. A throw here leaves the fields read so far
            // already overwritten.
            if (size < 0 || size > MailBasicTypes.ICALL_MAILCONTENT_LENGTH)
            {
                throw new InvalidDataException("Mail content size out of range: " + size);
            }
            // Reads the full 201 chars that Serialize writes, so the stream position after this
            // method does not depend on size.
            Char[] tempContent = new Char[MailBasicTypes.ICALL_MAILCONTENT_LENGTH];
            Serializer.AdjustGtAlignment(stream, tempContent);
            Serializer.Deserialize(stream, ref tempContent, StringType.NARROW);
            // The content is cut at its first zero char, so the string can be shorter than size
            // says.
            content = MailBasicTypes.changeToString(tempContent);
        }

        #endregion
        /// <summary>
        /// These backing fields are the values Serialize writes, so whatever the properties store
        /// here goes out unchanged.
        /// </summary>
        private Byte m_isReadByte;
        private Byte m_hasAttachmentByte;
        private Int32 m_longCreateTime;

    }

    /// <summary>
    /// 邮件附件信息
    /// </summary>
    public class MailContentInfo : CustomizeSerializable
    {

        /// <summary>
        /// Number of bytes in the itemIndex array, both when it is built and when it is read.
        /// </summary>
        private const Int16 MAX_ITEM_INDEX = 9;
        /// <summary>
        /// Every member except content has a private setter, so outside code changes them only by
        /// calling Deserialize.
        /// </summary>
        public MailContentInfo()
        {
            ToUser = new UserName();
            itemCount = 0;
            size = 0;
            itemIndex = new Byte[MAX_ITEM_INDEX];
            hasGot = 0;
            content = String.Empty;
        }

        #region attribut

        public UserName ToUser { get; private set; }

        /// <summary>
        /// 道具数量
        /// </summary>
        public int itemCount { get; private set; }

        /// <summary>
        /// 含纳的邮件附件信息的大小
        /// </summary>
        public int size { get; private set; }

        /// <summary>
        /// 当前使用道具的id 也就是使用map来映射的key
        /// </summary>
        public Byte[] itemIndex { get; private set; }

        /// <summary>
        /// 是否领取过附件
        /// </summary>
        public Byte hasGot { get; private set; }

        /// <summary>
        /// 附件的内容
        /// </summary>
        public String content { get; set; }

        #endregion

        #region impelements

        /// <summary>
        /// The field order here must match Deserialize. itemIndex is written as whatever array it
        /// holds, and content goes into a 201-char slot.
        /// </summary>
        public void Serialize(Stream stream)
        {
            Serializer.AdjustGtAlignment(stream, ToUser);
            Serializer.Serialize(stream, ToUser);

            Serializer.AdjustGtAlignment(stream, itemCount);
            Serializer.Serialize(stream, itemCount);

            Serializer.AdjustGtAlignment(stream, size);
            Serializer.Serialize(stream, size);

            Serializer.AdjustGtAlignment(stream, itemIndex);
            // itemIndex is written whole, as the array it currently holds.
            Serializer.Serialize(stream, itemIndex);

            Serializer.AdjustGtAlignment(stream, hasGot);
            Serializer.Serialize(stream, hasGot);

            // As in GtMailInfo, content is read back at the full 201 chars in Deserialize, so the
            // size field does not change the stream position.
            MailBasicTypes.SerializeString(stream, content, MailBasicTypes.ICALL_MAILCONTENT_LENGTH);

        }

        /// <summary>
        /// Reads the fields back in the order Serialize writes them. Unlike GtMailInfo, size is
        /// stored here without a range check.
        /// </summary>
        public void Deserialize(Stream stream)
        {
            UserName userNameObj = new UserName();
            Serializer.AdjustGtAlignment(stream, userNameObj);
            Serializer.Deserialize(stream, ref userNameObj);
            ToUser = userNameObj;

            Int32 tempItemCount = 0;
            Serializer.AdjustGtAlignment(stream, tempItemCount);
            Serializer.Deserialize(stream, ref tempItemCount);
            itemCount = tempItemCount;

            Int32 tempSize = 0;
            Serializer.AdjustGtAlignment(stream, tempSize);
            Serializer.Deserialize(stream, ref tempSize);
            size = tempSize;

            // 9 bytes are read for the item indexes, matching the array the constructor builds.
            Byte[] tempItemIndex = new Byte[MAX_ITEM_INDEX];
            Serializer.AdjustGtAlignment(stream, tempItemIndex);
            Serializer.Deserialize(stream, ref tempItemIndex);
            itemIndex = tempItemIndex;

            byte tempHasGet = 0;
            Serializer.AdjustGtAlignment(stream, tempHasGet);
            Serializer.Deserialize(stream, ref tempHasGet);
            // hasGot stays a raw byte with no conversion to bool.
            hasGot = tempHasGet;

            char[] tempContent = new Char[MailBasicTypes.ICALL_MAILCONTENT_LENGTH];
            Serializer.AdjustGtAlignment(stream, tempContent);
            Serializer.Deserialize(stream, ref tempContent, StringType.NARROW);
            // The content is read at the full 201 chars whatever size holds, and is then cut at
            // its first zero char.
            content = MailBasicTypes.changeToString(tempContent);


        }
        #endregion
    }

}
