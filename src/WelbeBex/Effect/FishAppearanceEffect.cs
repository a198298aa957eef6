/*
 * Fades a fish's sprite from fully transparent to opaque over one second with a DOTween fade, then
 * reports through onFinished so its owner can drop it. Release stops a fade that is still running.
 */
using DG.Tweening;
using UnityEngine;

namespace WelbeBex.Effect
{
    /// <summary>
    /// The fish shows up out of nothing: its sprite fades in from transparent, then onFinished.
    /// </summary>
    public class FishAppearanceEffect : EffectBase
    {
        private const float EFFECT_DURATION = 1.0f;

        private SpriteRenderer m_SpriteRenderer;
        private Tween m_tween;

        public FishAppearanceEffect(SpriteRenderer sr)
        {
            m_SpriteRenderer = sr;
        }

        public override void Initialize()
        {
            // Alpha is set to zero before the fade starts, so the fish always appears from
            // nothing, whatever the sprite showed before.
            Color color = m_SpriteRenderer.color;
            color.a = 0f;
            m_SpriteRenderer.color = color;
            m_tween = m_SpriteRenderer.DOFade(1f, EFFECT_DURATION).OnComplete(() =>
            {
                if (onFinished != null) onFinished(this);
            });
        }

        public override void Release()
        {
            // Kill(false) stops the fade without completing it, so a released effect never calls
            // onFinished and the sprite keeps the partial alpha it had reached.
            if (m_tween != null && m_tween.IsPlaying())
                m_tween.Kill(false);
        }

        public override void Update(float deltaTime)
        {
        }
    }
}
