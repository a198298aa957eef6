/*
 * Holds the frozen-state visuals. The fog and snow overlays keep themselves one sorting order
 * below their parent sprite. IcedEffect fades in an ice sprite, holds it, then plays a breaking
 * animation and returns itself to the pool. LightInFog pulses a fog shader's light radius.
 */
using UnityEngine;
using DG.Tweening;
using Utility;

namespace WelbeBex.Effect
{
    public class FrozenFogEffect : MonoBehaviour
    {
        SpriteRenderer _spriteRenderer;
        SpriteRenderer _refSpriteRenderer;

        void Start()
        {
            // The parent must have a SpriteRenderer; the overlay copies that renderer's sorting
            // order.
            _refSpriteRenderer = transform.parent.GetComponent<SpriteRenderer>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void OnDestroy()
        {
            _spriteRenderer = null;
            _refSpriteRenderer = null;
        }

        void Update()
        {
            // Whenever the order differs, the overlay is set to one less than the parent's, so it
            // draws behind the parent sprite; for example, a parent at 10 puts the fog at 9.
            if (_spriteRenderer.sortingOrder != _refSpriteRenderer.sortingOrder)
            {
                _spriteRenderer.sortingOrder = _refSpriteRenderer.sortingOrder - 1;
            }
        }
    }

    public class FrozenSnowEffect : MonoBehaviour
    {
        SpriteRenderer _spriteRenderer;
        SpriteRenderer _refSpriteRenderer;

        void Start()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _refSpriteRenderer = transform.parent.GetComponent<SpriteRenderer>();
        }

        public void OnDestroy()
        {
            _spriteRenderer = null;
            _refSpriteRenderer = null;
        }

        void Update()
        {
            if (_refSpriteRenderer.sortingOrder != _spriteRenderer.sortingOrder)
            {
                // Same rule as FrozenFogEffect: the snow keeps to one sorting order below its
                // parent.
                _spriteRenderer.sortingOrder = _refSpriteRenderer.sortingOrder - 1;
            }
        }
    }

    public class IcedEffect : MonoBehaviour
    {
        /// <summary>
        /// ICED is a one-frame request that Update handles, NONE is idle, and BROKEN is set while
        /// the break animation plays.
        /// </summary>
        enum ENUM_STATUS
        {
            NONE = 0,
            ICED = 1,
            BROKEN = 2
        }

        const string POOL_NAME = "Effect Pool";
        PathologicalGames.SpawnPool _pool;
        WelbeBex_SpriteAnimation _spriteAnim;
        SpriteRenderer _spriteRenderer;
        WelbeBex_StateMachine<ENUM_STATUS> _status;
        readonly Color TransparentColor = new Color(1, 1, 1, 0);

        public float icedTime = 3.0f;
        public float fadeInTime = 0.5f;

        void Start()
        {
            _pool = PathologicalGames.PoolManager.Pools[POOL_NAME];
            _spriteAnim = GetComponent<WelbeBex_SpriteAnimation>();
            // When the break animation finishes it calls Recycle, which is how the ice returns to
            // the pool; it stays disabled until Broken.
            _spriteAnim.onFinished = Recycle;
            _spriteAnim.enabled = false;
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void OnDestroy()
        {
            Recycle();
            _pool = null;
            _spriteAnim = null;
            _spriteRenderer = null;
        }

        void Update()
        {
            // Iced switches the state to NONE at once, so the setup below runs on one frame per
            // Play.
            if (_status.Current == ENUM_STATUS.ICED)
            {
                Iced();
            }
        }

        public void Play()
        {
            _status.Transition(ENUM_STATUS.ICED);
        }

        void Iced()
        {
            _spriteAnim.enabled = false;
            _spriteRenderer.color = TransparentColor;
            // The ice shows the first animation frame as a still image until it breaks.
            _spriteRenderer.sprite = _spriteAnim.m_SpriteArray[0];

            Sequence seq = DOTween.Sequence();
            seq.Append(_spriteRenderer.DOFade(1, fadeInTime));
            seq.AppendInterval(icedTime);
            // With the defaults, Broken runs 0.5 + 3.0 = 3.5 s after Iced.
            seq.OnComplete(Broken);

            _status.Transition(ENUM_STATUS.NONE);
        }

        void Broken()
        {
            _spriteAnim.enabled = true;
            _status.Transition(ENUM_STATUS.BROKEN);
        }

        public void Recycle()
        {
            // The state is reset so a pooled instance does not carry BROKEN into its next Play.
            _status.Transition(ENUM_STATUS.NONE);
            if (_pool != null)
            {
                _pool.Despawn(transform);
            }
        }
    }

    [RequireComponent(typeof(SpriteRenderer))]
    public class LightInFog : MonoBehaviour
    {
        Material _material;
        float _curLightRadius;

        public Vector2 lightRadiusRange;
        public float speed = 1.0f;

        void Start()
        {
            _material = GetComponent<SpriteRenderer>().material;
            _curLightRadius = lightRadiusRange.x;
        }

        public void OnDestroy()
        {
            _material = null;
        }

        void Update()
        {
            // realtimeSinceStartup ignores Time.timeScale. Mapping the sine with (v + 1) / 2 puts
            // it in 0 to 1 when speed is 1, so the radius goes from x to y. For example, range (1,
            // 3) with a sine of 0 gives 0.5 and a radius of 2. Because speed scales the sine
            // before the mapping, a speed above 1 pushes the radius past the range.
            float value = Mathf.Sin(Time.realtimeSinceStartup) * speed;
            value = (value + 1) * 0.5f;
            _curLightRadius = lightRadiusRange.x + value * (lightRadiusRange.y - lightRadiusRange.x);
            _material.SetFloat("_LightRadius", _curLightRadius);
        }

        void LightAnimation()
        {
            if (_material)
            {
                _curLightRadius = lightRadiusRange.x;
                DOTween.To(() => _curLightRadius, x => _curLightRadius = x, lightRadiusRange.y, 4).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).OnUpdate(() => _material.SetFloat("_LightRadius", _curLightRadius));
            }
        }
    }
}
