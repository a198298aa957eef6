/*
 * Wraps one fish's WelbeBex_FishSpriteAnimation. Play fetches the clip from the shared
 * WelbeBex_AnimationDatabase, which loads it the first time and reuses it after that. The clip is
 * passed on with no end callback. Every other call goes straight to the animation.
 */
using System;
using Utility;

namespace WelbeBex
{
    /// <summary>
    /// Drives a fish's sprite animation by clip name; pausing holds the current frame.
    /// </summary>
    public class WelbeBex_AnimationController
    {
        private WelbeBex_FishSpriteAnimation m_Anim;

        public WelbeBex_AnimationController(WelbeBex_FishSpriteAnimation anim)
        {
            m_Anim = anim;
        }

        public void Play(string tag, string clipName)
        {
            // SetClip restarts from frame 0, so playing the same clip again starts it over.
            m_Anim.SetClip(SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip(tag, clipName), null);
        }

        public void Pause()
        {
            // A disabled component gets no Update, so the frame and the time carried over stay as
            // they are. Its OnEnable resets only a clip that has already ended.
            m_Anim.enabled = false;
        }

        public void Resume()
        {
            m_Anim.enabled = true;
        }

        public void ResetAlpha(float alpha)
        {
            m_Anim.SetAlpha(alpha);
        }

        public void FadeIn(float duration, Action onDone = null)
        {
            m_Anim.FadeIn(duration, onDone);
        }

        public void FadeOut(float duration, Action onDone = null)
        {
            m_Anim.FadeOut(duration, onDone);
        }
    }
}
