using UnityEngine;

namespace WelbeBex
{
    /// <summary>
    /// The targeted cannon's shot: the beam reaches its locked fish (m_Focused) at once and hits that
    /// fish alone. When the fish is no longer alive on screen the shot fails.
    /// </summary>
    public class FocusedBullet : BulletBase
    {
        public FishBase m_Focused;

        protected override void Update()
        {
            if (!m_Moving)
                return;

            FishBase fish = m_Focused;
            m_Focused = null;
            Transform target = (fish != null && fish.isAlive) ? fish.GetFocusedTransform(transform.position) : null;
            if (target == null)
            {
                Fail();
                return;
            }
            transform.position = target.position;
            Hit(new short[] { (short)fish.Info.SID });
        }
    }
}
