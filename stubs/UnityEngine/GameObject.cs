// Part of the stand-in for the engine (UnityEngine): GameObject, Component, Behaviour.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal static int s_suspendActivation;
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        Transform m_transform;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_transform = rect ? new RectTransform() : new Transform();
            AttachComponent(m_transform);
            EngineHost.s_roots.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_transform; } }
        /// <summary>
        /// Any integer is kept here; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and null becomes "Untagged"; Unity throws when the
        /// tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.gameObject.m_activeSelf) return false;
                return !m_destroyed;
            }
        }
        /// <summary>
        /// This always gives the active scene, while Unity gives the scene the object actually
        /// belongs to.
        /// </summary>
        public Scene scene { get { return SceneManager.GetActiveScene(); } }
        public bool CompareTag(string t) { return m_tag == t; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            RefreshActive();
        }

        internal void RefreshActive()
        {
            if (s_suspendActivation > 0 || m_destroyed || m_isAsset) return;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb) mb.SyncState();
            foreach (Transform ch in m_transform.m_children.ToArray()) ch.gameObject.RefreshActive();
        }

        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb) FrameLoop.Register(mb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (m_transform != null && typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_transform is RectTransform)) { ReplaceTransform(new RectTransform()); return m_transform; }
                return m_transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            AttachComponent(c);
            if (c is MonoBehaviour mb && s_suspendActivation == 0 && !m_isAsset) mb.SyncState();
            return c;
        }

        void ReplaceTransform(Transform nt)
        {
            Transform old = m_transform;
            old.CopyTo(nt);
            nt.m_parent = old.m_parent;
            nt.m_children.AddRange(old.m_children);
            foreach (Transform ch in nt.m_children) ch.m_parent = nt;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = nt;
            nt.m_gameObject = this;
            m_components[m_components.IndexOf(old)] = nt;
            m_transform = nt;
        }

        internal static bool Matches(Component c, Type type) { return !c.m_destroyed && type.IsInstanceOfType(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (Matches(c, type)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }
        public Component[] GetComponents(Type type) { return m_components.FindAll(c => Matches(c, type)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in Collect(type, includeInactive, true)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect(typeof(T), includeInactive, false).ConvertAll(c => (T)(object)c).ToArray(); }

        List<Component> Collect(Type type, bool includeInactive, bool first)
        {
            var res = new List<Component>();
            CollectInto(this, type, includeInactive, first, res);
            return res;
        }
        static void CollectInto(GameObject go, Type type, bool includeInactive, bool first, List<Component> res)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_components)
                if (Matches(c, type)) { res.Add(c); if (first) return; }
            foreach (Transform ch in go.m_transform.m_children)
            {
                CollectInto(ch.gameObject, type, includeInactive, first, res);
                if (first && res.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
                if (t.gameObject.activeInHierarchy) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            if (!activeInHierarchy) return;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && FrameLoop.CallMessage(mb, methodName, value)) any = true;
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // "a/b" finds b under any active object named a; a leading '/' starts at the roots.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash >= 0 ? path.Substring(0, slash) : path;
            foreach (GameObject go in fromRoot ? (IEnumerable<GameObject>)EngineHost.Roots : EngineHost.AllObjects(false))
            {
                if (go.name != first || !go.activeInHierarchy) continue;
                if (slash < 0) return go;
                Transform t = go.transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            foreach (Transform ch in m_transform.m_children.ToArray()) ch.gameObject.DestroyNow();
            foreach (Component c in m_components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            m_transform.m_destroyed = true;
            m_destroyed = true;
            if (m_transform.m_parent != null) m_transform.m_parent.m_children.Remove(m_transform);
            EngineHost.s_roots.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject?.transform; } }
        public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
        public bool CompareTag(string t) { return m_gameObject.CompareTag(t); }
        internal virtual void ResetEngineState() { m_gameObject = null; }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (this is MonoBehaviour mb) mb.Teardown();
            m_destroyed = true;
            m_gameObject?.m_components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb) mb.SyncState(); }
        }
        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
    }
}
