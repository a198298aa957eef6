// Part of the stand-in for the engine (UnityEngine): Resources, TextAsset, AssetBundle; art comes back as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_bytes;
        public TextAsset() { m_bytes = new byte[0]; }
        public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        internal static string s_path = "Resources";
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] s_textExts = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", "" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string key = type.FullName + ":" + path;
            if (s_cache.TryGetValue(key, out Object cached) && !cached.m_destroyed) return cached;
            Object result = null;
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                foreach (string ext in s_textExts)
                {
                    string file = Path.Combine(s_path, path + ext);
                    if (!File.Exists(file)) continue;
                    result = new TextAsset { m_bytes = File.ReadAllBytes(file) };
                    break;
                }
            }
            // Unity gives null for a path it has no asset for, but this stub returns a blank
            // placeholder, guessing an AudioClip or a GameObject from words in the path when no
            // concrete type is asked for.
            if (result == null && type != typeof(TextAsset))
            {
                Type t = type;
                if (t == typeof(Object) || t.IsAbstract)
                {
                    string p = path.ToLowerInvariant();
                    t = p.Contains("sound") || p.Contains("audio") || p.Contains("music") || p.Contains("bgm") ? typeof(AudioClip) : typeof(GameObject);
                }
                result = Placeholder(t, path);
            }
            if (result != null)
            {
                result.name = Path.GetFileName(path);
                result.m_isAsset = true;
                s_cache[key] = result;
            }
            return result;
        }

        // A blank stand-in for art that this host does not have, named after its path.
        internal static Object Placeholder(Type t, string path)
        {
            string n = Path.GetFileName(path);
            if (t == typeof(GameObject))
            {
                GameObject.s_suspendActivation++;
                var go = new GameObject(n);
                EngineHost.s_roots.Remove(go);
                go.m_isAsset = true;
                GameObject.s_suspendActivation--;
                return go;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                var go = (GameObject)Placeholder(typeof(GameObject), path);
                return go.AddComponent(t);
            }
            if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = n }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            if (t == typeof(Material)) return new Material((Shader)null);
            try { var o = (Object)Activator.CreateInstance(t, true); o.name = n; return o; }
            catch (Exception) { return null; }
        }

        public static void UnloadAsset(Object asset)
        {
            if (asset is GameObject || asset is Component && !(asset.m_isAsset) || asset is AssetBundle)
            {
                Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
                return;
            }
            foreach (var kv in new List<KeyValuePair<string, Object>>(s_cache)) if (kv.Value == asset) s_cache.Remove(kv.Key);
        }
        /// <summary>
        /// Only runs a garbage collection and returns a new operation, and cached assets stay in
        /// the cache.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); return new AsyncOperation(); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o); }
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var res = new List<Object>();
            if (type.IsAssignableFrom(typeof(AssetBundle))) res.AddRange(AssetBundle.s_loaded);
            foreach (Object o in s_cache.Values) if (type.IsInstanceOfType(o) && !o.m_destroyed) res.Add(o);
            foreach (GameObject go in EngineHost.AllObjects(true))
            {
                if (type.IsInstanceOfType(go)) res.Add(go);
                foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) res.Add(c);
            }
            return res.ToArray();
        }
    }

    public class AssetBundle : Object
    {
        internal static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();
        byte[] m_bytes;
        readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

        /// <summary>
        /// Accepts any non-empty bytes without reading them as a bundle, and treats two bundles as
        /// the same only when their bytes are identical, whereas Unity parses the data and rejects
        /// what is not a valid bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null || binary.Length == 0) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
            foreach (AssetBundle b in s_loaded)
                if (b.m_bytes.AsSpan().SequenceEqual(binary))
                {
                    Debug.LogError("The AssetBundle 'Memory' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
            var ab = new AssetBundle { m_bytes = (byte[])binary.Clone(), name = "Memory" };
            s_loaded.Add(ab);
            Debug.Log("AssetBundle loaded from memory (" + binary.Length + " bytes)");
            return ab;
        }
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null; }
        public bool Contains(string assetName) { return m_assets.ContainsKey(assetName); }
        /// <summary>
        /// Hands back a placeholder for any name, where Unity returns null for an asset the bundle
        /// does not contain.
        /// </summary>
        public Object LoadAsset(string assetName, Type type)
        {
            string key = type.FullName + ":" + assetName;
            if (!m_assets.TryGetValue(key, out Object o) || o.m_destroyed)
            {
                o = Resources.Placeholder(type == typeof(Object) ? typeof(GameObject) : type, assetName);
                if (o != null) { o.m_isAsset = true; m_assets[key] = o; }
            }
            return o;
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_loaded.Remove(this);
            if (unloadAllLoadedObjects) foreach (Object o in m_assets.Values) o.DestroyNow();
            m_assets.Clear();
            m_destroyed = true;
        }
    }
}
