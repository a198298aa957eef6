/*
 * Torpedo bonus fish that pays out when caught and can be turned into a torpedo launch. Spawning
 * sets up the sprite animation with the kind's swim clip, hides the torpedo emitter and fades in.
 * ToGetting disables the colliders and spawns coins and award text for the catching player. Move
 * fades the sprite out while revealing the emitter, tweens the body to a given position and
 * rotation, waits, then fires the emitter and plays its sounds. ToDying hides the emitter and goes
 * straight to DEAD without calling the base ToDying.
 */
using DG.Tweening;
using Utility;
using WelbeBex.Award;
using WelbeBex.Effect;
using WelbeBex.UI;
using System.Collections;

namespace WelbeBex
{
    /// <summary>
    /// 普通鏢魚
    /// </summary>
    public class TorpedoFish : BonusFishBase
    {
        public TorpedoFish(FishBase.sFishInfo info, float startTime, WelbeBex.PathScript.PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem)
        {
        }

        public void Move(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation)
        {
            m_EffectCtrl.ApplyEffect(ENUM_FISH_EFFECT_TYPE.DEFAULT, null);

            // The emitter becomes visible only when the 0.25-second fade completes.
            m_AnimCtrl.FadeOut(0.25f, () =>
            {
                m_TorpedoEmitter.Show(true);
            });

            // One second of joined move and rotate, then one second of waiting, so Fire runs about
            // two seconds after Move. Without a transform no tween starts and Fire never runs.
            if (m_Transform)
                DOTween.Sequence()
                    .Append(m_Transform.DOMove(position, 1f))
                    .Join(m_Transform.DORotate(rotation.eulerAngles, 1f))
                    .AppendInterval(1f)
                    .OnComplete(Fire);
        }

        private void Fire()
        {
            m_TorpedoEmitter.Fire();
            // The sound coroutine runs inside a UTask kept in _utask so Release can stop it.
            _utask = new UTask(FireSounds());
        }

        /// <summary>
        /// Plays the ready sound, then the up sound one second later; with no blast data neither
        /// plays. Other players' shots pass -0.25 instead of 0.
        /// </summary>
        private IEnumerator FireSounds()
        {
            if (m_BlastData != null)
            {
                SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BONUS_TORPEDO_READY, m_BlastData.IsLocal ? 0f : -0.25f);
                yield return new UnityEngine.WaitForSeconds(1f);
                SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BONUS_TORPEDO_UP, m_BlastData.IsLocal ? 0f : -0.25f);
            }
        }

        protected override void ToDying()
        {
            m_TorpedoEmitter.Show(false);

            m_State.Transition(enumFishState.DEAD);
        }

        protected override void ToGetting()
        {
            base.ToGetting();
            m_Colliders.gameObject.SetActive(false);
            ShowAward();
        }

        /// <summary>
        /// Coins travel from the fish's canvas position to the catching player's coin recycle
        /// position, and the text shows the blast's odds and bet. Logs a warning and skips both
        /// when the transform or blast data is gone.
        /// </summary>
        private void ShowAward()
        {
            if (m_Transform == null)
            {
                Debug.Log("SmallFish " + Info.SID + " - transform is null", Debug.ENUM_LOG_MODE.WARNING);
                return;
            }

            if (m_BlastData == null)
            {
                Debug.Log("SmallFish " + Info.SID + " - blast data is null", Debug.ENUM_LOG_MODE.WARNING);   
                return;
            }

            SingletonMono<WelbeBex_AwardManager>.Instance.SpawnCoins(
                WelbeBex_Coordinates.WorldToCanvas(m_Transform.position),
                WelbeBex_UISystem.Instance.GetUIPlayer(m_BlastData.Player).coinRecyclePos,
                Info.Kind, 
                m_BlastData);

            ENUM_AWARD_TEXT_TYPE t = m_BlastData.IsLocal ? ENUM_AWARD_TEXT_TYPE.LocalPlayer : ENUM_AWARD_TEXT_TYPE.OtherPlayer;
            SingletonMono<WelbeBex_AwardManager>.Instance.SpawnTextAward(m_BlastData.Player, m_BlastData.Odds, m_BlastData.Bet, m_Transform.position, t);
        }

        /// <summary>
        /// Empty overrides: nothing happens per frame in the dying and getting states.
        /// </summary>
        protected override void UpdateDying(float gameTime)
        {
        }

        protected override void UpdateGetting(float gameTime)
        {
        }

        protected override void UpdateMoving(float gameTime)
        {
            // Leaves for IDLE once the path behaviour is missing or its time window has passed.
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

            // The true argument includes inactive children, so the emitter is found even while
            // hidden.
            m_TorpedoEmitter = m_Transform.GetComponentInChildren<TorpedoEmitter>(true);
            m_TorpedoEmitter.Show(false);

            FadeIn();
        }

        public override void FadeIn(float duration = 1)
        {
            if (m_AnimCtrl != null)
            {
                m_AnimCtrl.ResetAlpha(0f);
                // Starts from alpha 0 so each spawn fades in from invisible.
                m_AnimCtrl.FadeIn(duration);
            }
        }

        public override void FadeOut(float duration = 1)
        {
            if (m_AnimCtrl != null)
            {
                // No completion callback is passed, so fading out does not change the fish's
                // state.
                m_AnimCtrl.FadeOut(duration);
            }
        }

        public override void Release()
        {
            base.Release();
            m_FishSpriteCtrl = null;
            m_AnimCtrl = null;

            // Stops the sound coroutine only while it is still running.
            if (_utask != null && _utask.Running)
                _utask.Stop();
        }

        public override void ToggleAnimation(bool isOn)
        {
            base.ToggleAnimation(isOn);

            // Resume and Pause assume OnSpawned has created m_AnimCtrl and Release has not yet
            // cleared it.
            if (isOn)
            {
                m_AnimCtrl.Resume();
            }
            else
            {
                m_AnimCtrl.Pause();
            }
        }

        #region Member
        private WelbeBex_AnimationController m_AnimCtrl;
        private WelbeBex_FishSpriteAnimation m_FishSpriteCtrl;
        private WelbeBex.Effect.TorpedoEmitter m_TorpedoEmitter;
        private UTask _utask;
        #endregion
    }
}
