/*
 * Shows a fire effect on a dying fish: a pooled fire sprite follows the fish while the fish sprite
 * tints yellow, then fades back to white and reports completion. Initialize spawns the fire, sized
 * by the fish kind, and schedules _doFadeOut through iG_AfterCall with a 3f argument. Update keeps
 * the fire on the fish at a throttled rate. _doFadeOut stops the fire and tints the fish white
 * again, and when that tint finishes, _onFadeOutOK raises onFinished. Release may come at any
 * point; it sets m_bReleased so a pending _doFadeOut does nothing, kills the tints and despawns
 * the fire.
 */
using DG.Tweening;
using WelbeBex.Gun;
using PathologicalGames;
using System;
using UnityEngine;
using Utility;

namespace WelbeBex.Effect
{
    /// <summary>
    /// 製造火魚死亡的特效
    /// </summary>
    public class FishFireEffect : EffectBase
    {
        Transform _fish;
        SpriteRenderer m_SprieRenderer;
        WelbeBex_Pool _pool;
        FireEffect m_FireEffect;
        /// <summary>
        /// Seconds gathered since the fire was last moved onto the fish; Update compares it with
        /// 0.03.
        /// </summary>
        float m_fDeltaTime;
        /// <summary>
        /// Set by Release so that a fade-out call already handed to iG_AfterCall is ignored once it
        /// fires.
        /// </summary>
        bool m_bReleased;

        public FishFireEffect(Transform fishTransform, SpriteRenderer SprieRenderer)
        {
            _fish = fishTransform;
            m_SprieRenderer = SprieRenderer;
            _pool = new WelbeBex_Pool("Effect Pool");
        }

        public override void Initialize()
        {
            m_fDeltaTime = 0;
            m_bReleased = false;

            FishIdentifier fishID = _fish.GetComponent<FishIdentifier>();
            // The index goes to FireEffect.Play: 0 for small fish, 2 for the listed large kinds
            // and 1 for all others (see GetFireScaleIndex).
            int FireScaleIndex = GetFireScaleIndex(fishID.fishKind);
            m_FireEffect = _pool.Spawn<FireEffect>("fish_die_fire");
            m_FireEffect.transform.position = _fish.position;
            // A random Z rotation keeps repeated fires from looking the same.
            m_FireEffect.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
            m_FireEffect.Play(FireScaleIndex);

            iG_AfterCall.Instance.call(3f, _doFadeOut);
            // The 0.2 s yellow tint is later reversed by the 0.5 s white tint in _doFadeOut.
            m_SprieRenderer.DOColor(Color.yellow, 0.2f);
        }

        public override void Release()
        {
            base.Release();
            // Must be set so that the delayed _doFadeOut cannot touch the fire after it has gone
            // back to the pool.
            m_bReleased = true;

            // DOKill with complete false stops the tints where they are, so the OnComplete on the
            // white tint never runs and onFinished is not raised after a release.
            DG.Tweening.ShortcutExtensions.DOKill(m_SprieRenderer, false);
            _pool.Despawn(m_FireEffect.transform);
        }

        public override void Update(float deltaTime)
        {
            try
            {
                //約每 0.03秒更新一次 位置
                if (m_fDeltaTime > 0.03f && m_FireEffect.transform.position != _fish.position)
                {
                    m_FireEffect.transform.position = _fish.position;
                    m_fDeltaTime = 0;
                }
                else
                {
                    m_fDeltaTime += deltaTime;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 取得特效大小
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        int GetFireScaleIndex(FishBase.enumFishKind kind)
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
                    return 0;

                //大型轟炸的魚
                case FishBase.enumFishKind.FISH_KRAKEN_DRAGON:		//龍
                case FishBase.enumFishKind.FISH_KRAKEN_LOBSTERGENERAL:		//龍蝦
                case FishBase.enumFishKind.FISH_KRAKEN_TIGERSHARK:		//鯊魚
                case FishBase.enumFishKind.FISH_KRAKEN_LASERJELLYFISH:		//電母
                    return 2;

                //一般魚
                default:
                    return 1;
            }
        }

        void _doFadeOut(object obj)
        {
            // The scheduled call cannot be cancelled, so this flag is the only guard once Release
            // has run.
            if (m_bReleased) return;
            m_FireEffect.Stop();
            // onFinished is raised only after this 0.5 s tint back to white has completed.
            m_SprieRenderer.DOColor(Color.white, 0.5f).OnComplete(_onFadeOutOK);
        }

        void _onFadeOutOK()
        {
            if (onFinished != null) onFinished(this);
        }
    }
}
