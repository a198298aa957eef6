/*
 * Drives the rapid-fire cannon. It follows the basic cannon's flow: aim, spawn a bullet at the
 * muzzle from local input or synced data, recoil, and restart a 0.16 s cooldown. It also snaps
 * body and muzzle back to a fixed local rest position after each recoil and on Initialize and
 * Release. The parts therefore start each shot from the same pose.
 */
using UnityEngine;
using DG.Tweening;
using Utility;

namespace WelbeBex
{
	public class Cannon_Fast : CannonBase
	{
		private Vector2 initMuzzlePos;
		private Vector2 initBodyPos;

		private float m_MuzzleOffset = 100;
		/// <summary>
		/// Rest pose shared by body and muzzle; ResetAnimation writes it to their localPosition.
		/// </summary>
		private readonly Vector3 INIT_POSITION = new Vector3 (0, 35, 0);

        #region public methods
		public Cannon_Fast(
			Fort fort, 
			Camera camera, 
			Transform cannonTransform, 
			ENUM_CANNON_TYPE cannonType)
			:base(fort, camera, cannonTransform, cannonType)
		{			
			m_cooldown = 0.16f;
		}

		public override void Initialize ()
		{
			base.Initialize ();
			ResetAnimation ();
		}

		public override void Release()
		{
			base.Release ();
			ResetAnimation ();
		}

		public override void Shoot(Fort.SyncBulletData syncBullet)
		{
			var bullet = m_Fort.SpawnRemoteBullet(ENUM_CANNON_TYPE.CANNON_FAST,syncBullet.bulletCode);
			if(bullet == null) { return; }
			bullet.transform.position = m_CannonTransform.position + m_CannonTransform.up * m_MuzzleOffset;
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
			var bullet = m_Fort.SpawnLocalBullet(ENUM_CANNON_TYPE.CANNON_FAST,position, -1);
			if(bullet == null) { return; }
			bullet.transform.position = m_CannonTransform.position + m_CannonTransform.up * m_MuzzleOffset;
			bullet.transform.rotation = m_CannonTransform.rotation;
			bullet.Move ();

			PlayShootAnimation();

			m_cooldownTimer = m_cooldown;
			if(onShootSuccess != null)
			{
				onShootSuccess(m_CannonType);
			}
		}

		public override void Rotate(Vector2 facePos)
		{
			RotateCannon(facePos);
		}
        #endregion

        #region private methods
		private void PlayShootAnimation()
		{
			Sequence seq = DOTween.Sequence();
			// With a 0.16 s cooldown each leg lasts 0.08 s, so one rise and return fits exactly
			// into one shot interval.
			Tweener tween1 = m_Body.DOLocalMoveY(10,m_cooldown*0.5f).SetLoops(2,LoopType.Yoyo).SetEase(Ease.InCubic);
			Tweener tween2 = m_Muzzle.DOLocalMoveY(5,m_cooldown*0.5f).SetLoops(2,LoopType.Yoyo).SetEase(Ease.Linear);
			// When both tweens finish, ResetAnimation snaps the parts back to INIT_POSITION.
			seq.Append( tween1 ).Join( tween2 ).OnComplete(ResetAnimation);
		}

		private void ResetAnimation()
		{
			// Once m_released is set, the parts are left where they are and are not repositioned.
			if (m_released) {
				return;
			}
			m_Muzzle.localPosition = INIT_POSITION;
			m_Body.localPosition = INIT_POSITION;
		}
        #endregion
	}
}
