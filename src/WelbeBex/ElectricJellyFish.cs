/*
 * Drives a bonus jellyfish from spawn to removal and ties it to one of three shared light-mask
 * slots. OnSpawned starts the swim clip. On levels whose name contains MBKJ it holds the fish
 * paused and unhittable until an appearance effect ends; otherwise it fades the fish in. It then
 * claims the first free slot in the static table. UpdateMoving moves that slot's mask to the fish
 * each frame, and OnDespawned blanks the mask and frees the slot.
 */
using DG.Tweening;
using WelbeBex.Effect;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    public class ElectricJellyFish : BonusFishBase
    {
        /// <summary>
        /// Shared by every instance: one flag per light slot, true while a live jellyfish owns it.
        /// Slot i drives the mask named FishPos(i+1), so the slots map to FishPos1 to FishPos3.
        /// </summary>
        private static bool[] CanUseLightTable = new bool[3];
        private WelbeBex_AnimationController m_AnimCtrl;
        private WelbeBex_FishSpriteAnimation m_FishSpriteCtrl;

        private float m_moveAudioTimer;
        /// <summary>
        /// Set on MBKJ spawns so the first moving frame also creates the lighting effect at the
        /// fish, then cleared.
        /// </summary>
        private bool m_spawnedAnim;

        /// <summary>
        /// Light slot claimed in OnSpawned; -1 when all slots were taken, in which case
        /// UpdateMoving makes no mask update.
        /// </summary>
        private int m_indexOfElectricJellyFish = -1;
        public ElectricJellyFish(FishBase.sFishInfo info, float startTime, PathScript.PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem)
        {
            m_spawnedAnim = false;
        }

        protected override void ToDying()
        {
            // The award is spawned at the current position first. Then a 0.75 s InBack shrink to
            // scale 0 fires the DEAD transition on completion, so the fish leaves DYING only
            // through this tween.
            ShowAward();

            m_Transform.DOScale(0, 0.75f).SetLoops(1, LoopType.Incremental).SetEase(Ease.InBack).OnComplete(() => { m_State.Transition(enumFishState.DEAD); });
        }

        protected override void ToGetting()
        {
            base.ToGetting();

            // Order 8000 draws the caught fish above the others, and disabling colliders stops
            // further hits during collection.
            m_FishSpriteCtrl.SetOrder(8000);
            m_Colliders.gameObject.SetActive(false);
        }
        private void ShowAward()
        {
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
            Award.ENUM_AWARD_TEXT_TYPE awardTextType = m_BlastData.IsLocal ? Award.ENUM_AWARD_TEXT_TYPE.POWERFUL : Award.ENUM_AWARD_TEXT_TYPE.RED;
            Utility.SingletonMono<Award.WelbeBex_AwardManager>.Instance.SpawnTextAward(m_BlastData.Player, m_BlastData.Odds, m_BlastData.Bet, m_Transform.position, awardTextType);
        }
        protected override void UpdateDying(float gameTime)
        {
        }

        protected override void UpdateGetting(float gameTime)
        {
        }

        protected override void UpdateMoving(float gameTime)
        {
            if (m_PathBehav != null && m_PathBehav.CanMove(gameTime) && m_Transform != null)
            {
                // Only a fish holding slot 0 to 2 moves a mask, with alpha 0.3, at the position
                // from before this frame's path step.
                if (m_indexOfElectricJellyFish >= 0 && m_indexOfElectricJellyFish < 3)
                {
                    Utility.SingletonMono<WelbeBex_EffectManager>.Instance.SetLightMask("FishPos" + (m_indexOfElectricJellyFish + 1), m_Transform.position, 0.3f);
                }
                m_PathBehav.DoUpdate(gameTime);

                if (m_spawnedAnim == true)
                {
                    m_spawnedAnim = false;
                    Utility.SingletonMono<WelbeBex_EffectManager>.Instance.CreateJellyFishLighting(m_Transform.position);
                }
            }
            else
            {
                // When the path cannot advance or the transform is gone, control goes to IDLE.
                m_State.Transition(enumFishState.IDLE);
            }
        }

        protected override void OnSpawned()
        {
            base.OnSpawned();

            m_moveAudioTimer = 0f;

            m_FishSpriteCtrl = m_Transform.GetComponent<WelbeBex_FishSpriteAnimation>();

            m_FishSpriteCtrl.SetOrder(m_layerOrder);

            m_AnimCtrl = new WelbeBex_AnimationController(m_FishSpriteCtrl);
            m_AnimCtrl.Play(FishTag(Info.Kind), "swim");
            // On MBKJ levels the fish appears through an effect instead of a fade, with animation
            // and collisions off until OnEffectFinished turns both back on.
            if (WelbeBex_GameData.Instance.CurLevel.Contains("MBKJ"))
            {
                m_spawnedAnim = true;
                m_AnimCtrl.Pause();
                ToggleCollision(false);
                m_EffectCtrl.ApplyEffect(ENUM_FISH_EFFECT_TYPE.APPEARANCE, OnEffectFinished);
            }
            else
            {
                FadeIn(1.0f);
            }

            // Claims the lowest free slot. For example, with slots 0 and 1 taken this fish gets 2
            // and lights FishPos3.
            for (int i = 0; i < CanUseLightTable.Length; i++)
            {
                if (CanUseLightTable[i] == false)
                {
                    CanUseLightTable[i] = true;
                    m_indexOfElectricJellyFish = i;
                    break;
                }
            }
        }

        private void OnEffectFinished(EffectBase effect)
        {
            effect.onFinished -= OnEffectFinished;

            m_AnimCtrl.Resume();
            ToggleCollision(true);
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

        protected override void OnDespawned()
        {
            base.OnDespawned();
            // Turns this fish's mask off (zero position, zero alpha) before handing the slot back.
            Utility.SingletonMono<WelbeBex_EffectManager>.Instance.SetLightMask("FishPos" + (m_indexOfElectricJellyFish + 1), Vector2.zero, 0f);

            // The range check keeps a fish without a slot from clearing another fish's flag.
            if (m_indexOfElectricJellyFish >= 0 && m_indexOfElectricJellyFish < CanUseLightTable.Length)
            {
                CanUseLightTable[m_indexOfElectricJellyFish] = false;
                m_indexOfElectricJellyFish = -1;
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
