// Part of the stand-in for the engine (UnityEngine.SceneManagement): scene loading through the player's scene builder.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_name;
        public string name { get { return m_name ?? ""; } }
        public static bool operator ==(Scene a, Scene b) { return a.m_name == b.m_name; }
        public static bool operator !=(Scene a, Scene b) { return a.m_name != b.m_name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return name.GetHashCode(); }
    }

    public static class SceneManager
    {
        class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; public int frame; public bool done; }
        static readonly List<Pending> s_pending = new List<Pending>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return new Scene { m_name = EngineHost.s_activeScene }; }
        /// <summary>
        /// Any name gives a scene of that name in this stub, and two scenes are equal when their
        /// names match; Unity returns an invalid scene for a name that is not loaded.
        /// </summary>
        public static Scene GetSceneByName(string name) { return new Scene { m_name = name }; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_pending.Add(new Pending { name = sceneName, mode = mode, frame = -1 });
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var p = new Pending { name = sceneName, mode = mode, frame = Time.frameCount };
            // Progress here is 0.9 from the start; in Unity it climbs from 0 and holds at 0.9 only
            // while activation is held back.
            p.op = new AsyncOperation { m_progress = 0.9f };
            p.op.m_isDone = () => p.done;
            s_pending.Add(p);
            return p.op;
        }

        internal static void ProcessPending()
        {
            foreach (Pending p in s_pending.ToArray())
            {
                if (p.frame >= Time.frameCount || p.op != null && !p.op.m_allow) continue;
                s_pending.Remove(p);
                LoadNow(p.name, p.mode);
                p.done = true;
            }
        }

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in EngineHost.Roots)
                    if (!root.m_keepOnLoad) root.DestroyNow();
                EngineHost.s_activeScene = name;
                Time.s_levelLoadTime = Time.time;
                sceneUnloaded?.Invoke(old);
            }
            Debug.Log("Loading scene " + name);
            // As in the engine, every object of the new scene exists before the first Awake runs.
            GameObject.s_suspendActivation++;
            try { EngineHost.SceneBuilder?.Invoke(name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { GameObject.s_suspendActivation--; }
            foreach (GameObject root in EngineHost.Roots) root.RefreshActive();
            Scene scene = GetSceneByName(name);
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, scene);
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
