using System;
using System.Collections.Generic;
using UnityEngine;
using Utility;
using WelbeBex.Effect;

namespace WelbeBex
{
    /// <summary>
    /// A bullet that flies straight along its up axis and bounces off the screen's edges. The first
    /// live fish it touches opens the net: every live fish within m_NetRadius of that point is hit
    /// (onHit). Explode shows the net and hands the bullet back (onRecycle). A bullet with a life
    /// time (the flame's) that touches nothing in it goes out (onError).
    /// </summary>
    public class BulletBase : MonoBehaviour, IBullet
    {
        /// <summary>
        /// Fish colliders are on this layer, two levels under the fish's FishIdentifier.
        /// </summary>
        public const int FISH_LAYER = 10;

        private const float BOUND_X = 640f;
        private const float BOUND_Y = 360f;

        public float m_Speed = 1000f;
        public float m_Radius = 10f;
        public float m_NetRadius = 60f;
        public float m_LifeTime = 0f;

        protected int m_BulletCode;
        protected ENUM_CANNON_TYPE m_CannonType;
        protected ENUM_BULLET_TYPE m_BulletType;
        protected bool m_Moving;
        protected float m_Age;
        protected Action<BulletBase> m_OnRecycle;
        protected Action<BulletBase, short[]> m_OnHit;
        protected Action<BulletBase> m_OnError;

        public int BulletCode { get { return m_BulletCode; } }
        public bool isLocalPlayer { get; set; }
        public ENUM_CANNON_TYPE CannonType { get { return m_CannonType; } }
        public ENUM_BULLET_TYPE BulletType { get { return m_BulletType; } }

        public virtual void Initialize(int bulletCode, ENUM_CANNON_TYPE cannonType, ENUM_BULLET_TYPE bulletType,
            Action<BulletBase> onRecycle, Action<BulletBase, short[]> onHit, Action<BulletBase> onError)
        {
            m_BulletCode = bulletCode;
            m_CannonType = cannonType;
            m_BulletType = bulletType;
            m_OnRecycle = onRecycle;
            m_OnHit = onHit;
            m_OnError = onError;
            m_Moving = false;
        }

        public virtual void Move()
        {
            m_Moving = true;
            m_Age = 0f;
        }

        /// <summary>
        /// The net opens where the bullet is, and the bullet goes back to its pool.
        /// </summary>
        public virtual void Explode()
        {
            m_Moving = false;
            SingletonMono<WelbeBex_EffectManager>.Instance.CreateNetEffect(transform.position, isLocalPlayer);
            Action<BulletBase> recycle = m_OnRecycle;
            Clear();
            if (recycle != null)
                recycle(this);
        }

        /// <summary>
        /// The bullet cannot go on (its target is gone): it is dropped without a net.
        /// </summary>
        protected void Fail()
        {
            m_Moving = false;
            Action<BulletBase> error = m_OnError;
            Clear();
            if (error != null)
                error(this);
        }

        protected void Hit(short[] fishes)
        {
            m_Moving = false;
            if (m_OnHit != null)
                m_OnHit(this, fishes);
        }

        private void Clear()
        {
            m_OnRecycle = null;
            m_OnHit = null;
            m_OnError = null;
        }

        protected virtual void Update()
        {
            if (!m_Moving)
                return;
            m_Age += Time.deltaTime;
            if (m_LifeTime > 0f && m_Age > m_LifeTime)
            {
                Fail();
                return;
            }

            Vector2 pos = transform.position;
            Vector2 dir = transform.up;
            float step = m_Speed * Time.deltaTime;

            RaycastHit2D[] hits = Physics2D.CircleCastAll(pos, m_Radius, dir, step, 1 << FISH_LAYER);
            float nearest = float.MaxValue;
            for (int i = 0; i < hits.Length; i++)
            {
                if (GetLiveFish(hits[i].transform) != null && hits[i].distance < nearest)
                    nearest = hits[i].distance;
            }
            if (nearest < float.MaxValue)
            {
                Vector2 at = pos + dir * nearest;
                transform.position = new Vector3(at.x, at.y, transform.position.z);
                Hit(FishInNet(at));
                return;
            }

            pos += dir * step;
            if (pos.x < -BOUND_X || pos.x > BOUND_X)
            {
                dir.x = -dir.x;
                pos.x = Mathf.Clamp(pos.x, -BOUND_X, BOUND_X);
            }
            if (pos.y < -BOUND_Y || pos.y > BOUND_Y)
            {
                dir.y = -dir.y;
                pos.y = Mathf.Clamp(pos.y, -BOUND_Y, BOUND_Y);
            }
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
            transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f);
        }

        /// <summary>
        /// The SIDs of the live fish that have a collider within the net around the point.
        /// </summary>
        protected short[] FishInNet(Vector2 at)
        {
            List<short> fishes = new List<short>();
            RaycastHit2D[] hits = Physics2D.CircleCastAll(at, m_NetRadius, Vector2.right, 0f, 1 << FISH_LAYER);
            for (int i = 0; i < hits.Length; i++)
            {
                FishIdentifier fish = GetLiveFish(hits[i].transform);
                if (fish != null && !fishes.Contains((short)fish.SID))
                    fishes.Add((short)fish.SID);
            }
            return fishes.ToArray();
        }

        /// <summary>
        /// The fish that owns a collider, if it is swimming.
        /// </summary>
        protected static FishIdentifier GetLiveFish(Transform collider)
        {
            if (collider == null || collider.parent == null || collider.parent.parent == null)
                return null;
            FishIdentifier fish = collider.parent.parent.GetComponent<FishIdentifier>();
            if (fish == null || fish.fishState != FishBase.enumFishState.MOVING)
                return null;
            return fish;
        }
    }
}
