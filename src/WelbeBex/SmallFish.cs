/*
 * Runs an ordinary fish through idle, moving, capture and dying states. Once caught, ToGetting
 * plays a voice line, switches to the get clip and shows coins and award text. It may also push
 * the fish along the bullet's direction. UpdateGetting moves to DYING after 1.5 s, where the fish
 * shrinks and fades for 0.75 s before being marked dead. Text colour and voice depend on whether
 * the shot was local and on the bullet type's place in its enum order.
 */
using DG.Tweening;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    public class SmallFish : FishBase
    {
        /// <summary>
        /// World-unit distance that a fast bullet pushes the caught fish.
        /// </summary>
        private const float FORCE_POWER = 80;
        /// <summary>
        /// Duration in seconds of that push.
        /// </summary>
        private const float FORCE_SPEED = 0.5f;
        private const float GET_TIME = 1.5f;

        private WelbeBex_AnimationController m_AnimCtrl;
        private WelbeBex_FishSpriteAnimation m_FishSpriteCtrl;
        private float m_GetTimer;

        public SmallFish(FishBase.sFishInfo info, float startTime, PathScript.PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem)
        {
        }

        protected override void ToDying()
        {
            // The scale tween's completion is the only way out of DYING; the fade runs alongside
            // it.
            m_Transform.DOScale(0, 0.75f).SetLoops(1, LoopType.Incremental).SetEase(Ease.OutCirc).OnComplete(() => { m_State.Transition(enumFishState.DEAD); });
            FadeOut(0.75f);
        }

        protected override void ToGetting()
        {
            base.ToGetting();
            PlayFishVoice();
            m_FishSpriteCtrl.SetOrder(8000);
            m_Colliders.gameObject.SetActive(false);
            // Resume comes first because a frozen shot may have paused the animation during
            // delayed capture.
            m_AnimCtrl.Resume();
            m_AnimCtrl.Play(FishTag(Info.Kind), "get");
            ShowAward();
            m_GetTimer = 0;

            // Only fast bullets knock the fish back along their normalized direction.
            if (m_BlastData.BulletType == ENUM_BULLET_TYPE.BULLET_FAST)
            {
                Force(m_BlastData.BulletDirection.normalized);
            }
        }
        private void Force(Vector2 direction)
        {
            Vector3 dir = direction;
            // For example, direction (0.6, 0.8) moves the fish by (48, 64) over 0.5 s, and OutBack
            // overshoots slightly before settling.
            m_Transform.DOMove(m_Transform.position + dir * FORCE_POWER, FORCE_SPEED).SetEase(Ease.OutBack);
        }
        protected override void ToDelayGetting()
        {
            base.ToDelayGetting();

            m_FishSpriteCtrl.SetOrder(8000);
            m_Colliders.gameObject.SetActive(false);
            // During delayed capture, frozen shots hold the current frame and bomb and torpedo
            // shots start the get clip at once. Other bullets leave the swim clip running.
            if (m_BlastData.BulletType == ENUM_BULLET_TYPE.BULLET_FROZEN)
            {
                m_AnimCtrl.Pause();
            }
            else if (m_BlastData.BulletType == ENUM_BULLET_TYPE.BULLET_BOMB ||
                     m_BlastData.BulletType == ENUM_BULLET_TYPE.BULLET_TORPEDO)
            {
                m_AnimCtrl.Resume();
                m_AnimCtrl.Play(FishTag(Info.Kind), "get");
            }
        }
        private void ShowAward()
        {
            // A missing transform or missing blast data logs a warning and skips the award
            // entirely.
            if (m_Transform == null)
            {
                Utility.Debug.Log("SmallFish " + Info.SID + " - transform is null", Utility.Debug.ENUM_LOG_MODE.WARNING);
                return;
            }
            if (m_BlastData == null)
            {
                Utility.Debug.Log("SmallFish " + Info.SID + " - blast data is null", Utility.Debug.ENUM_LOG_MODE.WARNING);
                return;
            }
            var player = WelbeBex.UI.WelbeBex_UISystem.Instance.GetUIPlayer(m_BlastData.Player);
            Utility.SingletonMono<Award.WelbeBex_AwardManager>.Instance.SpawnCoins(WelbeBex_Coordinates.WorldToCanvas(m_Transform.position), player.coinRecyclePos, Info.Kind, m_BlastData);
            // Local shots from a bullet type ordered at or below BULLET_TWO_BULLETS get WHITE
            // text. Stronger local bullets get POWERFUL and other players RED.
            Award.ENUM_AWARD_TEXT_TYPE awardTextType = m_BlastData.IsLocal ? (m_BlastData.BulletType <= ENUM_BULLET_TYPE.BULLET_TWO_BULLETS ? Award.ENUM_AWARD_TEXT_TYPE.WHITE : Award.ENUM_AWARD_TEXT_TYPE.POWERFUL) : Award.ENUM_AWARD_TEXT_TYPE.RED;
            Utility.SingletonMono<Award.WelbeBex_AwardManager>.Instance.SpawnTextAward(m_BlastData.Player, m_BlastData.Odds, m_BlastData.Bet, m_Transform.position, awardTextType);
        }

        protected override void UpdateDying(float gameTime)
        {
        }

        protected override void UpdateGetting(float gameTime)
        {
            m_GetTimer += _deltaTime;

            // With GET_TIME at 1.5, the getting state lasts about 1.5 s of _deltaTime before the
            // dying shrink begins.
            if (m_GetTimer >= GET_TIME)
            {
                m_State.Transition(enumFishState.DYING);
            }
        }

        protected override void UpdateIdle(float gameTime)
        {
            // A killed fish leaves IDLE straight for DEAD without moving again.
            if (isKilled)
            {
                m_State.Transition(enumFishState.DEAD);
                return;
            }

            // Otherwise it resumes moving as soon as the path reports that it can move.
            if (m_PathBehav != null && m_PathBehav.CanMove(gameTime))
            {
                m_State.Transition(enumFishState.MOVING);
            }
        }

        protected override void UpdateMoving(float gameTime)
        {
            if (m_PathBehav != null && m_PathBehav.CanMove(gameTime))
            {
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



            // Every spawn starts transparent and fades in over 1 s.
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
                m_AnimCtrl.FadeOut(duration);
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

        private void PlayFishVoice()
        {
            // Without blast data no voice is chosen and a warning is logged.
            if (m_BlastData == null)
            {
                Utility.Debug.Log("SmallFish " + Info.SID + " - blast data is null", Utility.Debug.ENUM_LOG_MODE.WARNING);
                return;
            }

            // Voices play only for local shots of bullet types ordered at or below
            // BULLET_TWO_BULLETS; fish kinds not listed stay silent.
            if (m_BlastData.IsLocal && m_BlastData.BulletType <= ENUM_BULLET_TYPE.BULLET_TWO_BULLETS)
            {
                switch (m_FishInfo.Kind)
                {
                    case enumFishKind.FISH_OCTOPUS:
                        // Picks a voice id at random between the two enum bounds, so those voice
                        // ids must stay consecutive in the enum.
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(
                            (ENUM_SFX_ID) Random.Range((int) ENUM_SFX_ID.OCTOPUS_VOICE_1,
                                (int) ENUM_SFX_ID.OCTOPUS_VOICE_4),0f);
                        break;
                    case enumFishKind.FISH_ANGLEFISH:
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(
                            (ENUM_SFX_ID)Random.Range((int)ENUM_SFX_ID.ANGLEFISH_VOICE_1,
                                (int)ENUM_SFX_ID.ANGLEFISH_VOICE_5), 0f);
                        break;
                    case enumFishKind.FISH_SEATURTLE:
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(
                            (ENUM_SFX_ID)Random.Range((int)ENUM_SFX_ID.SEATURTLE_VOICE_1,
                                (int)ENUM_SFX_ID.SEATURTLE_VOICE_4), 0f);
                        break;
                    // This kind has a single voice line.
                    case enumFishKind.FISH_SAWTOOTHSHARK:
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(
                            ENUM_SFX_ID.SAWTOOTHSHARK_VOICE_1, 0f);
                        break;
                    case enumFishKind.FISH_MANTARAY:
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(
                            (ENUM_SFX_ID)Random.Range((int)ENUM_SFX_ID.MANTARAY_VOICE_1,
                                (int)ENUM_SFX_ID.MANTARAY_VOICE_3), 0f);
                        break;
                }
            }
        }
    }
}
