// The player's scene kit: builds the objects of a scene, as the engine does when it loads one.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class Kit
    {
        static readonly List<GameObject> s_pending = new List<GameObject>();

        /// <summary>Finds or makes each level of "A/B/C" (inactive ones too), then adds the components.</summary>
        public static GameObject Go(string path, params Type[] components)
        {
            GameObject go = null;
            foreach (string part in path.Split('/'))
            {
                GameObject next = null;
                if (go == null)
                {
                    foreach (GameObject root in EngineHost.Roots)
                        if (root != null && root.name == part) { next = root; break; }
                }
                else
                {
                    Transform t = go.transform.Find(part);
                    if (t != null) next = t.gameObject;
                }
                if (next == null)
                {
                    next = new GameObject(part);
                    if (go == null)
                    {
                        next.SetActive(false);
                        s_pending.Add(next);
                    }
                    else
                        next.transform.SetParent(go.transform, false);
                }
                go = next;
            }
            foreach (Type type in components)
                if (go.GetComponent(type) == null) go.AddComponent(type);
            return go;
        }

        public static T Add<T>(string path) where T : Component
        {
            GameObject go = Go(path);
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }

        /// <summary>Makes the object and leaves it inactive, as a scene saves a hidden object.</summary>
        public static GameObject Off(string path)
        {
            GameObject go = Go(path);
            if (!s_pending.Remove(go)) go.SetActive(false);
            return go;
        }

        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
                PropertyInfo p = t.GetProperty(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Activates the roots made since the last call: their Awake, OnEnable and Start run now.</summary>
        public static void Done()
        {
            GameObject[] roots = s_pending.ToArray();
            s_pending.Clear();
            foreach (GameObject go in roots)
                if (go != null) go.SetActive(true);
        }
    }
}
