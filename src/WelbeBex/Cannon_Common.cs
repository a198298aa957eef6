/*
 * Drives the basic cannon. It turns toward a point, spawns a bullet at its muzzle from either
 * local input or synced remote data, plays a short recoil tween and restarts the cooldown. Both
 * Shoot overloads run the same steps and differ only in how Fort creates the bullet.
 */
using UnityEngine;
using Utility;
using DG.Tweening;

namespace WelbeBex
{
	public class Cannon_Common : CannonBase
	{
		private float m_MuzzleOffset = 100;

        #region public methods
		public Cannon_Common(
            Fort fort, 
			Camera camera, 
			Transform cannonTransform, 
			ENUM_CANNON_TYPE cannonType)
            : base(fort, camera, cannonTransform, cannonType)
		{			
			// The recoil tween is timed from this value: two yoyo legs of 0.15 s each.
			m_cooldown = 0.3f;
		}

		public override void Rotate(Vector2 facePos)
		{
			RotateCannon(facePos);
		}

		public override void Shoot(Vector2 position)
		{
			// Requests the CANNON_FAST bullet kind and passes -1 where the targeted cannon passes
			// a fish SID.
			var bullet = m_Fort.SpawnLocalBullet(ENUM_CANNON_TYPE.CANNON_FAST, position, -1);
			if(bullet == null) { return; }
			// Placing the bullet 100 units along the cannon's up axis makes it leave from the
			// muzzle tip, and it flies the way the cannon faces.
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
        #endregion

        #region private methods
		private void PlayShootAnimation()
		{
			Sequence seq = DOTween.Sequence();
			// Each leg lasts half the cooldown. With Yoyo and two loops, the body rises to local y
			// 10 and returns in 0.3 s in total, which equals the cooldown. Join runs the muzzle's
			// move to y 5 at the same time.
			Tweener tween1 = m_Body.DOLocalMoveY(10,m_cooldown*0.5f).SetLoops(2,LoopType.Yoyo).SetEase(Ease.InCubic);
			Tweener tween2 = m_Muzzle.DOLocalMoveY(5,m_cooldown*0.5f).SetLoops(2,LoopType.Yoyo).SetEase(Ease.Linear);
			seq.Append( tween1 ).Join( tween2 );
		}
        #endregion
	}
}
