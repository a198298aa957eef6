/*
 * Drives the lock-on cannon. It never turns; instead it fires homing bullets at a chosen fish and
 * draws an electric beam from its muzzle to that fish. A small state machine moves from NONE to
 * SHOOT to FADE_OUT and back to NONE. A successful shot enters SHOOT, and Update then stretches
 * the beam every frame. The fade starts when the cooldown runs out or no target is found, and it
 * ends by hiding the beam. Local shots take their target from the input manager's focused fish,
 * remote shots take it from the synced fish SID, and tapping another fish retargets through
 * OnUserHitFish.
 */
using UnityEngine;
using Utility;
using DG.Tweening;
using System;

namespace WelbeBex
{
	public class Cannon_Targeted : CannonBase
	{
		/// <summary>
		/// Length of the beam sprite at scale 1; the beam's y scale is the distance divided by
		/// this.
		/// </summary>
		private const float IMG_HEIGHT = 320f;
		/// <summary>
		/// Lerp factor per second for the fade. At 60 fps alpha drops from 1 to 0.872 per frame and
		/// passes 0.1 after about 17 frames.
		/// </summary>
		private const float FADE_OUT_SPEED = 8f;

		private bool m_spritesLoaded = false;
		private bool m_IsLocal = false;
		/// <summary>
		/// Set while the shot sound plays, so each burst starts the sound once and the fade stops
		/// it once.
		/// </summary>
		private bool m_audioPlayed = false;

		/// <summary>
		/// Current target. searchTarget compares it with m_FocusedSID and m_FocusedKind and looks
		/// up a new fish whenever they stop matching.
		/// </summary>
		private FishBase m_Focused;
		private int m_FocusedSID;
		private FishBase.enumFishKind m_FocusedKind;

		private Transform m_targetedTransform;

		private Transform m_electric;
		private Transform m_electricRenderer;
		private Transform m_TargetBall;

		private SpriteRenderer m_electricSpriteRenderer;
		private SpriteRenderer m_targetBallSpriteRenderer;

		private WelbeBex_StateMachine<ENUM_STATUS> m_Status;

		private float m_MuzzleOffset = 100;

		private readonly Vector3 INIT_POSITION = new Vector3 (0, 65, 0);

        #region public methods
		public Cannon_Targeted(
			Fort fort, 
			Camera camera, 
			Transform cannonTransform, 
			ENUM_CANNON_TYPE cannonType)
			:base(fort, camera, cannonTransform, cannonType)
		{			
			m_cooldown = 0.35f;
			m_Focused = null;

			// These children of the fort must exist, because the next lines call GetComponent on
			// them.
			m_electric  = fort.transform.Find ("electric");
			m_electricRenderer= fort.transform.Find ("electric/renderer_01");
			m_TargetBall = fort.transform.Find ("electric/targetBall");
			m_electricSpriteRenderer = m_electricRenderer.GetComponent<SpriteRenderer> ();
			m_targetBallSpriteRenderer = m_TargetBall.GetComponent<SpriteRenderer> ();

			ResetFocusTarget ();
			// A tap on a fish overwrites the stored SID and kind, and the next local Shoot picks
			// up the change.
			Utility.SingletonMono<WelbeBex_InputManager>.Instance.onHitFish += OnUserHitFish;

			m_Status.Transition (ENUM_STATUS.NONE);
		}

		public override void Initialize ()
		{
			base.Initialize ();
			m_Muzzle.localPosition = INIT_POSITION;
			m_Status.Transition (ENUM_STATUS.NONE);
			// With no fish held, the next searchTarget takes the input manager's focused fish.
			m_Focused = null;
		}

		public override void Release ()
		{
			base.Release ();
			// A live beam fades out instead of vanishing at once.
			if (m_Status.Current == ENUM_STATUS.SHOOT) {
				m_Status.Transition (ENUM_STATUS.FADE_OUT);
			}
		}

		public override void Update (float deltaTime)
		{
			base.Update (deltaTime);
			switch(m_Status.Current)
			{
			case ENUM_STATUS.SHOOT:
				UpdateElectricAnimation ();

				// Every shot resets m_cooldownTimer, so the beam stays while shots keep coming and
				// fades once the timer is at or below zero.
				if(m_cooldownTimer <= 0)
				{
					m_Status.Transition (ENUM_STATUS.FADE_OUT);
				}
				break;
			case ENUM_STATUS.FADE_OUT:
				UpdateFadeOutAnimation ();
				break;
			}
		}

