/*
 * Keeps at most one running effect of each type on a fish. Create builds each effect over the
 * SpriteRenderer or transform on the same object. ApplyEffect releases any effect of the same
 * type, then stores and starts the new one. A finished effect removes itself from the table,
 * Update ticks each stored effect every frame, and CancelEffect releases them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeBex.Effect
{
    /// <summary>
    /// Runs the effects on a fish: one of each kind at a time, a new one replacing the running one.
    /// The fish's SpriteRenderer is on the same object.
    /// </summary>
    public class FishEffectController : MonoBehaviour
    {
        private SpriteRenderer m_SpriteRenderer;
        private Dictionary<ENUM_FISH_EFFECT_TYPE, EffectBase> m_Effects = new Dictionary<ENUM_FISH_EFFECT_TYPE, EffectBase>();

        public void Initialize()
        {
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
            CancelEffect();
        }

        public void ApplyEffect(ENUM_FISH_EFFECT_TYPE type, Action<EffectBase> onFinished = null)
        {
            EffectBase effect = Create(type);
            if (effect == null)
                return;

            EffectBase running;
            if (m_Effects.TryGetValue(type, out running))
                running.Release();
            // The effect is stored and subscribed before Initialize, so one that finishes at once
            // inside Initialize still finds and removes itself.
            m_Effects[type] = effect;

            effect.onFinished += e =>
            {
                EffectBase current;
                // The entry is removed only if it still holds this effect, so an older effect that
                // finishes late cannot evict its replacement.
                if (m_Effects.TryGetValue(type, out current) && current == e)
                    m_Effects.Remove(type);
            };
            if (onFinished != null)
                effect.onFinished += onFinished;
            effect.Initialize();
        }

        public void CancelEffect()
        {
            EffectBase[] effects = new EffectBase[m_Effects.Count];
            m_Effects.Values.CopyTo(effects, 0);
            // The table is cleared before releasing, so any onFinished fired during Release finds
            // nothing to remove.
            m_Effects.Clear();
            for (int i = 0; i < effects.Length; i++)
                effects[i].Release();
        }

        void Update()
        {
            if (m_Effects.Count == 0)
                return;
            // Effects are copied out first because one may finish during its Update and remove
            // itself, which would break a live enumeration of the dictionary.
            EffectBase[] effects = new EffectBase[m_Effects.Count];
            m_Effects.Values.CopyTo(effects, 0);
            for (int i = 0; i < effects.Length; i++)
                effects[i].Update(Time.deltaTime);
        }

        private EffectBase Create(ENUM_FISH_EFFECT_TYPE type)
        {
            // The renderer is looked up here too, so ApplyEffect works even when Initialize was
            // not called first.
            if (m_SpriteRenderer == null)
                m_SpriteRenderer = GetComponent<SpriteRenderer>();
            switch (type)
            {
                case ENUM_FISH_EFFECT_TYPE.DEFAULT: return new HighLightEffect(m_SpriteRenderer);
                case ENUM_FISH_EFFECT_TYPE.FLASH: return new FishFlashEffect(m_SpriteRenderer);
                case ENUM_FISH_EFFECT_TYPE.ICED: return new FishIcedEffect(transform);
                case ENUM_FISH_EFFECT_TYPE.LIGHTING: return new FishLightingEffect(m_SpriteRenderer);
                case ENUM_FISH_EFFECT_TYPE.FIRE: return new FishFireEffect(transform, m_SpriteRenderer);
                case ENUM_FISH_EFFECT_TYPE.APPEARANCE: return new FishAppearanceEffect(m_SpriteRenderer);
            }
            // ApplyEffect ignores a null result, so an unknown type leaves any running effect of
            // that type untouched.
            return null;
        }
    }
}
