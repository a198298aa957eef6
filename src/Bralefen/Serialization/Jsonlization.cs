/*
 * Converts objects that describe their members through GetObjectData to and from JSONObject trees
 * by reflection. Each entry point fills a fresh JsonlizationInfo, and WriteMembers or ReadMembers
 * then drains its pairs, getting or setting each named field. WriteValue and ReadValue choose a
 * case from the declared type: a nested Jsonlizable recurses, a List<T> maps item by item, and all
 * other values, enums included, go through the public primitive overloads reached via Invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Bralefen.Serialization.Detail;

namespace Bralefen.Serialization
{
    /// <summary>
    /// Jsonlizable objects to and from JSONObject. The top object sits under its rootName when it
    /// has one; each member sits under its jsonName. A nested Jsonlizable is an object, a list an
    /// array, an enum its number. A key missing on reading keeps the member's default.
    /// </summary>
    public static class Jsonlization
    {
        public static JSONObject Jsonlize(Jsonlizable value)
        {
            // WriteMembers drains the info, so a new one is built on each call. With rootName
            // "user" the result is {"user":{...members...}}. With no rootName, the members form
            // the top object itself.
            JsonlizationInfo info = new JsonlizationInfo();
            value.GetObjectData(info);
            JSONObject body = WriteMembers(value, info);
            if (string.IsNullOrEmpty(info.rootName))
            {
                return body;
            }
            JSONObject root = new JSONObject(JSONObject.Type.OBJECT);
            root.AddField(info.rootName, body);
            return root;
        }

        public static void Dejsonlize(JSONObject json, Jsonlizable value)
        {
            JsonlizationInfo info = new JsonlizationInfo();
            value.GetObjectData(info);
            // When the root key is absent, GetField gives null and the members are read from the
            // top object, so JSON written without the wrapper still loads.
            JSONObject body = string.IsNullOrEmpty(info.rootName) ? null : json.GetField(info.rootName);
            ReadMembers(body ?? json, value, info);
        }

        #region Primitive values

        /// <summary>
        /// Every integer width is stored as a long and a float as a double. WriteValue reaches
        /// these overloads by reflection, with the value already converted to the member's type or
        /// to an enum's underlying type.
        /// </summary>
        public static void Jsonlize(JSONObject json, string key, bool value) { json.AddField(key, new JSONObject(value)); }
        public static void Jsonlize(JSONObject json, string key, byte value) { json.AddField(key, new JSONObject((long)value)); }
        public static void Jsonlize(JSONObject json, string key, sbyte value) { json.AddField(key, new JSONObject((long)value)); }
        public static void Jsonlize(JSONObject json, string key, short value) { json.AddField(key, new JSONObject((long)value)); }
        public static void Jsonlize(JSONObject json, string key, ushort value) { json.AddField(key, new JSONObject((long)value)); }
        public static void Jsonlize(JSONObject json, string key, int value) { json.AddField(key, new JSONObject((long)value)); }
        public static void Jsonlize(JSONObject json, string key, uint value) { json.AddField(key, new JSONObject((long)value)); }
        public static void Jsonlize(JSONObject json, string key, long value) { json.AddField(key, new JSONObject(value)); }
        public static void Jsonlize(JSONObject json, string key, float value) { json.AddField(key, new JSONObject((double)value)); }
        public static void Jsonlize(JSONObject json, string key, double value) { json.AddField(key, new JSONObject(value)); }
        /// <summary>
        /// A null string is written as an empty string, never as JSON null.
        /// </summary>
        public static void Jsonlize(JSONObject json, string key, string value) { json.AddField(key, JSONObject.CreateStringObject(value ?? string.Empty)); }

        /// <summary>
        /// Each overload takes its target by ref so reflection can hand the result back through the
        /// argument array. Integer targets are narrowed from Integer by a plain cast.
        /// </summary>
        public static void Dejsonlize(JSONObject json, ref bool value) { value = json.b; }
        public static void Dejsonlize(JSONObject json, ref byte value) { value = (byte)Integer(json); }
        public static void Dejsonlize(JSONObject json, ref sbyte value) { value = (sbyte)Integer(json); }
        public static void Dejsonlize(JSONObject json, ref short value) { value = (short)Integer(json); }
        public static void Dejsonlize(JSONObject json, ref ushort value) { value = (ushort)Integer(json); }
        public static void Dejsonlize(JSONObject json, ref int value) { value = (int)Integer(json); }
        public static void Dejsonlize(JSONObject json, ref uint value) { value = (uint)Integer(json); }
        public static void Dejsonlize(JSONObject json, ref long value) { value = Integer(json); }
        public static void Dejsonlize(JSONObject json, ref float value) { value = (float)json.n; }
        public static void Dejsonlize(JSONObject json, ref double value) { value = json.n; }
        public static void Dejsonlize(JSONObject json, ref string value) { value = json.str ?? string.Empty; }

        private static long Integer(JSONObject json)
        {
            // Numbers kept as floating point are truncated toward zero: 2.7 reads as 2 and -2.7 as
            // -2.
            return json.useInt ? json.i : (long)json.n;
        }

        #endregion

        private static JSONObject WriteMembers(object value, JsonlizationInfo info)
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            JsonlizationInfoPair pair;
            while (info.TakeValue(out pair))
            {
                // The field is fetched by its member name but stored under its jsonName, so the C#
                // name and the JSON key can differ.
                WriteValue(json, pair.jsonName, pair.type, ReflectionHelper.GetField(value, pair.name));
            }
            return json;
        }

        private static void WriteValue(JSONObject json, string key, Type type, object value)
        {
            if (typeof(Jsonlizable).IsAssignableFrom(type))
            {
                // A null nested member is replaced by a fresh instance, with non-public
                // constructors allowed, so it is written as an object holding that type's defaults
                // rather than as JSON null.
                Jsonlizable nested = (Jsonlizable)(value ?? Activator.CreateInstance(type, true));
                JsonlizationInfo info = new JsonlizationInfo();
                nested.GetObjectData(info);
                json.AddField(key, WriteMembers(nested, info));
            }
            else if (type.IsGenericType && typeof(List<>) == type.GetGenericTypeDefinition())
            {
                // Only List<T> itself matches, not other collection types. A null list is written
                // as an empty array.
                Type elementType = type.GetGenericArguments()[0];
                JSONObject array = new JSONObject(JSONObject.Type.ARRAY);
                if (null != value)
                {
                    foreach (object item in (IList)value)
                    {
                        // Each item is written as a field of a holder, then moved into the array.
                        JSONObject holder = new JSONObject(JSONObject.Type.OBJECT);
                        WriteValue(holder, key, elementType, item);
                        array.Add(holder.GetField(key));
                    }
                }
                json.AddField(key, array);
            }
            else
            {
                // An enum is converted to its underlying number, so it appears in JSON as, say, 2
                // rather than as a name. Strings skip Convert.ChangeType, so a null reaches the
                // string overload unchanged.
                Type plain = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                object converted = typeof(string) == type ? value : Convert.ChangeType(value, plain);
                Invoke(ReflectionHelper.GetJsonlizationMethod(type, "Jsonlize"), new object[] { json, key, converted });
            }
        }

        private static void ReadMembers(JSONObject json, object value, JsonlizationInfo info)
        {
            JsonlizationInfoPair pair;
            while (info.TakeValue(out pair))
            {
                JSONObject field = json.GetField(pair.jsonName);
                if (null != field)
                {
                    ReflectionHelper.SetField(value, pair.name, ReadValue(field, pair.type));
                }
            }
        }

        private static object ReadValue(JSONObject json, Type type)
        {
            if (typeof(Jsonlizable).IsAssignableFrom(type))
            {
                // A new instance, never the default the owner already holds.
                Jsonlizable nested = (Jsonlizable)Activator.CreateInstance(type, true);
                JsonlizationInfo info = new JsonlizationInfo();
                nested.GetObjectData(info);
                ReadMembers(json, nested, info);
                return nested;
            }
            if (type.IsGenericType && typeof(List<>) == type.GetGenericTypeDefinition())
            {
                Type elementType = type.GetGenericArguments()[0];
                // The list is built from json.Count and json[i], and each element is read with the
                // element type, so nested lists and objects recurse.
                IList list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < json.Count; ++i)
                {
                    list.Add(ReadValue(json[i], elementType));
                }
                return list;
            }
            Type plain = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
            // The second argument seeds the ref parameter with the underlying type's default, or
            // with null for strings. After the call, the reflected method has written the result
            // back into args[1].
            object[] args = new object[] { json, typeof(string) == type ? null : Activator.CreateInstance(plain) };
            Invoke(ReflectionHelper.GetDejsonlizationMethod(type, "Dejsonlize"), args);
            // Enum.ToObject turns the number back into the enum and accepts values with no named
            // member: 5 read into a two-member enum stays 5.
            return type.IsEnum ? Enum.ToObject(type, args[1]) : args[1];
        }

        private static void Invoke(MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                // The reflection wrapper is dropped and the inner exception is rethrown with its
                // original stack trace, so callers see the exception raised by the overload
                // itself.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
