using UnityEngine;

namespace WelbeBex
{
    /// <summary>
    /// A number that eases toward its target: each second it closes speed times the gap, but at least
    /// minSpeed, and lands on the target once within snapDistance of it.
    /// </summary>
    public class SmoothValue
    {
        private float m_Value;
        private float m_Target;
        private float m_Speed;
        private float m_MinSpeed;
        private float m_SnapDistance;

        public SmoothValue(float value, float speed, float minSpeed, float snapDistance)
        {
            m_Value = value;
            m_Target = value;
            m_Speed = speed;
            m_MinSpeed = minSpeed;
            m_SnapDistance = snapDistance;
        }

        public void SetTargetValue(float target)
        {
            m_Target = target;
        }

        public float UpdateVaue(float deltaTime)
        {
            float gap = m_Target - m_Value;
            float step = Mathf.Max(Mathf.Abs(gap) * m_Speed, m_MinSpeed) * deltaTime;
            if (Mathf.Abs(gap) <= Mathf.Max(step, m_SnapDistance))
                m_Value = m_Target;
            else
                m_Value += Mathf.Sign(gap) * step;
            return m_Value;
        }
    }
}
