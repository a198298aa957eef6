// Part of the stand-in for the engine (UnityEngine): the base Object, destroy and instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        internal bool m_destroyed;
        internal bool m_isAsset;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
        public HideFlags hideFlags { get; set; }
        public override int GetHashCode() { return m_id; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_destroyed); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            FrameLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored and m_isAsset is not checked, so an asset is destroyed
        /// like any other object; Unity refuses to destroy an asset unless allowDestroyingAssets is
        /// true, and logs an error instead.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() { m_destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // A child object, or a component on one, marks its whole root hierarchy to be kept;
            // Unity only accepts root objects (or components on them) and, for a non-root one,
            // logs a warning and keeps nothing.
            go.transform.root.gameObject.m_keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            var res = new List<Object>();
            foreach (GameObject go in EngineHost.AllObjects(false))
            {
                if (type.IsInstanceOfType(go)) res.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c)) res.Add(c);
            }
            return res.ToArray();
        }

        // Instantiation
        public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        internal virtual Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.m_destroyed = false; o.m_isAsset = false; return o; }

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? pose)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject.s_suspendActivation++;
            GameObject root;
            try
            {
                root = CopyTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Value is Component c && !(c is Transform)) RemapFields(pair.Key, c, map);
                Transform t = root.transform, st = srcGo.transform;
                if (pose.HasValue)
                {
                    t.SetParent(parent, false);
                    t.position = pose.Value.Item1; t.rotation = pose.Value.Item2;
                }
                else if (parent != null)
                {
                    if (worldStays) { t.SetParent(parent, false); t.position = st.position; t.rotation = st.rotation; }
                    else t.SetParent(parent, false);
                }
            }
            finally { GameObject.s_suspendActivation--; }
            root.RefreshActive();
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            map[src] = go;
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag; go.layer = src.layer;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            st.CopyTo(t);
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component cc = (Component)c.ShallowCopy();
                cc.ResetEngineState();
                map[c] = cc;
                go.AttachComponent(cc);
            }
            foreach (Transform ch in st.m_children.ToArray())
            {
                if (ch.m_destroyed) continue;
                GameObject cgo = CopyTree(ch.gameObject, map);
                cgo.transform.SetParent(t, false);
            }
            return go;
        }

        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Fields that the engine would serialize are copied (engine objects remapped into the copy, lists and
        // serializable classes copied deeply); other reference fields (dictionaries and such) come fresh from the constructor.
        static void RemapFields(object src, object dst, Dictionary<object, object> map)
        {
            object fresh = null; bool freshTried = false;
            for (Type t = dst.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    object v = f.GetValue(src);
                    // Every field not marked NonSerialized counts as serialized here, including
                    // private fields without SerializeField and readonly reference fields, so the
                    // clone takes over their values; Unity serializes only public or
                    // SerializeField fields, and the others get whatever the constructor and field
                    // initializers give.
                    if (!f.IsNotSerialized && CopyValue(v, map, out object nv)) { if (!ReferenceEquals(nv, v)) f.SetValue(dst, nv); continue; }
                    if (!freshTried) { freshTried = true; try { fresh = Activator.CreateInstance(dst.GetType(), true); } catch { } }
                    if (fresh != null) f.SetValue(dst, f.GetValue(fresh));
                }
            }
        }

        static bool CopyValue(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null || v is string) return true;
            Type vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum) return true;
            if (v is Object o) { if (map.TryGetValue(o, out object m)) result = m; return true; }
            if (typeof(Delegate).IsAssignableFrom(vt.IsArray ? vt.GetElementType() : vt.IsGenericType ? vt.GetGenericArguments()[0] : vt)) return false;
            if (v is Array arr)
            {
                // Arrays of more than one dimension are cloned here; Unity does not serialize
                // them, so in Unity the clone keeps the value its constructor gives.
                if (arr.Rank != 1) { result = arr.Clone(); return true; }
                Array na = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { CopyValue(arr.GetValue(i), map, out object e); na.SetValue(e, i); }
                result = na; return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v) { CopyValue(e, map, out object ne); nl.Add(ne); }
                result = nl; return true;
            }
            if (vt.IsValueType) return true;
            if (vt.IsSerializable && !vt.IsGenericType && vt.Namespace?.StartsWith("System") != true && !map.ContainsKey(v))
            {
                object copy;
                try { copy = Activator.CreateInstance(vt, true); } catch { return false; }
                map[v] = copy;
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(AllInstance))
                        if (!f.IsNotSerialized && CopyValue(f.GetValue(v), map, out object fv)) f.SetValue(copy, fv);
                result = copy; return true;
            }
            if (map.TryGetValue(v, out object done)) { result = done; return true; }
            return false;
        }
    }

    public class ScriptableObject : Object
    {
    }
}
