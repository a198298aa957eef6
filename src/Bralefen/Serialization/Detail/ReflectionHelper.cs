/*
 * Uses reflection to find the Serializer and Jsonlization methods that handle a type, and to read
 * or write object members by name, throwing SerializationException whenever a lookup fails. A
 * method lookup with only a name matches a non-public static method. A lookup with a name and a
 * type matches a public overload by its parameter list, after mapping enums to their underlying
 * integer type. GetField and SetField check instance fields first and properties second, so both
 * public and non-public members can be reached.
 */
using System;
using System.Reflection;

namespace Bralefen.Serialization.Detail
{
    internal static class ReflectionHelper
    {
        public static MethodInfo GetSerializationMethod(String methodName)
        {
            var method = typeof(Serializer).GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static);
            if (null == method)
            {
                var messageFormat = "[SerializationException] 找不到方法 {0}";
                var message = String.Format(messageFormat, methodName);
                throw new SerializationException(message);
            }
            return method;
        }

        public static MethodInfo GetSerializationMethod(Type type, String methodName, bool isReference)
        {
            // Enums have no overloads of their own, so an enum backed by byte, for example,
            // resolves to the method taking byte.
            if (type.IsEnum)
            {
                type = Enum.GetUnderlyingType(type);
            }

            // The by-ref form matches a ref or out parameter, e.g. (Stream, ref uint) instead of
            // (Stream, uint).
            type = isReference ? type.MakeByRefType() : type;

            // Without binding flags, this GetMethod overload searches only public methods, static
            // or instance.
            var method = typeof(Serializer).GetMethod(methodName, new[] { typeof(System.IO.Stream), type });
            if (null == method)
            {
                var messageFormat = "[SerializationException] 找不到方法 {0}<{1}>";
                var message = String.Format(messageFormat, methodName, type.ToString());
                throw new SerializationException(message);
            }
            return method;
        }

        public static MethodInfo GetJsonlizationMethod(String methodName)
        {
            var method = typeof(Jsonlization).GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static);
            if (null == method)
            {
                var messageFormat = "[SerializationException] 找不到方法 {0}";
                var message = String.Format(messageFormat, methodName);
                throw new SerializationException(message);
            }
            return method;
        }

        public static MethodInfo GetJsonlizationMethod(Type type, String methodName)
        {
            if (type.IsEnum)
            {
                type = Enum.GetUnderlyingType(type);
            }

            // The expected parameter list is JSONObject, String, then the value type.
            var method = typeof(Jsonlization).GetMethod(methodName, new[] { typeof(JSONObject), typeof(String), type });
            if (null == method)
            {
                var messageFormat = "[SerializationException] 找不到方法 {0}<{1}>";
                var message = String.Format(messageFormat, methodName, type.ToString());
                throw new SerializationException(message);
            }
            return method;
        }

        public static MethodInfo GetDejsonlizationMethod(Type type, String methodName)
        {
            if (type.IsEnum)
            {
                type = Enum.GetUnderlyingType(type);
            }

            // This is the reading counterpart, so the value parameter is by-ref; a uint member
            // matches (JSONObject, ref uint).
            var method = typeof(Jsonlization).GetMethod(methodName, new[] { typeof(JSONObject), type.MakeByRefType() });
            if (null == method)
            {
                var messageFormat = "[SerializationException] 找不到方法 {0}<{1}>";
                var message = String.Format(messageFormat, methodName, type.ToString());
                throw new SerializationException(message);
            }
            return method;
        }

        /// <summary>
        /// Returns null instead of throwing, so GetField and SetField can fall back to a property.
        /// </summary>
        public static FieldInfo GetFieldInfo( Type type, string memberName ) {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var fieldInfo = type.GetField(memberName, flags);
            if( null == fieldInfo ) {
                return null;
            }
            return fieldInfo;
        }

        public static PropertyInfo GetPropertyInfo( Type type, string memberName ) {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var propertyInfo = type.GetProperty(memberName, flags);
            return propertyInfo;
        }

        /// <summary>
        /// Fields are tried before properties, so when a field and a property share a name, the
        /// field wins. A null target throws from GetType before any lookup.
        /// </summary>
        public static object GetField<T>( T target, string memberName ) {
            var fieldInfo = GetFieldInfo(target.GetType(), memberName);
            if( null != fieldInfo ) {
                return fieldInfo.GetValue(target);
            }

            var propertyInfo = GetPropertyInfo(target.GetType(), memberName);
            if( null != propertyInfo ) {
                return propertyInfo.GetValue(target, null);
            }

            String message = String.Format("[SerializationException] {0} 沒有成員 {1}", target.GetType().ToString(), memberName);
            throw new SerializationException(message);
        }

        /// <summary>
        /// Uses the same field-then-property order as GetField. The value is passed to reflection
        /// unchanged, so it must be assignable to the member's type or reflection throws an
        /// ArgumentException.
        /// </summary>
        public static void SetField<T>( T target, string memberName, object value ) {
            var fieldInfo = GetFieldInfo(target.GetType(), memberName);
            if( null != fieldInfo ) {
                fieldInfo.SetValue(target, value);
                return;
            }

            var propertyInfo = GetPropertyInfo(target.GetType(), memberName);
            if( null != propertyInfo ) {
                propertyInfo.SetValue(target, value, null);
                return;
            }

            String message = String.Format("[SerializationException] {0} 沒有成員 {1}", target.GetType().ToString(), memberName);
            throw new SerializationException(message);
        }
    }
}
