/*
 * Runs a boss jellyfish that pulses a light mask while it swims and shows a boss bonus after it
 * dies. UpdateMoving advances the path and drives the FishPos0 mask from a child transform on a
 * 3-second brightness cycle. It also plays a movement sound every 8 seconds. On capture the sprite
 * is raised and frozen and the shake start is recorded. On death a catch sound plays, a bonus
 * notice follows a second later unless flame made the kill, and the fade-out's completion marks
 * the fish dead.
 */
using DG.Tweening;
using WelbeBex.Effect;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    public class JellyfishKing : BossBase
    {
        private WelbeBex_AnimationController m_AnimCtrl;
        private WelbeBex_FishSpriteAnimation m_FishSpriteCtrl;

        /// <summary>
        /// Static, so every JellyfishKing shares one movement-sound timer.
        /// </summary>
        private static float _moveAudioTimer;

        private Transform m_lightTf;
        private float m_shineTick;
        public JellyfishKing(FishBase.sFishInfo info, float startTime, PathScript.PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem)
        {
        }

        protected override void ToDying()
        {
            base.ToDying();

            // The second argument is 0 for the local shooter and -0.25 for other players.
            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_ELE_JELLY_CATCH, m_BlastData.IsLocal ? 0f : -0.25f);

            if (m_BlastData.BulletType != ENUM_BULLET_TYPE.BULLET_FLAME)
            {
                Utility.DoTweenExtension.DelayCall(1, () => { ShowBossBonus(BonusNotification.ENUM_NOTIFICATION.KING_JELLYFISH); }, true);
            }

            FadeOut(1.5f);
        }

        protected override void ToGetting()
        {
            base.ToGetting();

            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_DRAGON_CATCH, m_BlastData.IsLocal ? 0f : -0.25f);

            m_FishSpriteCtrl.SetOrder(8000);
            m_Colliders.gameObject.SetActive(false);
            m_AnimCtrl.Pause();

            // Stores the real-time start and the current position in the shared shake fields.
            _shakingTime = Time.realtimeSinceStartup;
            _originPosition = transform.position;
        }

        protected override void ToDelayGetting()
        {
            base.ToDelayGetting();

            m_Colliders.gameObject.SetActive(false);
        }

        protected override void UpdateMoving(float gameTime)
        {
            if (m_PathBehav != null && m_PathBehav.CanMove(gameTime))
            {
                // Brightness cycle: it rises from 1 to 2.4 over 1.4 s, falls back over the next
                // 1.4 s, then the clamp holds it at 1 until the reset at 3 s. For example, tick
                // 0.7 gives 1.7, tick 2.0 gives 2.4 - 0.6 = 1.8, and tick 2.9 gives 0.9, clamped
                // to 1.
                m_shineTick += Time.deltaTime;
                float alpha = 1;
                if (m_shineTick < 1.4f)
                {
                    alpha = 1 + m_shineTick;
                }
                else
                {
                    alpha = Mathf.Clamp(2.4f - (m_shineTick - 1.4f), 1, 2.4f);
                }
                if (m_shineTick >= 3f)
                {
                    m_shineTick = 0;
                }

                Utility.SingletonMono<WelbeBex_EffectManager>.Instance.SetLightMask("FishPos0", m_lightTf.position, alpha);

                _moveAudioTimer += _deltaTime;
                if (_moveAudioTimer >= 8f)
                {
                    _moveAudioTimer = 0f;
                    Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.JELLY_KING_MOVE, 0f);
                }
                m_PathBehav.DoUpdate(gameTime);
            }
            else
            {
                m_State.Transition(enumFishState.IDLE);
            }
        }

        protected override void OnSpawned()
        {
            base.OnSpawned();

            m_FishSpriteCtrl = m_Transform.GetComponent<WelbeBex_FishSpriteAnimation>();
            m_FishSpriteCtrl.SetOrder(m_layerOrder);

            m_AnimCtrl = new WelbeBex_AnimationController(m_FishSpriteCtrl);
            m_AnimCtrl.Play(FishTag(Info.Kind), "swim");

            // The light mask follows the first child of the collider object, not the fish root.
            m_lightTf = m_Colliders.transform.GetChild(0);
            FadeIn(1.0f);
        }

        protected override void OnDespawned()
        {
            base.OnDespawned();
            Utility.SingletonMono<WelbeBex_EffectManager>.Instance.ResetLightMask();
        }

        public override void FadeIn(float duration = 1.0f)
        {
            if (m_AnimCtrl != null)
            {
                m_AnimCtrl.ResetAlpha(0);
                m_AnimCtrl.FadeIn(duration, null);
            }
        }

        public override void FadeOut(float duration = 1.0f)
        {
            if (m_AnimCtrl != null)
            {
                // DEAD is reached only when this fade completes, so ToDying's 1.5 s fade sets the
                // time of death.
                m_AnimCtrl.FadeOut(duration, () => { m_State.Transition(enumFishState.DEAD); });
            }
        }

        public override void Release()
        {
            base.Release();

            m_FishSpriteCtrl = null;
            m_AnimCtrl = null;
        }

        public override void ToggleAnimation(bool isOn)
        {
            base.ToggleAnimation(isOn);

            if (isOn)
                m_AnimCtrl.Resume();
            else
                m_AnimCtrl.Pause();
        }
    }
}