		public override void Rotate (Vector2 facePos){}

		public override void Shoot (Vector2 position)
		{
			// May keep, replace or clear m_Focused before the shot is decided.
			searchTarget ();
			if(m_Focused != null)
			{
				// Passes the target's SID so the bullet is tied to that fish.
				var bullet = m_Fort.SpawnLocalBullet(ENUM_CANNON_TYPE.CANNON_TARGETED, position, m_Focused.Info.SID);
				if(bullet == null) { return; }

				if (m_Status.Current != ENUM_STATUS.SHOOT)
				{
					m_Status.Transition (ENUM_STATUS.SHOOT);
				}

				// The spawned bullet is handed the fish reference to follow.
				var targetedBullet = bullet as FocusedBullet;
				targetedBullet.m_Focused = m_Focused;
				bullet.Move ();

				m_cooldownTimer = m_cooldown;

				if(onShootSuccess != null)
				{
					onShootSuccess(m_CannonType);
				}

				// m_IsLocal is set only by SetLocalSprites, so only that cannon plays the sound,
				// and only once per burst.
				if (m_IsLocal && !m_audioPlayed) {
					m_audioPlayed = true;
					Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX (ENUM_SFX_ID.SFX_SHOOT_02, 7, 0, true);
				}
			}else{
				if (m_Status.Current == ENUM_STATUS.SHOOT)
				{
					m_Status.Transition (ENUM_STATUS.FADE_OUT);
				}
			}
		}

		public override void Shoot(Fort.SyncBulletData syncBullet)
		{
			// Remote shots follow the sender's fish SID, not local input; the kind is read from
			// the fish that is found.
			m_Focused = getTarget (syncBullet.fishSID);

			if(m_Focused == null)
			{
				if (m_Status.Current == ENUM_STATUS.SHOOT)
				{
					m_Status.Transition (ENUM_STATUS.FADE_OUT);
				}

				return;
			}

			m_FocusedKind = m_Focused.Info.Kind;
			m_FocusedSID = m_Focused.Info.SID;
			// Cached beam end point; UpdateElectricAnimation picks a new one when it is missing or
			// off screen.
			m_targetedTransform = m_Focused.GetFocusedTransform (m_CannonTransform.position);

			var bullet = m_Fort.SpawnRemoteBullet(ENUM_CANNON_TYPE.CANNON_TARGETED,syncBullet.bulletCode);
			if(bullet == null) { return; }
			if (m_Status.Current != ENUM_STATUS.SHOOT)
			{
				m_Status.Transition (ENUM_STATUS.SHOOT);
			}

			var targetedBullet = bullet as FocusedBullet;
			targetedBullet.m_Focused = m_Focused;
			bullet.Move ();

			m_cooldownTimer = m_cooldown;

			if(onShootSuccess != null)
			{
				onShootSuccess(m_CannonType);
			}
		}

		public void SetLocalSprites()
		{
			// Repeated calls do nothing once the local clips are set.
			if (m_spritesLoaded)
				return;
			
			m_spritesLoaded = true;
			m_IsLocal = true;
			WelbeBex_SpriteAnimation electricAnimation = m_electricRenderer.GetComponent<WelbeBex_SpriteAnimation>();
			electricAnimation.SetClip(Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("cannon_targeted_local", "electric"), null);
			WelbeBex_SpriteAnimation targetBallAnimation = m_TargetBall.GetComponent<WelbeBex_SpriteAnimation>();
			targetBallAnimation.SetClip (Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip ("cannon_targeted_local", "ball"), null);
		}

		public void ResetFocusTarget()
		{
			m_Focused = null;
			// -1 and NONE together mean no target.
			m_FocusedSID = -1;
			m_FocusedKind = FishBase.enumFishKind.NONE;
		}
        #endregion

        #region private methods
		private void UpdateFadeOutAnimation()
		{
			float alpha = m_electricSpriteRenderer.color.a;
			alpha = Mathf.Lerp (alpha, 0, Time.deltaTime * FADE_OUT_SPEED);
			Color color = new Color (1, 1, 1, alpha);
			m_electricSpriteRenderer.color = color;
			m_targetBallSpriteRenderer.color = color;
			// Below 0.1 the beam is hidden and the state returns to NONE. The sound with order 7
			// is stopped only if this cannon started it.
			if (alpha <= 0.1f)
			{
				m_Status.Transition (ENUM_STATUS.NONE);
				m_electric.gameObject.SetActive (false);

				if (m_IsLocal && m_audioPlayed) {
					m_audioPlayed = false;
					Utility.SingletonMono<WelbeBex_SoundManager>.Instance.StopSoundByOrder (7);
				}
			}
		}

