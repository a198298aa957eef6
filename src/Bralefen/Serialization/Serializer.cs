/*
 * Converts values to and from a little-endian byte layout on a Stream, as extension methods. The
 * primitive Serialize/Deserialize overloads write and read fixed-width bytes through WriteBits and
 * ReadBits. The generic Serialize<T> and Deserialize<T> go through WriteValue and ReadValue, which
 * choose a branch by runtime type and recurse into arrays, lists and each member an object lists
 * in GetObjectData; primitives reach their overloads through reflection. An aligned flag turns on
 * at the first GtSerializable met and passes down the recursion, so Align pads or skips to each
 * member's alignment as AlignmentOf computes it. The static stringEncoding is shared by every call
 * and picks the encoding for narrow text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using Bralefen.Common;
using Bralefen.Serialization.Detail;

namespace Bralefen.Serialization
{
    /// <summary>
    /// Binary layout of the protocol classes, little-endian.
    /// - bool and byte-sized values take one byte, then 2, 4 and 8 bytes; an enum goes as its
    ///   underlying type; DateTime as Int64 seconds from 1970-01-01 (C time_t).
    /// - A string follows its StringType and length (see StringType).
    /// - A fixed array T[] carries no count: it has the length given to AddValue, else the length
    ///   of the array a new instance holds. A List&lt;T&gt; and a MemoryStream carry a UInt16
    ///   count first.
    /// - A Command is type, UInt16 length, content.
    /// - A Serializable writes its members in GetObjectData order. A GtSerializable, and all that
    ///   lies in it, is C-struct aligned: each member starts at a multiple of its own alignment
    ///   (AdjustGtAlignment) and the struct ends padded to its largest member alignment. A
    ///   CustomizeSerializable writes itself.
    /// Reading a nested object makes a new instance, so shared defaults such as the INVALID ids
    /// are never written into; only the object handed to Deserialize is filled in place.
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// The epoch DateTime has unspecified Kind, and its Ticks carry no time-zone offset, so
        /// dates are written and read with no local/UTC shift.
        /// </summary>
        private static readonly long s_epochTicks = new DateTime(1970, 1, 1).Ticks;
        /// <summary>
        /// Built on first use of narrowEncoding under BIG5 and kept for later calls.
        /// </summary>
        private static Encoding s_big5;

        /// <summary>
        /// Process-wide: changing it alters how every later NARROW or NONE string is encoded and
        /// decoded.
        /// </summary>
        public static SerializationStringEncoding stringEncoding { get; set; }

        internal static Encoding narrowEncoding
        {
            get
            {
                // Any setting other than BIG5, UNSPECIFIED included, gives UTF-8.
                if (SerializationStringEncoding.BIG5 != stringEncoding)
                {
                    return Encoding.UTF8;
                }
                if (null == s_big5)
                {
                    // The code-page provider must be registered before GetEncoding can return this
                    // encoding; the cached field keeps this to the first BIG5 use.
                    Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                    s_big5 = Encoding.GetEncoding(950);
                }
                return s_big5;
            }
        }

        #region Primitive values

        public static void Serialize(this Stream stream, bool value) { stream.WriteByte(value ? (byte)1 : (byte)0); }
        public static void Serialize(this Stream stream, byte value) { stream.WriteByte(value); }
        public static void Serialize(this Stream stream, sbyte value) { stream.WriteByte((byte)value); }
        public static void Serialize(this Stream stream, short value) { WriteBits(stream, (ushort)value, 2); }
        public static void Serialize(this Stream stream, ushort value) { WriteBits(stream, value, 2); }
        public static void Serialize(this Stream stream, int value) { WriteBits(stream, (uint)value, 4); }
        public static void Serialize(this Stream stream, uint value) { WriteBits(stream, value, 4); }
        public static void Serialize(this Stream stream, long value) { WriteBits(stream, (ulong)value, 8); }
        public static void Serialize(this Stream stream, ulong value) { WriteBits(stream, value, 8); }
        public static void Serialize(this Stream stream, float value) { WriteBits(stream, BitConverter.SingleToUInt32Bits(value), 4); }
        public static void Serialize(this Stream stream, double value) { WriteBits(stream, BitConverter.DoubleToUInt64Bits(value), 8); }
        /// <summary>
        /// Whole seconds since the epoch as an Int64. Integer division drops the sub-second part,
        /// truncating toward zero, so a date before 1970 with a fraction rounds up toward the
        /// epoch.
        /// </summary>
        public static void Serialize(this Stream stream, DateTime value) { Serialize(stream, (value.Ticks - s_epochTicks) / TimeSpan.TicksPerSecond); }

        public static void Deserialize(this Stream stream, ref bool value) { value = 0 != ReadBytes(stream, 1)[0]; }
        public static void Deserialize(this Stream stream, ref byte value) { value = ReadBytes(stream, 1)[0]; }
        public static void Deserialize(this Stream stream, ref sbyte value) { value = (sbyte)ReadBytes(stream, 1)[0]; }
        public static void Deserialize(this Stream stream, ref short value) { value = (short)ReadBits(stream, 2); }
        public static void Deserialize(this Stream stream, ref ushort value) { value = (ushort)ReadBits(stream, 2); }
        public static void Deserialize(this Stream stream, ref int value) { value = (int)ReadBits(stream, 4); }
        public static void Deserialize(this Stream stream, ref uint value) { value = (uint)ReadBits(stream, 4); }
        public static void Deserialize(this Stream stream, ref long value) { value = (long)ReadBits(stream, 8); }
        public static void Deserialize(this Stream stream, ref ulong value) { value = ReadBits(stream, 8); }
        public static void Deserialize(this Stream stream, ref float value) { value = BitConverter.UInt32BitsToSingle((uint)ReadBits(stream, 4)); }
        public static void Deserialize(this Stream stream, ref double value) { value = BitConverter.UInt64BitsToDouble(ReadBits(stream, 8)); }
        /// <summary>
        /// The value read back has unspecified Kind and no sub-second part.
        /// </summary>
        public static void Deserialize(this Stream stream, ref DateTime value) { value = new DateTime(s_epochTicks + (long)ReadBits(stream, 8) * TimeSpan.TicksPerSecond); }

        /// <summary>
        /// Raw bytes with no count; reading takes as many bytes as the given array holds.
        /// </summary>
        public static void Serialize(this Stream stream, byte[] value) { stream.Write(value, 0, value.Length); }
        /// <summary>
        /// The array given must already exist: its length decides how many bytes are read, and a
        /// new array of that length replaces it.
        /// </summary>
        public static void Deserialize(this Stream stream, ref byte[] value) { value = ReadBytes(stream, value.Length); }

        /// <summary>
        /// The characters alone, no count or terminator: the caller owns the field size.
        /// </summary>
        public static void Serialize(this Stream stream, char[] value, StringType stringType)
        {
            // The encoded bytes follow the chosen StringType. With narrow UTF-8, a non-ASCII char
            // takes more than one byte, so the byte count can exceed the array length.
            byte[] bytes = Encode(new string(value), stringType);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads as many units as the array holds (bytes when narrow, like a C char array) and
        /// puts the decoded characters at its start; the rest stays zero.
        /// </summary>
        public static void Deserialize(this Stream stream, ref char[] value, StringType stringType)
        {
            // The byte count is the array length times the unit size. For example, a 16-char WIDE
            // array reads 32 bytes.
            string text = Decode(ReadBytes(stream, value.Length * UnitSize(stringType)), stringType);
            char[] chars = new char[value.Length];
            // Decoded text can be shorter than the array when narrow bytes form multi-byte chars;
            // the remainder stays '\0'. Any extra decoded text is cut off.
            text.CopyTo(0, chars, 0, Math.Min(text.Length, chars.Length));
            value = chars;
        }

        #endregion

        #region Objects

        /// <summary>
        /// A null value falls back to the static type T, so the default for that type is written in
        /// its place.
        /// </summary>
        public static void Serialize<T>(this Stream stream, T value)
        {
            object boxed = value;
            // The runtime type is used rather than T, so a value held as object or as a base type
            // is written as its real class.
            WriteValue(stream, null != boxed ? boxed.GetType() : typeof(T), boxed, null, false);
        }

        /// <summary>
        /// A given protocol object is filled in place; anything else is replaced by what is read.
        /// </summary>
        public static void Deserialize<T>(this Stream stream, ref T value)
        {
            object boxed = value;
            // Only these three kinds are filled in place, so the caller's reference keeps its
            // identity. A null reference of such a type fails this test and gets a new instance
            // from ReadValue.
            if (boxed is Serializable || boxed is GtSerializable || boxed is CustomizeSerializable)
            {
                ReadInto(stream, boxed, false);
                return;
            }
            value = (T)ReadValue(stream, null != boxed ? boxed.GetType() : typeof(T), boxed, null, false);
        }

        /// <summary>
        /// Moves to the next multiple of the value's C alignment: over bytes already in the stream
        /// (reading), or by writing zeros past its end (writing).
        /// </summary>
        public static void AdjustGtAlignment<T>(this Stream stream, T value)
        {
            object boxed = value;
            // A null value takes the alignment of the static type T.
            Align(stream, AlignmentOf(null != boxed ? boxed.GetType() : typeof(T), boxed, null));
        }

        private static void Align(Stream stream, int alignment)
        {
            // pad is the distance to the next multiple. For example, at position 5 with alignment
            // 4: (4 - 1) % 4 = 3. AlignmentOf returns at least 1 on every path, so the modulus is
            // never zero.
            long pad = (alignment - stream.Position % alignment) % alignment;
            // When reading, the padding already lies in the stream and is stepped over. When
            // writing at the end, nothing lies ahead, so inside is 0 and every pad byte is written
            // as zero.
            long inside = Math.Min(pad, Math.Max(0L, stream.Length - stream.Position));
            stream.Position += inside;
            for (long i = inside; i < pad; ++i)
            {
                stream.WriteByte(0);
            }
        }

        /// <summary>
        /// Gives the C alignment of a value. Strings with no pair count as bytes; strings with a
        /// fixed length align to their unit size; count-prefixed strings, lists and MemoryStreams
        /// align to their UInt16 count (2). Objects take the largest alignment among their members.
        /// </summary>
        private static int AlignmentOf(Type type, object value, SerializationInfoPair pair)
        {
            if (type.IsEnum)
            {
                type = Enum.GetUnderlyingType(type);
            }
            if (typeof(string) == type)
            {
                if (null == pair)
                {
                    return 1;
                }
                // A fixed string is a char array, so it aligns like one char. Without a fixed
                // length, the string begins with its UInt16 count and aligns to 2.
                return 0 < pair.length ? UnitSize(pair.stringType) : 2;
            }
            if (typeof(bool) == type || typeof(byte) == type || typeof(sbyte) == type || typeof(char) == type)
            {
                return 1;
            }
            if (typeof(short) == type || typeof(ushort) == type)
            {
                return 2;
            }
            if (typeof(int) == type || typeof(uint) == type || typeof(float) == type)
            {
                return 4;
            }
            if (typeof(long) == type || typeof(ulong) == type || typeof(double) == type || typeof(DateTime) == type)
            {
                return 8;
            }
            if (type.IsArray)
            {
                Array array = (Array)value;
                Type elementType = type.GetElementType();
                // The first element stands in for all the elements, so nested fixed arrays inside
                // it can be sized. An empty or null array passes null.
                object first = null != array && 0 < array.Length ? array.GetValue(0) : null;
                return AlignmentOf(elementType, first, ElementPair(pair, elementType));
            }
            if (typeof(MemoryStream) == type || IsList(type))
            {
                return 2;
            }
            if (typeof(Serializable).IsAssignableFrom(type) || typeof(GtSerializable).IsAssignableFrom(type))
            {
                // A null member is sized from a fresh default instance, so its own defaults, such
                // as the lengths of its fixed arrays, decide the result.
                object instance = value ?? CreateInstance(type);
                int alignment = 1;
                SerializationInfo info = GetInfo(instance);
                SerializationInfoPair member;
                while (info.TakeValue(out member))
                {
                    // Example: members byte, int and short give max(1, 4, 2) = 4.
                    alignment = Math.Max(alignment, AlignmentOf(member.type, ReflectionHelper.GetField(instance, member.name), member));
                }
                return alignment;
            }
            return 1;
        }

        private static void WriteValue(Stream stream, Type type, object value, SerializationInfoPair pair, bool aligned)
        {
            // A missing value-type value is written as its default, such as 0 or false.
            if (null == value && type.IsValueType)
            {
                value = Activator.CreateInstance(type);
            }
            if (aligned)
            {
                // Padding comes before the value, and only inside a GtSerializable.
                Align(stream, AlignmentOf(type, value, pair));
            }
            if (typeof(string) == type)
            {
                // With no pair, the string is written as NONE with a UInt16 count.
                WriteString(stream, (string)value, null != pair ? pair.stringType : StringType.NONE, null != pair ? pair.length : 0);
            }
            else if (type.IsEnum || type.IsPrimitive || typeof(DateTime) == type)
            {
                Type plain = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                // Convert.ChangeType turns an enum into its underlying integral type, so the
                // plain-typed overload receives it.
                Invoke(ReflectionHelper.GetSerializationMethod(type, "Serialize", false), new object[] { stream, Convert.ChangeType(value, plain) });
            }
            else if (typeof(Command) == type)
            {
                // A null Command is written as an empty new Command, which keeps the frame layout
                // intact.
                Command.WriteFrame(stream, (Command)value ?? new Command());
            }
            else if (typeof(MemoryStream) == type)
            {
                byte[] bytes = null != value ? ((MemoryStream)value).ToArray() : new byte[0];
                // The checked cast throws OverflowException when the content is larger than 65535
                // bytes.
                Serialize(stream, checked((ushort)bytes.Length));
                stream.Write(bytes, 0, bytes.Length);
            }
            else if (type.IsArray)
            {
                Array array = (Array)value;
                Type elementType = type.GetElementType();
                SerializationInfoPair elementPair = ElementPair(pair, elementType);
                // The declared length wins over the array's own length. A shorter array is padded
                // with default elements (null leads to a default or new instance), and a longer
                // one is cut to that count.
                int count = FixedCount(array, pair);
                for (int i = 0; i < count; ++i)
                {
                    WriteValue(stream, elementType, null != array && i < array.Length ? array.GetValue(i) : null, elementPair, aligned);
                }
            }
            else if (IsList(type))
            {
                IList list = (IList)value;
                Type elementType = type.GetGenericArguments()[0];
                SerializationInfoPair elementPair = ElementPair(pair, elementType);
                // A null list is written as count 0.
                int count = null != list ? list.Count : 0;
                // The checked cast throws OverflowException above 65535 items.
                Serialize(stream, checked((ushort)count));
                for (int i = 0; i < count; ++i)
                {
                    WriteValue(stream, elementType, list[i], elementPair, aligned);
                }
            }
            else
            {
                // A null member object is written as a fresh default instance, so the layout size
                // stays the same.
                object instance = value ?? CreateInstance(type);
                CustomizeSerializable custom = instance as CustomizeSerializable;
                if (null != custom)
                {
                    // Custom writers get no alignment of their own after them; only the padding
                    // before them is applied.
                    custom.Serialize(stream);
                    return;
                }
                // Once true, the flag stays on for everything nested inside this object.
                aligned = aligned || instance is GtSerializable;
                SerializationInfo info = GetInfo(instance);
                SerializationInfoPair member;
                while (info.TakeValue(out member))
                {
                    WriteValue(stream, member.type, ReflectionHelper.GetField(instance, member.name), member, aligned);
                }
                if (aligned)
                {
                    // Trailing padding rounds the struct to its largest member alignment. Example:
                    // {byte, int} writes the byte at 0, three pad bytes, the int at 4, and ends at
                    // 8.
                    Align(stream, AlignmentOf(type, instance, null));
                }
            }
        }

        private static object ReadValue(Stream stream, Type type, object current, SerializationInfoPair pair, bool aligned)
        {
            if (aligned)
            {
                // The current value acts as a template for alignment, for instance to size a
                // nested struct or array, and it has the same form as the data about to be read.
                Align(stream, AlignmentOf(type, current, pair));
            }
            if (typeof(string) == type)
            {
                return ReadString(stream, null != pair ? pair.stringType : StringType.NONE, null != pair ? pair.length : 0);
            }
            if (type.IsEnum || type.IsPrimitive || typeof(DateTime) == type)
            {
                Type plain = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                // Reflection passes the ref argument through args, so args[1] holds the value read
                // after the call.
                object[] args = new object[] { stream, Activator.CreateInstance(plain) };
                Invoke(ReflectionHelper.GetSerializationMethod(type, "Deserialize", true), args);
                // The enum is rebuilt from its underlying integral value.
                return type.IsEnum ? Enum.ToObject(type, args[1]) : args[1];
            }
            if (typeof(Command) == type)
            {
                // A null frame means the stream held too little data.
                Command command = Command.ReadFrame(stream);
                if (null == command)
                {
                    throw new SerializationException("[SerializationException] 資料不足: Command");
                }
                return command;
            }
            if (typeof(MemoryStream) == type)
            {
                ushort length = 0;
                Deserialize(stream, ref length);
                MemoryStream content = new MemoryStream();
                content.Write(ReadBytes(stream, length), 0, length);
                // The position is rewound so the caller reads the content from its start.
                content.Position = 0;
                return content;
            }
            if (type.IsArray)
            {
                Array old = (Array)current;
                Type elementType = type.GetElementType();
                SerializationInfoPair elementPair = ElementPair(pair, elementType);
                // A new array is always made; the old one only supplies the length and element
                // templates. With no old array and no pair length, the array is empty and reads
                // nothing.
                Array array = Array.CreateInstance(elementType, FixedCount(old, pair));
                for (int i = 0; i < array.Length; ++i)
                {
                    object oldElement = null != old && i < old.Length ? old.GetValue(i) : null;
                    array.SetValue(ReadValue(stream, elementType, oldElement, elementPair, aligned), i);
                }
                return array;
            }
            if (IsList(type))
            {
                ushort count = 0;
                Deserialize(stream, ref count);
                IList list = (IList)Activator.CreateInstance(type);
                Type elementType = type.GetGenericArguments()[0];
                SerializationInfoPair elementPair = ElementPair(pair, elementType);
                for (int i = 0; i < count; ++i)
                {
                    // List elements have no template, so a nested fixed array inside them can be
                    // sized only by a pair length.
                    list.Add(ReadValue(stream, elementType, null, elementPair, aligned));
                }
                return list;
            }
            // Nested objects always get a new instance, so shared static defaults held in fields
            // are replaced, not written into.
            object instance = CreateInstance(type);
            ReadInto(stream, instance, aligned);
            return instance;
        }

        private static void ReadInto(Stream stream, object instance, bool aligned)
        {
            CustomizeSerializable custom = instance as CustomizeSerializable;
            if (null != custom)
            {
                custom.Deserialize(stream);
                return;
            }
            aligned = aligned || instance is GtSerializable;
            SerializationInfo info = GetInfo(instance);
            SerializationInfoPair member;
            while (info.TakeValue(out member))
            {
                object current = ReflectionHelper.GetField(instance, member.name);
                // Each member is read using its current value as the template, and the result is
                // stored back in the field.
                ReflectionHelper.SetField(instance, member.name, ReadValue(stream, member.type, current, member, aligned));
            }
            if (aligned)
            {
                // Skips the struct's trailing padding so the next read starts where the writer's
                // next value began.
                Align(stream, AlignmentOf(instance.GetType(), instance, null));
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A fresh info is built on each call, because TakeValue uses up the members as they are
        /// taken. GtSerializable is checked before Serializable. Any other type, including an
        /// unknown class that reaches the default branch, throws here.
        /// </summary>
        private static SerializationInfo GetInfo(object instance)
        {
            SerializationInfo info = new SerializationInfo();
            GtSerializable gt = instance as GtSerializable;
            Serializable serializable = instance as Serializable;
            if (null != gt)
            {
                gt.GetObjectData(info);
            }
            else if (null != serializable)
            {
                serializable.GetObjectData(info);
            }
            else
            {
                throw new SerializationException("[SerializationException] 無法序列化 " + instance.GetType());
            }
            return info;
        }

        private static object CreateInstance(Type type)
        {
            try
            {
                // nonPublic true lets types with only a private parameterless constructor be
                // created.
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                throw new SerializationException("[SerializationException] 無預設建構子 " + type);
            }
        }

        private static void Invoke(MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the exception raised inside the invoked method with its stack trace, so
                // callers see, for example, the SerializationException for short data rather than
                // a TargetInvocationException.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static bool IsList(Type type)
        {
            // Matches List<T> exactly; subclasses and other IList types fall to the object branch.
            return type.IsGenericType && typeof(List<>) == type.GetGenericTypeDefinition();
        }

        private static int FixedCount(Array array, SerializationInfoPair pair)
        {
            if (null != pair && 0 < pair.length)
            {
                return pair.length;
            }
            return null != array ? array.Length : 0;
        }

        private static SerializationInfoPair ElementPair(SerializationInfoPair pair, Type elementType)
        {
            // The member's name and string type carry over to the element type, but the pair's
            // length is not passed, so element strings are count-prefixed.
            return null != pair ? new SerializationInfoPair(pair.name, elementType, pair.stringType) : null;
        }

        private static int UnitSize(StringType stringType)
        {
            return StringType.WIDE == stringType ? 2 : 1;
        }

        private static byte[] Encode(string text, StringType stringType)
        {
            switch (stringType)
            {
                // UTF-16 little-endian, two bytes a unit; the returned bytes have no byte-order
                // mark.
                case StringType.WIDE: return Encoding.Unicode.GetBytes(text);
                case StringType.CHAR_ARRAY: return Encoding.Latin1.GetBytes(text);
                default: return narrowEncoding.GetBytes(text);
            }
        }

        private static string Decode(byte[] bytes, StringType stringType)
        {
            switch (stringType)
            {
                case StringType.WIDE: return Encoding.Unicode.GetString(bytes);
                case StringType.CHAR_ARRAY: return Encoding.Latin1.GetString(bytes);
                default: return narrowEncoding.GetString(bytes);
            }
        }

        private static void WriteString(Stream stream, string value, StringType stringType, int length)
        {
            byte[] bytes = Encode(value ?? string.Empty, stringType);
            int unit = UnitSize(stringType);
            if (0 < length)
            {
                // A fixed field: cut to its size, the rest zero.
                int size = length * unit;
                stream.Write(bytes, 0, Math.Min(bytes.Length, size));
                // Zero-fills from the end of the text up to the field size. Example: WIDE length 4
                // holding "ab" gives 4 text bytes plus 4 zeros, 8 in all. When the text fills or
                // overflows the field, no terminator is written.
                for (int i = bytes.Length; i < size; ++i)
                {
                    stream.WriteByte(0);
                }
                return;
            }
            // The count is in units, not characters: narrow UTF-8 counts bytes, and WIDE counts
            // two-byte units ("ab" gives 2). The checked cast throws OverflowException above
            // 65535.
            Serialize(stream, checked((ushort)(bytes.Length / unit)));
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string ReadString(Stream stream, StringType stringType, int length)
        {
            int unit = UnitSize(stringType);
            if (0 < length)
            {
                string text = Decode(ReadBytes(stream, length * unit), stringType);
                // A fixed field ends at its first NUL; without one, the full field is the text.
                int end = text.IndexOf('\0');
                return 0 <= end ? text.Substring(0, end) : text;
            }
            ushort count = 0;
            Deserialize(stream, ref count);
            return Decode(ReadBytes(stream, count * unit), stringType);
        }

        private static void WriteBits(Stream stream, ulong value, int size)
        {
            byte[] bytes = new byte[size];
            for (int i = 0; i < size; ++i)
            {
                // Lowest byte first. Example: 0x1234 in 2 bytes gives 34 12.
                bytes[i] = (byte)(value >> (8 * i));
            }
            stream.Write(bytes, 0, size);
        }

        private static ulong ReadBits(Stream stream, int size)
        {
            byte[] bytes = ReadBytes(stream, size);
            ulong value = 0;
            // Builds the value from the last byte back to the first, which undoes WriteBits: 34 12
            // gives 0x1234.
            for (int i = size - 1; 0 <= i; --i)
            {
                value = (value << 8) | bytes[i];
            }
            return value;
        }

        internal static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] bytes = new byte[count];
            int done = 0;
            while (done < count)
            {
                // Stream.Read can return fewer bytes than asked for, so the loop keeps reading
                // until count bytes arrive. A return of 0 means the stream has ended. A count of 0
                // returns an empty array without reading.
                int read = stream.Read(bytes, done, count - done);
                if (read <= 0)
                {
                    throw new SerializationException("[SerializationException] 資料不足");
                }
                done += read;
            }
            return bytes;
        }

        #endregion
    }
}
