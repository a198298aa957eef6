/*
 * Drives effects on the camera at "Game/Camera": a 180-degree turn, timed shakes, an alarm object
 * and a short blur. Shake and Blur only set timers and the shake magnitude. Update counts these
 * timers down each frame, jittering the camera around its stored home position and hiding the blur
 * when its time runs out. InitCameraEffects stops every effect and puts the camera back home.
 */
using UnityEngine;
using Utility;

namespace WelbeBex
{
    /// <summary>
    /// The game camera ("Game/Camera") and its effects: turning it for seats 2 and 3, shaking it,
    /// the boss alarm (m_Alarm) and the blur on a local boss catch (m_Blur).
    /// </summary>
    public class WelbeBex_CameraManager : SingletonMono<WelbeBex_CameraManager>
    {
        public enum ENUM_SHAKE_TYPE
        {
            SHAKE_BIG_FISH,
            SHAKE_BONUS_FROZEN,
            SHAKE_BOSS_EXPRO,
        }

        private const float BLUR_TIME = 1f;

        public GameObject m_Alarm;
        public GameObject m_Blur;

        private Transform m_Camera;
        private Vector3 m_Origin;
        private float m_ShakeTime;
        private float m_ShakeMagnitude;
        private float m_BlurTime;

        /// <summary>
        /// The camera and its home position are captured on first use, so m_Origin is only valid
        /// after GameCamera has been read once.
        /// </summary>
        private Transform GameCamera
        {
            get
            {
                if (m_Camera == null)
                {
                    m_Camera = GameObject.Find("Game/Camera").transform;
                    m_Origin = m_Camera.localPosition;
                }
                return m_Camera;
            }
        }

        public void ReverseGameCamera(bool isReverse)
        {
            GameCamera.localRotation = Quaternion.Euler(0f, 0f, isReverse ? 180f : 0f);
        }

        /// <summary>
        /// Shakes the camera around its place; a stronger shake replaces a weaker one.
        /// </summary>
        public void Shake(ENUM_SHAKE_TYPE type)
        {
            // These defaults cover SHAKE_BIG_FISH: 0.3 seconds at magnitude 6.
            float time = 0.3f, magnitude = 6f;
            switch (type)
            {
                case ENUM_SHAKE_TYPE.SHAKE_BONUS_FROZEN: time = 0.4f; magnitude = 10f; break;
                case ENUM_SHAKE_TYPE.SHAKE_BOSS_EXPRO: time = 1.0f; magnitude = 20f; break;
            }
            // Reading GameCamera here also captures m_Origin on first use, and the reset recentres
            // a shake that restarts mid-jitter.
            GameCamera.localPosition = m_Origin;
            // The new magnitude is taken when no shake is running or the new one is at least as
            // strong, and the time becomes the longer of the two. For example, a big-fish shake
            // arriving while a boss shake of magnitude 20 has 0.5 seconds left keeps magnitude 20
            // and 0.5 seconds.
            if (m_ShakeTime <= 0f || magnitude >= m_ShakeMagnitude)
                m_ShakeMagnitude = magnitude;
            m_ShakeTime = Mathf.Max(m_ShakeTime, time);
        }

        public void Alarm(bool isOn)
        {
            if (m_Alarm != null)
                m_Alarm.SetActive(isOn);
        }

        /// <summary>
        /// Blurs the view for a moment, centred on a world point.
        /// </summary>
        public void Blur(Vector3 position)
        {
            if (m_Blur == null)
                return;
            // The blur keeps its own z, so only x and y follow the point.
            m_Blur.transform.position = new Vector3(position.x, position.y, m_Blur.transform.position.z);
            m_Blur.SetActive(true);
            m_BlurTime = BLUR_TIME;
        }

        public void InitCameraEffects()
        {
            m_ShakeTime = 0f;
            m_BlurTime = 0f;
            // The camera is reset only if it was already found, so this does not search the scene.
            if (m_Camera != null)
                m_Camera.localPosition = m_Origin;
            Alarm(false);
            if (m_Blur != null)
                m_Blur.SetActive(false);
        }

        void Update()
        {
            if (m_ShakeTime > 0f)
            {
                m_ShakeTime -= Time.deltaTime;
                // A new random offset within a circle of radius m_ShakeMagnitude is picked each
                // frame. On the frame the time runs out, the camera snaps back home.
                GameCamera.localPosition = m_ShakeTime > 0f
                    ? m_Origin + (Vector3)(Random.insideUnitCircle * m_ShakeMagnitude)
                    : m_Origin;
            }
            if (m_BlurTime > 0f)
            {
                m_BlurTime -= Time.deltaTime;
                // The blur hides once its one-second timer has run out.
                if (m_BlurTime <= 0f && m_Blur != null)
                    m_Blur.SetActive(false);
            }
        }
    }
}
