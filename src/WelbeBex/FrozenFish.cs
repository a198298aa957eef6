/*
 * Runs a bonus fish that, once caught, plays a capture clip, shows its award and then shrinks
 * away. ToGetting switches to the get clip and starts a timer. UpdateGetting moves to DYING after
 * 1.5 s, and ToDying scales and fades the fish out over 0.75 s before the DEAD transition. A
 * frozen bullet pauses the animation while capture is delayed.
 */
using DG.Tweening;
using WelbeBex.Award;
using WelbeBex.UI;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    public class FrozenFish : BonusFishBase
    {
        /// <summary>
        /// Seconds the get clip plays before DYING, counted with _deltaTime in UpdateGetting.
        /// </summary>
        private const float GET_TIME = 1.5f;
        private WelbeBex_AnimationController m_AnimCtrl;
        private WelbeBex_FishSpriteAnimation m_FishSpriteCtrl;
        private float m_GetTimer;
        public FrozenFish(FishBase.sFishInfo info, float startTime,
                                PathScript.PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem)
        {
        }

        

        protected override void ToDying()
        {
            // The scale-to-zero tween owns the DEAD transition; the fade runs alongside it over
            // the same 0.75 s.
            m_Transform.DOScale(0, 0.75f).SetLoops(1, LoopType.Incremental).SetEase(Ease.OutCirc).OnComplete(() => { m_State.Transition(enumFishState.DEAD); });
            FadeOut(0.75f);
        }

        protected override void ToGetting()
        {
            base.ToGetting();
            m_FishSpriteCtrl.SetOrder(8000);
            m_AnimCtrl.Resume();
            // Resume comes before Play because a frozen shot may have paused the animation in
            // ToDelayGetting.
            m_AnimCtrl.Play(FishTag(Info.Kind), "get");
            m_Colliders.gameObject.SetActive(false);
            ShowAward();
            // The timer restarts here, so each capture lasts GET_TIME from this moment.
            m_GetTimer = 0f;
        }

        protected override void ToDelayGetting()
        {
            base.ToDelayGetting();

            m_FishSpriteCtrl.SetOrder(8000);
            m_Colliders.gameObject.SetActive(false);
            // A frozen shot holds the current frame until capture proceeds; other bullet types
            // keep the current clip playing.
            if (m_BlastData.BulletType == ENUM_BULLET_TYPE.BULLET_FROZEN)
            {
                m_AnimCtrl.Pause();
            }
        }

        protected override void UpdateDying(float gameTime)
        {
        }

        protected override void UpdateGetting(float gameTime)
        {
            m_GetTimer += _deltaTime;

            // For example, at 60 updates of about 0.0167 s, the threshold is crossed on roughly
            // the 90th update.
            if (m_GetTimer >= GET_TIME)
            {
                m_State.Transition(enumFishState.DYING);
            }
        }
        private void ShowAward()
        {
            // No award is shown without a transform. Local shots get POWERFUL text and other
            // players RED.
            if (m_Transform != null)
            {
                var player = WelbeBex_UISystem.Instance.GetUIPlayer(m_BlastData.Player);
                Utility.SingletonMono<WelbeBex_AwardManager>.Instance.SpawnCoins(WelbeBex_Coordinates.WorldToCanvas(m_Transform.position), player.coinRecyclePos, Info.Kind, m_BlastData);
                ENUM_AWARD_TEXT_TYPE awardTextType = m_BlastData.IsLocal ? ENUM_AWARD_TEXT_TYPE.POWERFUL : ENUM_AWARD_TEXT_TYPE.RED;
                Utility.SingletonMono<WelbeBex_AwardManager>.Instance.SpawnTextAward(m_BlastData.Player, m_BlastData.Odds, m_BlastData.Bet, m_Transform.position, awardTextType);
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
                // Once the path can no longer advance, the fish waits in IDLE.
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
    }
}
