/*
 * Plays frames from the time each frame took. SetClip copies the clip's settings, keeps a one-shot
 * end callback and restarts. Update adds scaled or unscaled time and moves one frame per 1/FPS
 * interval, which can be several frames after a slow frame. Running past the end goes to
 * OnPlayEnd. Fades are DOTween tweens on the renderer's color.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace WelbeBex
{
    /// <summary>
    /// Plays a clip's frames on the SpriteRenderer of its object at the clip's frame rate. A looping
    /// clip starts over; any other stops on its last frame (or hides, if the clip says so) and calls
    /// its end callback and onFinished.
    /// </summary>
    public class WelbeBex_SpriteAnimation : MonoBehaviour
    {
        public Sprite[] m_SpriteArray = new Sprite[0];
        public int m_FPS = 12;
        public bool m_Loop = true;
        public bool m_IgnoreTimeScale = false;

        public Action onFinished;

        protected bool m_Active = true;
        protected int m_Index;
        protected bool m_HideWhenEnd;
        protected SpriteRenderer m_Renderer;
        private float m_Time;
        private Action m_OnEnd;
        /// <summary>
        /// Records that OnPlayEnd hid the renderer. ResetToBeginning then shows again only a
        /// renderer it hid itself, and leaves alone one hidden by other code, such as the fort's
        /// Hide.
        /// </summary>
        private bool m_EndHidden;

        public int currentFrame { get { return m_Index; } }

        public SpriteRenderer spriteRenderer
        {
            get
            {
                // Looked up once and cached. It can be null when the object has no SpriteRenderer,
                // so every user checks it.
                if (m_Renderer == null)
                    m_Renderer = GetComponent<SpriteRenderer>();
                return m_Renderer;
            }
        }

        public void SetClip(WelbeBex_AnimationClipData clip, Action onEnd)
        {
            m_SpriteArray = clip.Sprites;
            m_FPS = clip.FPS;
            m_Loop = clip.Loop;
            m_HideWhenEnd = clip.HideWhenEnd;
            m_OnEnd = onEnd;
            ResetToBeginning();
        }

        public virtual void ResetToBeginning()
        {
            m_Index = 0;
            m_Time = 0f;
            m_Active = true;
            if (m_EndHidden && spriteRenderer != null)
                spriteRenderer.enabled = true;
            m_EndHidden = false;
            setSprite();
        }

        /// <summary>
        /// Enabled again (or spawned again from a pool), a clip that ended plays from its start.
        /// </summary>
        void OnEnable()
        {
            if (!m_Active)
                ResetToBeginning();
        }

        protected virtual void Update()
        {
            if (!m_Active || m_FPS <= 0 || m_SpriteArray.Length == 0)
                return;

            m_Time += m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            float interval = 1f / m_FPS;
            // At 12 FPS the interval is about 0.083 s. A 0.2 s frame moves two frames and carries
            // about 0.033 s. The m_Active test ends the loop once a non-looping clip has stopped.
            while (m_Active && m_Time >= interval)
            {
                m_Time -= interval;
                if (++m_Index >= m_SpriteArray.Length)
                {
                    OnPlayEnd();
                    // After a loop, the index is back at 0 and setSprite below shows the first
                    // frame. After a clip that ends, the last frame stays.
                    if (!m_Active)
                        return;
                }
                setSprite();
            }
        }

        /// <summary>
        /// The clip ran past its last frame.
        /// </summary>
        protected virtual void OnPlayEnd()
        {
            if (m_Loop)
            {
                ResetToBeginning();
                return;
            }

            m_Active = false;
            // Update had pushed the index one past the end. Clamping it makes currentFrame report
            // the last frame.
            m_Index = m_SpriteArray.Length - 1;
            if (m_HideWhenEnd && spriteRenderer != null)
            {
                spriteRenderer.enabled = false;
                m_EndHidden = true;
            }

            // The callback is cleared before it runs, so it runs once. A callback that calls
            // SetClip keeps the new callback it sets.
            Action onEnd = m_OnEnd;
            m_OnEnd = null;
            if (onEnd != null)
                onEnd();
            if (onFinished != null)
                onFinished();
        }

        protected void setSprite()
        {
            if (spriteRenderer != null && m_Index >= 0 && m_Index < m_SpriteArray.Length)
                spriteRenderer.sprite = m_SpriteArray[m_Index];
        }

        public void SetAlpha(float alpha)
        {
            if (spriteRenderer == null)
                return;
            Color color = spriteRenderer.color;
            color.a = alpha;
            spriteRenderer.color = color;
        }

        public void FadeIn(float duration, Action onDone, float alpha = 1f)
        {
            Fade(alpha, duration, onDone);
        }

        public void FadeOut(float duration, Action onDone)
        {
            Fade(0f, duration, onDone);
        }

        private void Fade(float alpha, float duration, Action onDone)
        {
            if (spriteRenderer == null)
            {
                // With no renderer, onDone still runs at once, so a caller waiting on it goes on.
                if (onDone != null)
                    onDone();
                return;
            }
            // Stops any fade still running on this renderer, so two fades don't pull the alpha
            // both ways. The stopped tween's OnComplete does not run.
            spriteRenderer.DOKill();
            Tweener tween = spriteRenderer.DOFade(alpha, duration);
            if (onDone != null)
                tween.OnComplete(() => onDone());
        }
    }
}
