using System;
using UnityEngine;

namespace WelbeBex
{
    /// <summary>
    /// A fort's cannon. After each shot the cannon cools down for m_cooldown seconds and then raises
    /// onShootEnd, which lets the fort shoot again. The cannon transform has the children "body"
    /// and "muzzle".
    /// </summary>
    public abstract class CannonBase
    {
        /// <summary>
        /// The cannon turns at most this far either way from the fort's own facing.
        /// </summary>
        private const float MAX_ANGLE = 85f;

        public Action<ENUM_CANNON_TYPE> onShootSuccess;
        public Action<ENUM_CANNON_TYPE> onShootEnd;

        protected Fort m_Fort;
        protected Transform m_CannonTransform;
        protected Transform m_Body;
        protected Transform m_Muzzle;
        protected ENUM_CANNON_TYPE m_CannonType;
        protected float m_cooldown;
        protected float m_cooldownTimer;
        protected bool m_released = true;

        public CannonBase(Fort fort, Camera camera, Transform cannonTransform, ENUM_CANNON_TYPE cannonType)
        {
            m_Fort = fort;
            m_CannonTransform = cannonTransform;
            m_CannonType = cannonType;
            m_Body = cannonTransform.Find("body");
            m_Muzzle = cannonTransform.Find("muzzle");
        }

        public virtual void Initialize()
        {
            m_released = false;
        }

        public virtual void Release()
        {
            m_released = true;
        }

        public virtual void Update(float deltaTime)
        {
            if (m_cooldownTimer <= 0f)
                return;
            m_cooldownTimer -= deltaTime;
            if (m_cooldownTimer <= 0f)
            {
                m_cooldownTimer = 0f;
                if (onShootEnd != null)
                    onShootEnd(m_CannonType);
            }
        }

        public abstract void Rotate(Vector2 facePos);

        public abstract void Shoot(Vector2 position);

        public abstract void Shoot(Fort.SyncBulletData syncBullet);

        /// <summary>
        /// Turns the cannon's up axis toward facePos (world), within MAX_ANGLE of the fort's facing.
        /// </summary>
        protected void RotateCannon(Vector2 facePos)
        {
            Vector2 dir = facePos - (Vector2)m_CannonTransform.position;
            if (dir.sqrMagnitude < 0.0001f)
                return;
            float fortAngle = m_Fort.transform.eulerAngles.z;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;
            float delta = Mathf.Clamp(Mathf.DeltaAngle(fortAngle, angle), -MAX_ANGLE, MAX_ANGLE);
            m_CannonTransform.rotation = Quaternion.Euler(0f, 0f, fortAngle + delta);
        }
    }
}
