// Part of the stand-in for the engine (UnityEngine): MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_live, m_started, m_registered;

        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            m_awoken = m_live = m_started = m_registered = false;
        }

        // Brings Awake/OnEnable/OnDisable up to date with the object's active state and the enabled flag.
        internal void SyncState()
        {
            if (m_destroyed || m_gameObject == null) return;
            bool goActive = m_gameObject.activeInHierarchy;
            if (goActive && !m_awoken)
            {
                m_awoken = true;
                FrameLoop.Call(this, "Awake");
                if (m_destroyed) return;
                goActive = m_gameObject.activeInHierarchy;
            }
            bool want = goActive && m_enabled;
            if (want && !m_live) { m_live = true; FrameLoop.Call(this, "OnEnable"); }
            else if (!want && m_live) { m_live = false; FrameLoop.Call(this, "OnDisable"); }
            if (!goActive) FrameLoop.StopCoroutines(this, null);
        }

        internal void Teardown()
        {
            if (m_live) { m_live = false; FrameLoop.Call(this, "OnDisable"); }
            if (m_awoken) FrameLoop.Call(this, "OnDestroy");
            FrameLoop.StopCoroutines(this, null);
            FrameLoop.CancelInvokes(this, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return FrameLoop.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FrameLoop.FindMethod(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            if (routine == null || m_gameObject == null || !m_gameObject.activeInHierarchy) return routine == null ? null : StartCoroutine(routine);
            return FrameLoop.Start(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { if (routine != null) FrameLoop.StopCoroutines(this, c => c.Contains(routine)); }
        public void StopCoroutine(string methodName) { FrameLoop.StopCoroutines(this, c => c.m_methodName == methodName); }
        public void StopAllCoroutines() { FrameLoop.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { FrameLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { FrameLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { FrameLoop.CancelInvokes(this, methodName); }
        public bool IsInvoking(string methodName) { return FrameLoop.IsInvoking(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_resumeAt;
        internal int m_waitFrame;
        internal bool m_done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner; m_methodName = methodName; m_stack.Push(routine);
        }
        internal bool Contains(IEnumerator e) { foreach (IEnumerator x in m_stack) if (x == e) return true; return false; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_isDone;
        internal float m_progress;
        internal bool m_allow = true;
        public bool isDone { get { return m_isDone == null || m_isDone(); } }
        public float progress { get { return isDone ? 1f : m_progress; } }
        public bool allowSceneActivation { get { return m_allow; } set { m_allow = value; } }
    }
}
