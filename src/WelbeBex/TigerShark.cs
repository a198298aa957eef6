/*
 * Tiger shark boss whose appearance is played by a sprite animation timed against swirl effects.
 * Spawning resets the collider and swirl flags and fades the sprite in. It also schedules
 * _onFadeIn 0.1 seconds later, which creates the appear swirl and starts the swim animation. While
 * moving, frame numbers gate the hit colliders: on at frame 10, a disappear swirl 2 × m_FPS frames
 * before the end, and colliders off m_FPS frames before the end. Catching lifts the sprite to the
 * top order and pauses it, and dying fades the swirl, maybe shows the bonus, then fades out into
 * DEAD.
 */
using System.Collections;
using DG.Tweening;
using WelbeBex.Effect;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    /// <summary>
    /// Boss 虎鯊
    /// </summary>
    public class TigerShark : BossBase
    {
        public TigerShark(FishBase.sFishInfo info, float startTime, WelbeBex.PathScript.PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem)
        {
        }

        protected override void ToDying()
        {
            base.ToDying();
            // Other players' catches pass -0.25 instead of 0 as the second argument.
            SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BOSS_CATCH, m_BlastData.IsLocal ? 0f : -0.25f);
            SingletonMono<WelbeBex_EffectManager>.Instance.TigerSwirlFadeOut(m_aniEfft.transform, m_aniEfft, 0f, 0.5f);
            // Clearing the field after passing the swirl to TigerSwirlFadeOut keeps
            // ToggleAnimation from enabling or disabling it afterwards.
            m_aniEfft = null;
            // Flame-bullet kills skip the bonus notification; otherwise it appears one second into
            // the 1.5-second fade.
            if(m_BlastData.BulletType != ENUM_BULLET_TYPE.BULLET_FLAME)
            {
                DoTweenExtension.DelayCall(1f, () =>
                {
                   ShowBossBonus(BonusNotification.ENUM_NOTIFICATION.KING_TIGERSHARK);
                }, true);
            }
            // The move to DEAD happens in FadeOut's completion callback.
            FadeOut(1.5f);
        }

        protected override void ToGetting()
        {
            base.ToGetting();

            SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_TIGER_SHARK_CATCH, m_BlastData.IsLocal ? 0f : -0.25f);
            
            // TOP_LAYER_ORDER is higher than any order FishLayerManager hands out to a fish kind.
            m_FishSpriteCtrl.SetOrder(FishLayerManager.TOP_LAYER_ORDER);
            m_Colliders.gameObject.SetActive(false);
            m_AnimCtrl.Pause();
            // Stores the catch start in real time, which is unaffected by time scale, together
            // with the start position.
            _shakingTime = Time.realtimeSinceStartup;
            _originPosition = this.transform.position;
        }

        protected override void ToDelayGetting()
        {
            base.ToDelayGetting();
            // Turns off the hit colliders, as ToGetting also does.
            m_Colliders.gameObject.SetActive(false);
        }

        /// <summary>
        /// Leaves for IDLE as soon as the path behaviour is missing or outside its time window.
        /// </summary>
        protected override void UpdateMoving(float gameTime)
        {
            if (m_PathBehav != null && m_PathBehav.CanMove(gameTime))
            {
                m_PathBehav.DoUpdate(gameTime);

                //碰撞體設定
                int trueColliderId = 10;
                // m_bSetCollider latches, so colliders are switched on once per spawn rather than
                // every frame.
                if (!m_bSetCollider && m_FishSpriteCtrl.currentFrame >= trueColliderId)
                {
                    m_bSetCollider = true;
                    m_Colliders.gameObject.SetActive(true);
                }
                //消失特效
                int spriteLength = m_FishSpriteCtrl.m_SpriteArray.Length;
                if (spriteLength > 0 && m_bSetCollider)
                {
                    // E.g. 120 sprites at m_FPS 30: the swirl starts at frame 60 and the colliders
                    // go off at frame 90. If the array has no more than 2 × m_FPS sprites,
                    // createEfftId is not positive, no disappear swirl is made and the switch-off
                    // below never runs.
                    int createEfftId = spriteLength - (m_FishSpriteCtrl.m_FPS * 2);
                    if (!m_bShowDisappearEfft && createEfftId > 0 && m_FishSpriteCtrl.currentFrame >= createEfftId)
                    {
                        m_bShowDisappearEfft = true;
                        Transform tfSwirlPos = m_Transform.FindChild("swirlPosition").FindChild("disappear");
                        if (tfSwirlPos != null)
                        {
                            m_aniEfft = SingletonMono<WelbeBex_EffectManager>.Instance.CreateTigerSwirl(tfSwirlPos.position);
                        }
                    }

                    // Requires the disappear swirl to have started, so the colliders go off only
                    // after it.
                    int endColliderId = spriteLength - m_FishSpriteCtrl.m_FPS;
                    if (m_bShowDisappearEfft && m_Colliders.gameObject.activeSelf &&  m_FishSpriteCtrl.currentFrame >= endColliderId)
                    {
                        m_Colliders.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                m_State.Transition(enumFishState.IDLE);
            }
        }

        /// <summary>
        /// Replaces the base spawn setup. The flags are reset on each spawn so the frame gates in
        /// UpdateMoving fire again.
        /// </summary>
        protected override void OnSpawned()
        {
            m_Colliders = m_Transform.FindChild("colliders");
            m_EffectCtrl = m_Transform.GetComponent<FishEffectController>();
            m_OriginScale = m_Transform.localScale;
            m_isAlive = true;

            if (onSpawnAction != null)
                onSpawnAction(this);

            //數值參數
            m_bSetCollider = false;
            m_bShowDisappearEfft = false;
            m_FishSpriteCtrl = m_Transform.GetComponent<WelbeBex_FishSpriteAnimation>();
            m_FishSpriteCtrl.SetOrder(m_layerOrder);
            // Starting from the first frame keeps the frame thresholds in UpdateMoving relative to
            // this spawn.
            m_FishSpriteCtrl.ResetToBeginning();
            m_AnimCtrl = new WelbeBex_AnimationController(m_FishSpriteCtrl);
            
            FadeIn();

            // Keeps the handle so Release can stop the delayed call.
            m_ieEfft = iG_AfterCall.Instance.call(0.1f, _onFadeIn);
        }

        /// <summary>
        /// A missing transform or swirlPosition child logs an error and skips the swirl, but the
        /// swim animation still starts.
        /// </summary>
        private void _onFadeIn(object obj)
        {
            Transform tfSwirlPos = null;
            if (m_Transform != null)
            {
                Transform transform = m_Transform.FindChild("swirlPosition");
                if (transform != null)
                {
                    tfSwirlPos = transform.FindChild("appear");
                    SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.TIGER_SHARK_OUT);
                }
                else
                {
                    UnityEngine.Debug.LogError("TigerShark::_onFadeIn tfSwirlPosition is null~~~~~~~");
                }
            }
            else
            {
                UnityEngine.Debug.LogError("TigerShark::_onFadeIn m_Transform is null.......");
            }

            if (tfSwirlPos != null)
            {          
                m_aniEfft = SingletonMono<WelbeBex_EffectManager>.Instance.CreateTigerSwirl(tfSwirlPos.position);                
            }            
            m_AnimCtrl.Play(FishTag(Info.Kind), "swim");
        }

        public override void FadeIn(float duration = 1)
        {
            if (m_AnimCtrl != null)
            {
                m_AnimCtrl.ResetAlpha(0f);
                // Alpha is set to 0 first so the fade always starts from invisible.
                m_AnimCtrl.FadeIn(duration, null);
            }
        }

        public override void FadeOut(float duration = 1)
        {
            if (m_AnimCtrl != null)
            {
                m_AnimCtrl.FadeOut(duration, () =>
                {
                    m_State.Transition(enumFishState.DEAD);
                });
            }
        }

        public override void Release()
        {
            base.Release();
            m_FishSpriteCtrl = null;
            m_AnimCtrl = null;
            m_aniEfft = null;
            // Stops the pending _onFadeIn if the shark is released within the 0.1-second delay.
            if (m_ieEfft != null)
            {
                iG_AfterCall.Instance.StopCoroutine(m_ieEfft);
                m_ieEfft = null;
            }
        }

        /// <summary>
        /// Pausing also disables the current swirl's component, so the effect and the body freeze
        /// together.
        /// </summary>
        public override void ToggleAnimation(bool isOn)
        {
            base.ToggleAnimation(isOn);

            if (isOn)
            {
                m_AnimCtrl.Resume();
                if (m_aniEfft != null)
                    m_aniEfft.enabled = true;
            }
            else
            {
                m_AnimCtrl.Pause();
                if (m_aniEfft != null)
                    m_aniEfft.enabled = false;
            }
        }

        #region Member
        private WelbeBex_AnimationController m_AnimCtrl;
        private WelbeBex_FishSpriteAnimation m_FishSpriteCtrl;
        private WelbeBex_SpriteAnimation m_aniEfft;
        private bool m_bSetCollider;
        private bool m_bShowDisappearEfft;
        private IEnumerator m_ieEfft;
        #endregion
    }
}
