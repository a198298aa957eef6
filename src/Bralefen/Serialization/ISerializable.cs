/*
 * Records, in call order, which members an object serializes, along with each member's declared
 * type and optional length and string encoding. A consumer pulls them back out in the same order.
 * An object's GetObjectData calls AddValue once per member, and TakeValue dequeues the entries
 * until none remain.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq.Expressions;
using Bralefen.Serialization.Detail;

namespace Bralefen.Serialization
{
    // 序列化資料
    public class SerializationInfoPair
    {
        /// <summary>
        /// length is 0 and stringType is NONE whenever an overload does not supply them.
        /// </summary>
        private SerializationInfoPair(String name, Type type, Int16 length, StringType stringType)
        {
            this.name = name;
            this.type = type;
            this.length = length;
            this.stringType = stringType;
        }

        public SerializationInfoPair(String name, Type type)
            : this(name, type, 0 /* dummy length */, StringType.NONE)
        {
        }

        /// <summary>
        /// The length is narrowed to Int16, so in the default unchecked context 40000 becomes
        /// -25536.
        /// </summary>
        public SerializationInfoPair(String name, Type type, Int64 length)
            : this(name, type, (Int16)length, StringType.NONE)
        {
        }

        public SerializationInfoPair(String name, Type type, StringType stringType)
            : this(name, type, 0 /* dummy length */, stringType)
        {
        }

        public SerializationInfoPair(String name, Int16 length, StringType stringType)
            : this(name, typeof(String), length, stringType)
        {
        }

        public String info
        {
            get
            {
                return String.Format("({0}:{1})", name, type);
            }
        }

        public String name { get; set; }

        public Type type { get; set; }

        public Int16 length { get; set; }

        public StringType stringType { get; set; }
    }

    // 用於序列化
    public class SerializationInfo
    {
        private Queue<SerializationInfoPair> m_datas = new Queue<SerializationInfoPair>();

        public SerializationInfo() { }

        public void AddValue<T>(Expression<Func<T>> expr)
        {
            // The body must be a plain member access such as () => value; otherwise the cast
            // throws InvalidCastException.
            var e = (MemberExpression)expr.Body;
            var name = e.Member.Name;
            var type = e.Type;
            m_datas.Enqueue(new SerializationInfoPair(name, type));
        }

        /// <summary>
        /// The Int16 length widens into the Int64 constructor and is narrowed back without loss.
        /// </summary>
        public void AddValue<T>(Expression<Func<T>> expr, Int16 length)
        {
            var e = (MemberExpression)expr.Body;
            var name = e.Member.Name;
            var type = e.Type;
            m_datas.Enqueue(new SerializationInfoPair(name, type, length));
        }

        public void AddValue<T>(Expression<Func<T>> expr, StringType stringType)
        {
            var e = (MemberExpression) expr.Body;
            var name = e.Member.Name;
            var type = e.Type;
            m_datas.Enqueue(new SerializationInfoPair(name, type, stringType));
        }

        /// <summary>
        /// Records typeof(String) whatever the member's type, keeping only the member's name.
        /// </summary>
        public void AddValue<T>( Expression<Func<T>> expr, StringType stringType, Int16 length ) {
            var e = (MemberExpression)expr.Body;
            var name = e.Member.Name;
            m_datas.Enqueue(new SerializationInfoPair(name, length, stringType));
        }

        /// <summary>
        /// Dequeues, so each entry is read once; a false result with a null pair signals the end.
        /// </summary>
        public bool TakeValue(out SerializationInfoPair pair)
        {
            if (m_datas.Count == 0)
            {
                pair = null;
                return false;
            }

            pair = m_datas.Dequeue();
            return true;
        }
    }
}