		private void UpdateElectricAnimation()
		{
			if (m_Focused == null)
				return;
			
			// Skips drawing when the fish's transform compares as null, as Unity reports for
			// destroyed objects.
			if (m_Focused.transform == null)
				return;
			
			if (m_targetedTransform == null) {
				m_targetedTransform = m_Focused.GetFocusedTransform (m_CannonTransform.position);
			} else {
				if (!FishBase.IsInsideScreen (m_targetedTransform.position))
				{
					m_targetedTransform = m_Focused.GetFocusedTransform (m_CannonTransform.position);
				}
			}


			if (m_targetedTransform == null)
				return;

			Vector2 pos = m_targetedTransform.position;
			Vector2 startPos = m_CannonTransform.position + m_CannonTransform.up * m_MuzzleOffset;
			// Stretches the start y on smaller screen scales: a scale of 0.8 gives 1 + 0.2 × 0.5 =
			// 1.1.
			float mutliplier = 1 +(1 - AutoScreenSize.ScreenScale ()) * 0.5f;
			startPos = new Vector2 (startPos.x, startPos.y * mutliplier);
			var dir = Vector3.Normalize (pos - startPos);

			float ang = Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg;
			// The beam sprite points along its local up axis, so the atan2 angle is turned by
			// -90°. A target straight above gives 90 − 90 = 0.
			ang -= 90;
			Quaternion rot = Quaternion.AngleAxis (ang, Vector3.forward);

			m_electricSpriteRenderer.color = Color.white;
			m_targetBallSpriteRenderer.color = Color.white;
			m_electricRenderer.position = startPos;
			m_electricRenderer.rotation = rot;
			// Example: endpoints 640 units apart at screen scale 1 give a y scale of 640 / 320 =
			// 2.
			m_electricRenderer.localScale = new Vector3 (1, Vector2.Distance (startPos, pos) * 1 / IMG_HEIGHT / AutoScreenSize.ScreenScale (), 1);

			m_TargetBall.position = pos;

			// The beam is shown only after it is placed, so it appears at the new position.
			if (!m_electric.gameObject.activeSelf) {
				m_electric.gameObject.SetActive (true);
			}

		}

		private void searchTarget()
		{
			int focusSID = SingletonMono<WelbeBex_InputManager>.Instance.focusFishSID;
			var focusKind = SingletonMono<WelbeBex_InputManager>.Instance.focusFishKind;

			if (m_Focused == null)
			{
				m_Focused = getTarget (focusSID, focusKind);

				if (m_Focused != null)
				{
					m_FocusedSID = m_Focused.Info.SID;
					m_FocusedKind = m_Focused.Info.Kind;
					m_targetedTransform = m_Focused.GetFocusedTransform (m_CannonTransform.position);
				}
				else
				{
					m_targetedTransform = null;
				}
			} 
			else
			{
				// After OnUserHitFish stores a new tap, the SID or kind no longer matches, so this
				// lookup switches to the tapped fish. A fish that is dead or outside the area is
				// looked up again by the stored values.
				if (!m_Focused.isAlive || !m_Focused.IsInside || m_Focused.Info.SID != m_FocusedSID || m_Focused.Info.Kind != m_FocusedKind) {
					m_Focused = getTarget(m_FocusedSID,m_FocusedKind);
					if (m_Focused != null)
					{
						m_FocusedSID = m_Focused.Info.SID;
						m_FocusedKind = m_Focused.Info.Kind;
						m_targetedTransform = m_Focused.GetFocusedTransform (m_CannonTransform.position);
					}
					else
					{
						m_targetedTransform = null;
					}
				}
			}
		}

		private FishBase getTarget(int fishSID, FishBase.enumFishKind fishKind)
		{
			return m_Fort.GetCannonTarget (fishSID, fishKind);
		}

		private FishBase getTarget(int fishSID)
		{
			return m_Fort.GetCannonTarget (fishSID);
		}

		/// <summary>
		/// Only records the choice; the switch happens on the next searchTarget.
		/// </summary>
		void OnUserHitFish(int sid, FishBase.enumFishKind kind)
		{
			m_FocusedSID = sid;
			m_FocusedKind = kind;
		}

		private enum ENUM_STATUS
		{
			NONE = 0,
			SHOOT = 1,
			FADE_OUT = 2,
		}
        #endregion
	}
}
