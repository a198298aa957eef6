using System.Collections;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// A coroutine that runs without a component of its own, on a shared host object, and can be
    /// stopped from outside. Running stays true until the routine ends or Stop is called.
    /// </summary>
    public class UTask
    {
        private static UTaskRunner s_runner;

        private IEnumerator m_routine;
        private bool m_stopped;

        public bool Running { get; private set; }

        public UTask(IEnumerator routine, bool autoStart = true)
        {
            m_routine = routine;
            if (autoStart)
                Start();
        }

        public void Start()
        {
            if (Running)
                return;
            if (s_runner == null)
                s_runner = new GameObject("__UTask__").AddComponent<UTaskRunner>();
            Running = true;
            m_stopped = false;
            s_runner.StartCoroutine(Run());
        }

        public void Stop()
        {
            m_stopped = true;
            Running = false;
        }

        private IEnumerator Run()
        {
            while (!m_stopped && m_routine.MoveNext())
                yield return m_routine.Current;
            Running = false;
        }
    }

    /// <summary>
    /// Host of the UTask coroutines.
    /// </summary>
    public class UTaskRunner : MonoBehaviour
    {
    }
}
