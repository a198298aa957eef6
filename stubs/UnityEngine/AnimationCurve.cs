// Part of the stand-in for the engine (UnityEngine): AnimationCurve and Keyframe, evaluated as cubic Hermite segments.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public int tangentMode;
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0; }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { m_keys = new List<Keyframe>(keys ?? new Keyframe[0]); m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }
        public int length { get { return m_keys.Count; } }
        public Keyframe this[int index] { get { return m_keys[index]; } }

        public int AddKey(Keyframe key)
        {
            if (m_keys.Exists(k => k.time == key.time)) return -1;
            int i = m_keys.FindIndex(k => k.time > key.time);
            if (i < 0) i = m_keys.Count;
            m_keys.Insert(i, key);
            return i;
        }

        public float Evaluate(float time)
        {
            int n = m_keys.Count;
            if (n == 0) return 0f;
            Keyframe first = m_keys[0], last = m_keys[n - 1];
            // Times outside the keys always give the end values, because this stub has no wrap
            // modes; Unity's curves can also loop or ping-pong.
            if (time <= first.time) return first.value;
            if (time >= last.time) return last.value;
            int i = 1;
            while (m_keys[i].time < time) i++;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            float h00 = 2 * t3 - 3 * t2 + 1, h10 = t3 - 2 * t2 + t, h01 = -2 * t3 + 3 * t2, h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}
