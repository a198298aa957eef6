/*
 * Collects, in call order, the name, declared type and JSON key of each member an object wants
 * converted to JSON, and hands them back one at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq.Expressions;
using Bralefen.Serialization.Detail;

namespace Bralefen.Serialization
{
    // json 資料
    public class JsonlizationInfoPair
    {
        public JsonlizationInfoPair( string name, Type type, string jsonName ) {
            this.name = name;
            this.type = type;
            this.jsonName = jsonName;
        }

        public JsonlizationInfoPair( string name, Type type )
            : this(name, type, name) {
        }

        /// <summary>
        /// Debug text such as (total:System.Int32:total).
        /// </summary>
        public string info {
            get {
                return string.Format("({0}:{1}:{2})", name, type, jsonName);
            }
        }

        public string name { get; set; }

        public Type type { get; set; }

        public string jsonName { get; set; }
    }

    // json化 序列化
    public class JsonlizationInfo
    {
        // rootName訊息(只能在此使用, 不能在其他地方使用)
        public string rootName { internal get; set; }
        private Queue<JsonlizationInfoPair> m_datas = new Queue<JsonlizationInfoPair>();

        public JsonlizationInfo() {
            rootName = String.Empty;
        }

        /// <summary>
        /// The lambda body must be a bare member access like () =&gt; total; any other expression
        /// fails the cast with InvalidCastException. The member's declared type is recorded, not
        /// its runtime value.
        /// </summary>
        public void AddValue<T>( Expression<Func<T>> expr ) {
            var e = (MemberExpression)expr.Body;
            var name = e.Member.Name;
            var type = e.Type;
            m_datas.Enqueue(new JsonlizationInfoPair(name, type));
        }

        public void AddValue<T>( Expression<Func<T>> expr, string jsonName ) {
            var e = (MemberExpression) expr.Body;
            var name = e.Member.Name;
            var type = e.Type;
            m_datas.Enqueue(new JsonlizationInfoPair(name, type, jsonName));
        }

        /// <summary>
        /// Each pair is removed as it is taken, so an info can be drained only once. A false result
        /// with a null pair marks the end.
        /// </summary>
        public bool TakeValue( out JsonlizationInfoPair pair ) {
            if( m_datas.Count == 0 ) {
                pair = null;
                return false;
            }

            pair = m_datas.Dequeue();
            return true;
        }
    }
}
