/*
 * Runs a boss lobster from spawn to death. On capture it plays a catch sound, moves its sprite to
 * the front, turns off hits, pauses its animation and records the shake start. On death another
 * sound plays and a boss bonus notice follows after one second, unless a flame bullet made the
 * kill. A 1.5 s fade-out then ends in the DEAD state.
 */
using DG.Tweening;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    public class LobsterKing : BossBase
    {
        private WelbeBex_AnimationController m_AnimCtrl;
        private WelbeBex_FishSpriteAnimation m_FishSpriteCtrl;
        public LobsterKing(FishBase.sFishInfo info, float startTime, PathScript.PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem)
        {
        }

        protected override void ToDying()
        {
            base.ToDying();

            // The second argument is 0 for the local shooter and -0.25 for other players, as in
            // the jellyfish boss.
            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BOSS_CATCH, m_BlastData.IsLocal ? 0f : -0.25f);

            // Flame kills skip the bonus notice; otherwise it is scheduled for 1 s later.
            if (m_BlastData.BulletType != ENUM_BULLET_TYPE.BULLET_FLAME)
            {
                Utility.DoTweenExtension.DelayCall(1, () => { ShowBossBonus(BonusNotification.ENUM_NOTIFICATION.KING_LOBSTER); }, true);
            }

            FadeOut(1.5f);
        }

        protected override void ToGetting()
        {
            base.ToGetting();

            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_LOBSTER_KING_CATCH, m_BlastData.IsLocal ? 0f : -0.25f);
            m_FishSpriteCtrl.SetOrder(8000);
            m_Colliders.gameObject.SetActive(false);
            m_AnimCtrl.Pause();

            // Real-time start and current position stored in the shared shake fields.
            _shakingTime = Time.realtimeSinceStartup;
            _originPosition = transform.position;
        }

        protected override void ToDelayGetting()
        {
            base.ToDelayGetting();

            // While capture is delayed, only hits are turned off; the animation keeps running.
            m_Colliders.gameObject.SetActive(false);
        }

        protected override void UpdateMoving(float gameTime)
        {
            if (m_PathBehav != null && m_PathBehav.CanMove(gameTime))
            {
                m_PathBehav.DoUpdate(gameTime);
            }
            else
            {
                // When the path is finished or cannot move yet, the lobster waits in IDLE.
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

            FadeIn(1.0f);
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
                // Completing this fade is what sends the lobster to DEAD.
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
