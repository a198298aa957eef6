// Part of the stand-in for the engine (UnityEngine): the frame loop that the player drives, Time, and the host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static bool s_quit;
        internal static string s_activeScene = "";

        public static Action<string> SceneBuilder;
        public static string ActiveScene { get { return s_activeScene; } }
        public static bool QuitRequested { get { return s_quit; } }
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static IList<GameObject> Roots { get { return s_roots.FindAll(g => !g.m_destroyed && !g.m_isAsset).ToArray(); } }

        public static void SetPaths(string dataPath, string streamingAssetsPath, string resourcesPath, string persistentDataPath)
        {
            Application.s_dataPath = dataPath; Application.s_streamingAssetsPath = streamingAssetsPath;
            Resources.s_path = resourcesPath; Application.s_persistentDataPath = persistentDataPath;
            PlayerPrefs.LoadFile();
        }
        public static void LoadFirstScene(string name) { s_quit = false; SceneManager.LoadNow(name, LoadSceneMode.Single); }
        public static void RunFrame(float deltaTime = 1f / 30f) { FrameLoop.Run(deltaTime); }
        public static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            foreach (GameObject root in Roots)
                foreach (GameObject go in Walk(root, includeInactive)) yield return go;
        }
        static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go.m_destroyed || !includeInactive && !go.m_activeSelf) yield break;
            yield return go;
            foreach (Transform ch in go.transform.m_children.ToArray())
                foreach (GameObject g in Walk(ch.gameObject, includeInactive)) yield return g;
        }
        public static void SetMouse(Vector3 screenPos, bool buttonDown) { Input.Feed(screenPos, buttonDown); }
        public static void ClearInput() { Input.Clear(); }
        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
    }

    public static class Time
    {
        internal static readonly Stopwatch s_clock = Stopwatch.StartNew();
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }
        internal static float s_levelLoadTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        // Wall-clock time, but each frame moves it on by at least the frame's own length, so frames that the
        // player runs faster than real time still see real time pass.
        public static float realtimeSinceStartup { get { return (float)(s_clock.Elapsed.TotalSeconds + s_realOffset); } }
        static double s_realOffset, s_lastWall;
        internal static void AdvanceReal(float dt)
        {
            double now = s_clock.Elapsed.TotalSeconds, since = now - s_lastWall;
            if (dt > since) s_realOffset += dt - since;
            s_lastWall = now;
        }
    }

    internal static class FrameLoop
    {
        struct InvokeEntry { public MonoBehaviour owner; public string method; public float at, repeat; }

        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(MonoBehaviour mb)
        {
            if (mb.m_registered) return;
            mb.m_registered = true;
            s_behaviours.Add(mb);
        }

        internal static void Run(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt; Time.unscaledTime += dt;
            Time.AdvanceReal(dt);
            // The cap is fixed at a third of a second here; Unity caps at Time.maximumDeltaTime,
            // which defaults to that value but can be changed.
            Time.deltaTime = Math.Min(dt, 0.3333333f) * Time.timeScale;
            Time.time += Time.deltaTime;
            s_behaviours.RemoveAll(b => b.m_destroyed);
            MonoBehaviour[] all = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
                if (mb.m_live && !mb.m_started && !mb.m_destroyed) { mb.m_started = true; Call(mb, "Start"); }
            // FixedUpdate runs exactly once per frame here, whatever fixedDeltaTime says, and
            // deltaTime keeps the frame's value during it; Unity steps FixedUpdate by
            // fixedDeltaTime, zero or more times per frame, and reports fixedDeltaTime as
            // deltaTime there.
            ForLive(all, "FixedUpdate");
            StepCoroutines(1);
            ForLive(all, "Update");
            RunInvokes();
            StepCoroutines(0);
            ForLive(all, "LateUpdate");
            StepCoroutines(2);
            for (int i = 0; i < s_destroys.Count; i++)
            {
                var p = s_destroys[i];
                if (p.Value > Time.time) continue;
                s_destroys.RemoveAt(i--);
                if (!p.Key.m_destroyed) p.Key.DestroyNow();
            }
            SceneManager.ProcessPending();
            Input.EndFrame();
        }

        static void ForLive(MonoBehaviour[] all, string method)
        {
            foreach (MonoBehaviour mb in all)
                if (mb.m_live && mb.m_started && !mb.m_destroyed) Call(mb, method);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            foreach (var p in s_destroys) if (ReferenceEquals(p.Key, obj)) return;
            s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static MethodInfo Lookup(Type type, string name, int argCount)
        {
            var key = (type, argCount + ":" + name);
            if (s_methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition) { m = mi; break; }
            s_methods[key] = m;
            return m;
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            return (value != null ? Lookup(type, name, 1) : null) ?? Lookup(type, name, 0) ?? Lookup(type, name, 1);
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Lookup(mb.GetType(), name, 0);
            if (m != null) Invoke(mb, m, null, name);
        }

        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value);
            if (m == null) return false;
            Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value }, name);
            return true;
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args, string name)
        {
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e && mb.m_gameObject != null && mb.m_gameObject.activeInHierarchy) Start(mb, e, name);
            }
            catch (Exception ex) { Debug.LogException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex, mb); }
        }

        // Coroutines. Phase 0: after Update (null, seconds, operations), 1: fixed update, 2: end of frame.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine(owner, routine, name);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0 || co.m_owner.m_destroyed) { Finish(co); return; }
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, co.m_owner); Finish(co); return; }
                if (co.m_done) return;
                if (!moved) { co.m_stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.m_stack.Push(nested); continue; }
                co.m_wait = y;
                co.m_resumeAt = y is WaitForSeconds ws ? Time.time + ws.m_Seconds : 0f;
                co.m_waitFrame = Time.frameCount;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true; co.m_stack.Clear(); s_coroutines.Remove(co);
            foreach (Coroutine waiter in s_coroutines.ToArray())
                if (waiter.m_wait == co && !waiter.m_done) Advance(waiter);
        }

        static bool Ready(Coroutine co, int phase)
        {
            object w = co.m_wait;
            if (phase == 0 && Time.frameCount <= co.m_waitFrame && !(w is Coroutine)) return false;
            switch (w)
            {
                case WaitForEndOfFrame _: return phase == 2;
                case WaitForFixedUpdate _: return phase == 1;
                case WaitForSeconds _: return phase == 0 && Time.time >= co.m_resumeAt;
                case Coroutine c: return phase == 0 && c.m_done;
                case AsyncOperation op: return phase == 0 && op.isDone;
                case CustomYieldInstruction cy: return phase == 0 && !cy.keepWaiting;
                default: return phase == 0;
            }
        }

        static void StepCoroutines(int phase)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed) { Finish(co); continue; }
                if (Ready(co, phase)) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (co.m_owner == (object)owner && (match == null || match(co))) Finish(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + Math.Max(0f, time), repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method) { s_invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return s_invokes.Exists(e => e.owner == (object)owner && (method == null || e.method == method)); }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.at > Time.time) continue;
                int i = s_invokes.IndexOf(e);
                if (i < 0) continue;
                if (e.owner.m_destroyed) { s_invokes.RemoveAt(i); continue; }
                if (e.repeat >= 0f) s_invokes[i] = new InvokeEntry { owner = e.owner, method = e.method, at = e.at + Math.Max(e.repeat, 0.0001f), repeat = e.repeat };
                else s_invokes.RemoveAt(i);
                MethodInfo m = Lookup(e.owner.GetType(), e.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                else Invoke(e.owner, m, null, e.method);
            }
        }
    }
}
