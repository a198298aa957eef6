/*
 * Holds the per-fish visual effects that are derived from EffectBase: a short red flash, a
 * lighting material, a highlight material and an ice overlay. Each one is built around the fish's
 * SpriteRenderer or Transform, begins in Initialize and is torn down in Release. The two material
 * effects build a material from a shader found by name and destroy it themselves. The flash raises
 * onFinished when its tween ends. The ice effect spawns a pooled IcedEffect, which returns itself
 * to the pool.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace WelbeBex.Effect
{
    /// <summary>
    /// Fish flash
    /// </summary>
    public class FishFlashEffect : EffectBase
    {
        private const float EFFECT_DURATION = 0.15f;

        private SpriteRenderer m_SpriteRenderer;
        private Tween m_tween = null;

        /// <summary>
        /// The flash tints the sprite red, at about one third strength in green and blue.
        /// </summary>
        private readonly Color FLASH_COLOR = new Color(1.0f, 0.33333334f, 0.33333334f, 1f);

        public FishFlashEffect(SpriteRenderer sr)
        {
            m_SpriteRenderer = sr;
        }

        public override void Initialize()
        {
            // Yoyo with 2 loops goes to the flash colour and back, so the flash lasts 2 × 0.15 =
            // 0.3 s before finished runs. DOBlendableColor adds onto other colour tweens running
            // on the same renderer.
            m_tween = m_SpriteRenderer.DOBlendableColor(FLASH_COLOR, EFFECT_DURATION).SetLoops(2, LoopType.Yoyo).OnComplete(finished);
        }

        void finished()
        {
            base.Release();
            if (onFinished != null) onFinished(this);
        }

        public override void Release()
        {
            if (m_tween != null && m_tween.IsPlaying())
            {
                // Kill(false) does not complete the tween, so finished and onFinished are not
                // raised for a flash that is released early.
                m_tween.Kill(false);
            }
        }

        public override void Update(float deltaTime)
        {
        }
    }

    /// <summary>
    /// Fish lighting
    /// </summary>
    public class FishLightingEffect : EffectBase
    {
        private const string SHADER_FILE = "iGaming/WelbeBex/Fish/Lighting";
        private const float EFFECT_SPEED = 25.0f;
        private const float EFFECT_INTENSITY = 1.7f;

        private SpriteRenderer m_SprieRenderer;
        private Material m_material;

        private readonly Color EFFECT_COLOR = new Color(0.8627451f, 1f, 1, 1);

        public FishLightingEffect(SpriteRenderer sr)
        {
            m_SprieRenderer = sr;
        }

        Material createMaterial()
        {
            Material mate = new Material(Shader.Find(SHADER_FILE));
            // HideAndDontSave keeps the material out of the scene and out of automatic unloading,
            // so Release must destroy it explicitly.
            mate.hideFlags = HideFlags.HideAndDontSave;

            if (mate.shader == null)
            {
                Utility.Debug.Log("effect - not found the shader: " + SHADER_FILE, Utility.Debug.ENUM_LOG_MODE.ERROR);
            }

            // The speed, intensity and colour are written to the shader properties _Speed,
            // _Intensity and _LightingColor.
            mate.SetFloat("_Speed", EFFECT_SPEED);
            mate.SetFloat("_Intensity", EFFECT_INTENSITY);
            mate.SetColor("_LightingColor", EFFECT_COLOR);

            return mate;
        }
        public override void Initialize()
        {
            m_material = createMaterial();
            m_SprieRenderer.material = m_material;
        }

        public override void Release()
        {
            base.Release();
            if (m_material != null)
            {
                // DestroyImmediate frees the material at once, and setting the field to null keeps
                // a second Release from destroying it again.
                UnityEngine.Object.DestroyImmediate(m_material);
                m_material = null;
            }
        }

        public override void Update(float deltaTime)
        {
        }
    }

    /// <summary>
    /// Fish light
    /// </summary>
    public class HighLightEffect : EffectBase
    {
        private const string SHADER_FILE = "iGaming/WelbeBex/Fish/HighLight";

        private SpriteRenderer m_SprieRenderer;
        private Material m_material;

        public HighLightEffect(SpriteRenderer sr)
        {
            m_SprieRenderer = sr;
        }

        Material createMaterial()
        {
            // Same build as FishLightingEffect, but with no properties set, so the shader's
            // defaults apply.
            Material mate = new Material(Shader.Find(SHADER_FILE));
            mate.hideFlags = HideFlags.HideAndDontSave;

            if (mate.shader == null)
            {
                Utility.Debug.Log("effect - not found the shader: " + SHADER_FILE, Utility.Debug.ENUM_LOG_MODE.ERROR);
            }

            return mate;
        }

        public override void Initialize()
        {
            m_material = createMaterial();
            m_SprieRenderer.material = m_material;
        }

        public override void Release()
        {
            base.Release();
            if (m_material != null)
            {
                UnityEngine.Object.DestroyImmediate(m_material);
                m_material = null;
            }
        }

        public override void Update(float deltaTime)
        {
        }
    }

    /// <summary>
    /// Fish ice 
    /// </summary>
    public class FishIcedEffect : EffectBase
    {
        Transform _fish;
        WelbeBex_Pool _pool;

        public FishIcedEffect(Transform fishTransform)
        {
            _fish = fishTransform;
            // Uses the same spawn pool name as FishFireEffect.
            _pool = new WelbeBex_Pool("Effect Pool");
        }

        public override void Initialize()
        {
            FishIdentifier fishID = _fish.GetComponent<FishIdentifier>();
            float IcedScale = GetIcedScale(fishID.fishKind);
            IcedEffect icedEffect = _pool.Spawn<IcedEffect>("iced");
            icedEffect.transform.position = _fish.transform.position;
            // Z is kept at 1 so only the sprite's width and height are scaled.
            icedEffect.transform.localScale = new Vector3(IcedScale, IcedScale, 1);
            icedEffect.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
            icedEffect.Play();
        }

        /// <summary>
        /// Nothing is despawned here; the spawned IcedEffect goes back to the pool by itself when
        /// its break animation finishes.
        /// </summary>
        public override void Release()
        {
            base.Release();
        }

        public override void Update(float deltaTime)
        {
        }

        /// <summary>
        /// 取得冰凍特效大小
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        float GetIcedScale(FishBase.enumFishKind kind)
        {
            switch (kind)
            {
                //再小的魚
                case FishBase.enumFishKind.FISH_NORNAL_MIN:
                case FishBase.enumFishKind.FISH_NEMO:		//小丑魚
                case FishBase.enumFishKind.FISH_PUFFERFISH:	//河豚
                case FishBase.enumFishKind.FISH_SEASNAIL:
                case FishBase.enumFishKind.FISH_FLATFISH:
                case FishBase.enumFishKind.FISH_LOBSTER:    //龍蝦
                case FishBase.enumFishKind.FISH_ANGLEFISH:	//神仙魚
                case FishBase.enumFishKind.FISH_FROZEN_OCTOPUS: //凍章魚
                    // Small fish get an ice overlay 1.25 times larger; all other kinds use 1.
                    return 1.25f;

                //一般魚
                default:
                    return 1;
            }
        }
    }
}
