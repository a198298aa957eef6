/*
 * Runs a bomb bonus fish that swims its path and, on demand, flies to a fixed screen point, bursts
 * and notifies listeners. BombMove starts a looping move sound and a three-second tween sequence
 * whose completion calls BombAttack, which stops that sound and raises onAttack. BombEnd stops the
 * sound if still flagged, hides the range indicator and sends the fish to DYING, which passes
 * straight to DEAD. Release also runs BombEnd.
 */
using System;
using DG.Tweening;
using Utility;
using WelbeBex;
using WelbeBex.PathScript;
using WelbeBex.Effect;
using UnityEngine;

namespace WelbeBex
{
	public class BombFish : BonusFishBase {

        public int m_BulletCode = 0;

        WelbeBex_AnimationController m_AnimCtrl;
        WelbeBex_FishSpriteAnimation m_FishSpriteCtrl;

        /// <summary>
        /// Destinations for BombMove, picked by index modulo the five entries; for example index 7
        /// gives 7 % 5 = 2 and selects (300, -150).
        /// </summary>
        readonly Vector2[] LOCATIONS = {
						new Vector2 (0, 0),
						new Vector2 (-300, 150),
						new Vector2 (300, -150),
						new Vector2 (-300, -150),
						new Vector2 (300, 150)
				};
		
        GameObject m_BombRange;

        public System.Action<BombFish> onAttack;

        public BombFish(sFishInfo info, float startTime, PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem)
        { }

        /// <summary>
        /// Static, so the flag is shared by every BombFish; it marks that the order-6 move sound
        /// was started and has not been stopped yet.
        /// </summary>
        static bool bombMoveSoundPlay = false;
        public Vector2 BombMove(int location_index)
        {
            bombMoveSoundPlay = true;
            // Started looping under order 6, the same value BombAttack and BombEnd pass to
            // StopSoundByOrder.
            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BONUS_BOMB_MOVE, 6, m_BlastData.IsLocal ? 0 : -0.25f, true);

            Transform move_transform = transform;
            // Scale is reset to 1 so the zoom tweens start from the same size every time.
            move_transform.localScale = Vector3.one;

            float zoom_time = 1;
            float half_zoom_time = 1;

            // Timeline: the move runs from 0 to 2.5 s, scale grows to 4 over the first second and
            // shrinks to 1.5 over the next, and the 359 degree spin lasts 1.5 s looped twice, so
            // the sequence and BombAttack complete at 3 s.
            Sequence seq = DOTween.Sequence();
            seq.Append(move_transform.DOMove(LOCATIONS[location_index % LOCATIONS.Length], 2.5f).SetEase(Ease.OutCubic));
            seq.Insert(0, move_transform.DOScale(4f, zoom_time).SetEase(Ease.OutQuad));
            seq.Insert(zoom_time, move_transform.DOScale(1.5f, half_zoom_time).SetEase(Ease.OutQuart));
            seq.Insert(0, move_transform.DORotate(new Vector3(0, 0, move_transform.localRotation.z + 359), 1.5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(2));
            seq.OnComplete(delegate {
                BombAttack();
            });

            // Returns the same point the tween targets, so the caller knows where the bomb lands.
            return LOCATIONS[location_index % LOCATIONS.Length];
        }

        public void BombAttack()
        {
            // The flag keeps the order-6 sound from being stopped twice when both BombAttack and
            // BombEnd run.
            if (bombMoveSoundPlay)
            {
                bombMoveSoundPlay = false;
                Utility.SingletonMono<WelbeBex_SoundManager>.Instance.StopSoundByOrder(6);
            }
            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BONUS_BOMB_BURST, m_BlastData.IsLocal ? 0 : -0.25f);

            // onAttack is cleared in OnSpawned, so only listeners added since this fish spawned
            // are called.
            if (onAttack != null) {
                onAttack(this);
            }
        }

		public void BombEnd(){
            if (bombMoveSoundPlay)
            {
                bombMoveSoundPlay = false;
                Utility.SingletonMono<WelbeBex_SoundManager>.Instance.StopSoundByOrder(6);
            }
            ToggleBombRange(false);
			Die();
        }

        protected override void ToDying()
        {
            // A bomb fish has no dying animation; DYING passes straight to DEAD.
            m_State.Transition(enumFishState.DEAD);
        }

        protected override void ToGetting()
        {
            base.ToGetting();

            m_FishSpriteCtrl.SetOrder(8000);
            m_AnimCtrl.Play(FishTag(Info.Kind), "get");

            m_Colliders.gameObject.SetActive(false);
        }

        protected override void UpdateDying(float gameTime)
        {
        }

        protected override void UpdateGetting(float gameTime)
        {
        }

		public void ToggleBombRange(bool isOn){
			if (m_BombRange){
				m_BombRange.gameObject.SetActive (isOn);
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

			m_FishSpriteCtrl = m_Transform.GetComponent<WelbeBex_FishSpriteAnimation> ();   
            m_FishSpriteCtrl.SetOrder(m_layerOrder);
            m_AnimCtrl = new WelbeBex_AnimationController (m_FishSpriteCtrl);
            m_AnimCtrl.Play (FishTag (Info.Kind), "swim");
            FadeIn ();

            // Bullet code and subscribers are reset here so a reused fish does not keep values
            // from its previous life.
            m_BulletCode = 0;
            onAttack = null;
            // The range child is looked up on each spawn and starts hidden.
            m_BombRange = m_Transform.FindChild ("bombRange").gameObject;
            ToggleBombRange (false);
        }

		public override void FadeIn(float duration = 1){
			if (m_AnimCtrl != null){
				m_AnimCtrl.ResetAlpha (0);
				m_AnimCtrl.FadeIn (duration);
			}
		}

		public override void FadeOut(float duration = 1){ 
			if (m_AnimCtrl != null) {
				m_AnimCtrl.FadeOut (duration);
			}
		}
		public override void Release()
		{
            base.Release();
            // BombEnd stops any flagged move sound, hides the range and calls Die, so a released
            // bomb also moves to DYING and then DEAD.
            BombEnd();
			m_FishSpriteCtrl = null;
			m_AnimCtrl = null;
		}

        public override void ToggleAnimation(bool isOn)
		{
			base.ToggleAnimation(isOn);
			// Turning animation off pauses only while m_isAlive is set; turning it on always
			// resumes.
			if (isOn) {
				m_AnimCtrl.Resume ();
			} else if (m_isAlive) {
				m_AnimCtrl.Pause ();
			}
		}
    }
}
