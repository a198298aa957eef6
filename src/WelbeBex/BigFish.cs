/*
 * Drives a large fish from swimming through capture to removal. While alive it switches between
 * IDLE and MOVING depending on whether its path can advance, and an idle fish goes straight to
 * DEAD once isKilled is set. On capture it plays a voice, draws at order 8000, plays its "get"
 * animation and, after a short pause, tweens toward the scoring player's fort. A rolling text
 * award then appears, and when that award ends coins are spawned and the fish enters DYING. Dying
 * waits one second, then shrinks and fades over 1.5 seconds while spinning, and ends in DEAD;
 * Release cancels both the pullback coroutine and the pending shrink.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Utility;
using WelbeBex.PathScript;
using WelbeBex.Award;
using WelbeBex.Effect;
using WelbeBex.UI;
using UnityEngine;

namespace WelbeBex
{
    public class BigFish : FishBase
    {
        /// <summary>
        /// Used both as the wait before the pullback starts and as the length of the move and
        /// rotate tweens.
        /// </summary>
        const float FISH_PULLBACK_TIME = 0.5f;
        /// <summary>
        /// Degrees added around the z axis on each UpdateDying call, so the spin rate follows how
        /// often that update runs.
        /// </summary>
        const float FISH_ROTATE_SPEED = 12;

        WelbeBex_AnimationController m_AnimCtrl;
        WelbeBex_FishSpriteAnimation m_FishSpriteCtrl;

        /// <summary>
        /// Odds range for this fish kind, read in OnSpawned and handed to the rolling text award.
        /// </summary>
        int minOdds;
        int maxOdds;

        /// <summary>
        /// Handle to the running pullback coroutine, kept so Release can stop it.
        /// </summary>
        UTask _utask;
        /// <summary>
        /// Delay started in ToDying, kept so it can be cancelled.
        /// </summary>
        Tween _dyingCall;

        public BigFish(sFishInfo info, float startTime, PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem){
        }

        protected override void ToDying()
        {
            // Entering DYING only schedules the shrink one second later; the fish keeps spinning
            // in UpdateDying meanwhile, and DEAD is reached only when the shrink tween completes.
            _dyingCall = DoTweenExtension.DelayCall(1f, dying);
        }

        protected override void ToGetting()
        {
            base.ToGetting();
            PlayFishVoice();

            // Drawing order goes to 8000 instead of m_layerOrder, and disabling the colliders
            // stops further hits while the fish is being collected.
            m_FishSpriteCtrl.SetOrder(8000);
            // Resume first in case the animation was paused, for example by ToDelayGetting for a
            // frozen bullet or by ToggleAnimation(false).
            m_AnimCtrl.Resume();
            m_AnimCtrl.Play(FishTag(Info.Kind), "get");

            m_Colliders.gameObject.SetActive(false);

            Pullback();
        }

        protected override void ToDelayGetting()
        {
            base.ToDelayGetting();

            m_FishSpriteCtrl.SetOrder(8000);
            m_Colliders.gameObject.SetActive(false);

            // Frozen shots pause the animation in place; bomb and torpedo shots play the capture
            // animation right away; any other bullet type leaves the animation as it is.
            if (m_BlastData.BulletType == ENUM_BULLET_TYPE.BULLET_FROZEN) {
                m_AnimCtrl.Pause();
            }
            else if(m_BlastData.BulletType == ENUM_BULLET_TYPE.BULLET_BOMB || m_BlastData.BulletType == ENUM_BULLET_TYPE.BULLET_TORPEDO){
                m_AnimCtrl.Resume();
                m_AnimCtrl.Play(FishTag(Info.Kind), "get");
            }
        }

        void Pullback(){
            m_EffectCtrl.ApplyEffect(Effect.ENUM_FISH_EFFECT_TYPE.DEFAULT);
            _utask = new UTask(PullbackInternal());
        }

        IEnumerator PullbackInternal(){
            // Gives the capture animation FISH_PULLBACK_TIME to play where the fish was hit before
            // it starts moving.
            yield return new WaitForSeconds(FISH_PULLBACK_TIME);

            // m_Transform is checked again after each wait because it may have become null during
            // the wait.
            if (m_Transform != null) {
                WelbeBex.Fort playerFort = WelbeBex_FortSystem.Instance.GetFort(m_BlastData.Player);
                WelbeBex.Fort localFort = WelbeBex_FortSystem.Instance.GetLocalFort();

                // The target comes from the fort of the player who scored the catch, while the
                // final angle is the local fort's rotation minus 90 degrees on z.
                Vector2 pullbackPos = playerFort.GetPullbackPosition();
                m_Transform.DOMove(pullbackPos, FISH_PULLBACK_TIME)
                           .SetEase(Ease.OutSine);
                m_Transform.DORotate(localFort.transform.eulerAngles + new Vector3(0, 0, -90), FISH_PULLBACK_TIME)
                           .SetEase(Ease.OutSine);

                // 0.6 seconds is 0.1 seconds longer than the 0.5 second tweens, so the award
                // spawns at the fish's final position.
                yield return new WaitForSeconds(0.6f);

                if (m_Transform != null) {
                    WelbeBex.Award.RollTextAward award = Utility.SingletonMono<WelbeBex_AwardManager>.Instance.SpawnRollTextAward(m_BlastData.Player, m_BlastData.Odds,
                        minOdds, maxOdds, m_BlastData.Bet, m_Transform.position, m_FishInfo.Kind);
                    // The award's end drives the rest of the sequence: coins first, then DYING.
                    award.onEnd += OnTextAwardEnd;
                }
            }
        }

        void OnPullbackEnd(){
        }

        void OnTextAwardEnd(){
            // Coins fly from the fish's canvas position to the scoring player's coin recycle
            // position; without blast data no coins are spawned, but the fish still enters DYING.
            if (m_BlastData != null) {
                UIPlayerInfo uiplayer = WelbeBex_UISystem.Instance.GetUIPlayer(m_BlastData.Player);
                Utility.SingletonMono<WelbeBex_AwardManager>.Instance.SpawnCoins(WelbeBex_Coordinates.WorldToCanvas(m_Transform.position), uiplayer.coinRecyclePos,
                        m_FishInfo.Kind, m_BlastData);
            }
            m_State.Transition(enumFishState.DYING);
        }

        protected override void UpdateDying(float gameTime)
        {
            // Spinning continues for the whole dying phase, covering both the one-second delay and
            // the shrink.
            rotateSelf();
        }

        protected override void UpdateGetting(float gameTime)
        {
        }

        void rotateSelf(){
            if (m_Transform != null) {
                m_Transform.Rotate(Vector3.forward, FISH_ROTATE_SPEED);
            }
        }

        void dying(){
            // Scales to 0 over 1.5 seconds with InQuad easing, matched by a 1.5 second fade, so
            // the fish shrinks and fades together before DEAD.
            m_Transform.DOScale(0, 1.5f)
                          .SetLoops(1, LoopType.Incremental)
                          .SetEase(Ease.InQuad)
                          .OnComplete(() =>
                {
                    m_State.Transition(enumFishState.DEAD);
                });
            FadeOut(1.5f);
        }

        protected override void UpdateIdle(float gameTime)
        {
            // A killed fish skips GETTING and DYING and goes straight to DEAD from idle.
            if (isKilled) {
                m_State.Transition(enumFishState.DEAD);
                return;
            }

            // IDLE and MOVING hand off to each other: the fish moves only while the path reports
            // it can move at gameTime, and UpdateMoving drops back to IDLE as soon as it cannot.
            if (m_PathBehav != null && m_PathBehav.CanMove(gameTime)){
                m_State.Transition(enumFishState.MOVING);
            }
        }

        protected override void UpdateMoving(float gameTime)
        {
            if (m_PathBehav != null && m_PathBehav.CanMove(gameTime)){
                m_PathBehav.DoUpdate(gameTime);
            }
            else{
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
            FadeIn();

            // data[0] and data[1] are taken as the minimum and maximum odds for this kind.
            int[] data = Utility.SingletonMono<WelbeBex_GameData>.Instance.GetFishOdds(m_FishInfo.Kind);
            minOdds = data[0];
            maxOdds = data[1];
        }

        public override void FadeIn(float duration = 1)
        {
            if (m_AnimCtrl != null){
                // Alpha is reset to 0 first so the fade starts from fully transparent; the null
                // check covers calls before OnSpawned creates the controller or after Release
                // clears it.
                m_AnimCtrl.ResetAlpha(0);
                m_AnimCtrl.FadeIn(duration);
            }
        }

        public override void FadeOut(float duration = 1){
            if (m_AnimCtrl != null){
                m_AnimCtrl.FadeOut(duration);
            }
        }

        public override void Release()
        {
            base.Release();

            // Stopping the coroutine keeps a released fish from being tweened or from spawning an
            // award.
            if (_utask != null && _utask.Running) {
                _utask.Stop();
            }
            // Stops a pending shrink so it cannot scale, fade or finish a recycled fish.
            if (_dyingCall != null) {
                _dyingCall.Kill();
                _dyingCall = null;
            }

            m_FishSpriteCtrl = null;
            m_AnimCtrl = null;
        }

        public override void ToggleAnimation(bool isOn)
        {
            base.ToggleAnimation(isOn);
            if (isOn) {
                m_AnimCtrl.Resume();
            }
            else{
                m_AnimCtrl.Pause();
            }
        }

        void PlayFishVoice()
        {
            if (m_BlastData == null) {
                return;
            }

            // Voices play only for the local player's shots and for bullet types whose enum value
            // is not above BULLET_TORPEDO; kinds not listed below get no voice.
            if (m_BlastData.IsLocal
                && m_BlastData.BulletType <= ENUM_BULLET_TYPE.BULLET_TORPEDO) {
                switch (m_FishInfo.Kind) {
                    case enumFishKind.FISH_GIANT_NEMO:
                    case enumFishKind.FISH_GOLDEN_NEMO:
                        // Random.Range with ints excludes the upper bound, so this draws from
                        // SFX_VOC_FISH_ID_59 up to but not including SFX_VOC_FISH_ID_63, and
                        // neighbouring ranges that share an end ID never overlap; the integer is
                        // cast back to ENUM_SFX_ID.
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX((ENUM_SFX_ID)UnityEngine.Random.Range((int)ENUM_SFX_ID.SFX_VOC_FISH_ID_59, (int)ENUM_SFX_ID.SFX_VOC_FISH_ID_63));
                        break;
                    case enumFishKind.FISH_GIANT_BUTTERFLY:
                    case enumFishKind.FISH_GOLDEN_BUTTERFLY:
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX((ENUM_SFX_ID)UnityEngine.Random.Range((int)ENUM_SFX_ID.SFX_VOC_FISH_ID_63, (int)ENUM_SFX_ID.SFX_VOC_FISH_ID_67));
                        break;
                    case enumFishKind.FISH_GIANT_PUFFERFISH:
                    case enumFishKind.FISH_GOLDEN_PUFFER_FISH:
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX((ENUM_SFX_ID)UnityEngine.Random.Range((int)ENUM_SFX_ID.SFX_VOC_FISH_ID_67, (int)ENUM_SFX_ID.SFX_VOC_FISH_ID_70));
                        break;
                    case enumFishKind.FISH_SHARK:
                    case enumFishKind.FISH_GOLDEN_SHARK:
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX((ENUM_SFX_ID)UnityEngine.Random.Range((int)ENUM_SFX_ID.SFX_VOC_FISH_ID_70, (int)ENUM_SFX_ID.SFX_VOC_FISH_ID_77));
                        break;
                    case enumFishKind.FISH_KILLERWHALE:
                    case enumFishKind.FISH_GOLDEN_KILLER_WHALE:
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX((ENUM_SFX_ID)UnityEngine.Random.Range((int)ENUM_SFX_ID.SFX_VOC_FISH_ID_77, (int)ENUM_SFX_ID.SFX_VOC_FISH_ID_81));
                        break;
                }
            }
        }
    }
}
