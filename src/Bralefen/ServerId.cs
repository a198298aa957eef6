/*
 * Identifies a server by its type and number, and serializes those two values in that order.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen;

namespace Bralefen {
    public class ServerId : Serializable {
        public ServerId():
            this(0, 0) {
        }

        public ServerId(ServerType type, uint value) {
            this.type = type;
            this.value = value;
        }

        public String FormatedString() {
            // The G format gives the enum member's name, or the number if no name matches, so a
            // type X with value 3 gives "X,3".
            return String.Format("{0},{1}",type.ToString("G"),value);
        }

        public override bool Equals(object obj) {
            return base.Equals(obj);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public void GetObjectData( Bralefen.Serialization.SerializationInfo info ) {
            // type is an enum, which the serializer method lookup maps to its underlying integer
            // type.
            info.AddValue(() => type);
            info.AddValue(() => value);
        }

        public ServerType type {
            get;
            private set;
        }

        public uint value {
            get;
            private set;
        }

        /// <summary>
        /// ReferenceEquals avoids recursing into this operator. Two nulls are equal, one null is
        /// not, and otherwise type and value must both match.
        /// </summary>
        public static bool operator ==(ServerId lhs, ServerId rhs) {
            if ( ReferenceEquals(null, lhs) && ReferenceEquals(null, rhs) )
                return true;
            if ( ReferenceEquals(null, lhs) || ReferenceEquals(null, rhs) )
                return false;

            return ( lhs.type == rhs.type ) && ( lhs.value == rhs.value );
        }

        public static bool operator !=(ServerId lhs, ServerId rhs) {
            return !( lhs == rhs );
        }
    }
}
