/*
 * Drives the flame cannon. It aims like the other cannons but asks Fort for dedicated flame
 * bullets, local or remote. Its recoil is shown with sprite clips instead of tweens. Each shot
 * plays the "shoot" clip, whose end callback switches the body to the "body" idle clip. Initialize
 * and Release move the whole cannon between two vertical offsets.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace WelbeBex
{
	public class Cannon_Flame : CannonBase
	{
		private const float MUZZLE_OFFSET = 100f;
		private Vector2 initMuzzlePos;
		private Vector2 initBodyPos;

		private WelbeBex_SpriteAnimation bodyAnimation;


        #region public methods
		public Cannon_Flame(
			Fort fort, 
			Camera camera, 
			Transform cannonTransform, 
			ENUM_CANNON_TYPE cannonType)
			:base(fort, camera, cannonTransform, cannonType)
		{			
			m_cooldown = 0.16f;
			initMuzzlePos = m_Muzzle.localPosition;
			initBodyPos = m_Body.localPosition;
			// m_Body must carry an WelbeBex_SpriteAnimation. Otherwise every shot throws when it
			// plays its clip.
			bodyAnimation = m_Body.GetComponent<WelbeBex_SpriteAnimation> ();
		}
			
		public override void Initialize()
		{
			base.Initialize ();
			// Raised position while active; Release drops the cannon back to y -35.
			m_CannonTransform.localPosition = new Vector3 (0, -10, 0);
		}

		public override void Release()
		{
			base.Release ();
			m_CannonTransform.localPosition = new Vector3 (0, -35, 0);
		}

		public override void Rotate(Vector2 facePos)
		{
			RotateCannon(facePos);
		}

		public override void Shoot(Fort.SyncBulletData syncBullet)
		{
			var bullet = m_Fort.SpawnRemoteFlameBullet(syncBullet.bulletCode);
			if(bullet == null) { return; }
			// Spawned 100 units along the cannon's up axis so the flame leaves from the muzzle.
			bullet.transform.position = m_CannonTransform.position + m_CannonTransform.up * MUZZLE_OFFSET;
			bullet.transform.rotation = m_CannonTransform.rotation;
			bullet.Move ();

			PlayShootAnimation();

			m_cooldownTimer = m_cooldown;
			if(onShootSuccess != null)
			{
				onShootSuccess(m_CannonType);
			}
		}

		public override void Shoot(Vector2 position)
		{
			var bullet = m_Fort.SpawnLocalFlameBullet(position);
			if(bullet == null) { return; }
			bullet.transform.position = m_CannonTransform.position + m_CannonTransform.up * MUZZLE_OFFSET;
			bullet.transform.rotation = m_CannonTransform.rotation;
			bullet.Move ();

			PlayShootAnimation();

			m_cooldownTimer = m_cooldown;
			if(onShootSuccess != null)
			{
				onShootSuccess(m_CannonType);
			}
		}
        #endregion

        #region private methods
		private void PlayShootAnimation()
		{
			// Clips are looked up by the lower-cased cannon type name plus a clip name.
			// PlayIdleAnimation is the callback that runs once the shoot clip ends.
			bodyAnimation.SetClip (Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip (m_CannonType.ToString().ToLower(), "shoot"), PlayIdleAnimation);
			// Restarting from the first frame makes every shot replay the shoot clip from its
			// beginning, even mid-clip.
			bodyAnimation.ResetToBeginning ();
		}

		private void PlayIdleAnimation()
		{
			// A null callback means nothing follows the idle clip until the next shot replaces it.
			bodyAnimation.SetClip (Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip (m_CannonType.ToString().ToLower(), "body"), null);
			bodyAnimation.ResetToBeginning ();
		}
        #endregion

	}
}
