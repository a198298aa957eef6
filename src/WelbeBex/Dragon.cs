/*
 * Dragon boss driven by an Animator rather than path stepping: it leaves MOVING for DEAD when the
 * animator reaches the empty base-layer state, and at spawn it is aligned to the line between its
 * path's end points. On capture it stops the animator and records the shake start for BossBase; on
 * dying it shows the bonus notification a second later unless the shot was a flame bullet, then
 * goes to DEAD at once.
 */
using DG.Tweening;
using UnityEngine;
using WelbeBex.PathScript;
using WelbeBex.Award;
using WelbeBex.Effect;
using WelbeBex.UI;
using Utility;

namespace WelbeBex
{
	public class Dragon : BossBase {

        Animator m_Animator;
        Vector3 m_startPos;
        Quaternion m_rotation;

        public int anim_leave_state = Animator.StringToHash("Base Layer.empty");

        public Dragon(sFishInfo info, float startTime, PathData pathData, WelbeBex_FishSystem fishSystem)
            :base(info, startTime, pathData, fishSystem)
        {
            // For a line path the dragon starts at the first point and faces the last: the z angle
            // 180 - atan2(sy, -sx) is the direction of travel, so a path from (0,0) to (100,0)
            // gives 0 degrees and one from (0,0) to (0,100) gives 90. Other path types leave both
            // fields at their defaults.
            if (pathData.GetType() == typeof(LinePath))
            {
                LinePath lp = (LinePath)pathData;
                Vector2 v1 = lp.PtArray[0];
                Vector2 v2 = lp.PtArray[lp.PtArray.Length - 1];

                float sx = v2.x - v1.x;
                float sy = v2.y - v1.y;
                float angle = 270 - (Mathf.Atan2(sy, -sx) * 180 / Mathf.PI);

                m_rotation = Quaternion.Euler(0, 0, angle - 90);
                m_startPos = v1;
            }
            else if (pathData.GetType() == typeof(AIPath))
            {

            }
        }

        protected override void ToDying()
        {
            base.ToDying();

            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BOSS_CATCH, m_BlastData.IsLocal ? 0 : -0.25f);

            // 용획득시 연출시그만
            if(m_BlastData.BulletType != ENUM_BULLET_TYPE.BULLET_FLAME){
                // The delayed bonus still runs after this method has moved the fish to DEAD.
                DoTweenExtension.DelayCall(1f, () => {
                    ShowBossBonus(BonusNotification.ENUM_NOTIFICATION.KING_DRAGON);
                });
            }
            m_State.Transition(enumFishState.DEAD);
        }

		void ShowBossBonusInternal(object obj){
			ShowBossBonus (BonusNotification.ENUM_NOTIFICATION.KING_DRAGON);
        }

		protected override void ToGetting()
		{
			base.ToGetting ();

            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_DRAGON_CATCH, m_BlastData.IsLocal ? 0 : -0.25f);

			m_Colliders.gameObject.SetActive(false);

			m_Animator.Stop();
			// These feed BossBase.UpdateGetting, which shakes around this position for
			// SHAKE_DURATION seconds of real time.
			_shakingTime = Time.realtimeSinceStartup;
			_originPosition = transform.position;
		}

		protected override void UpdateMoving(float gameTime)
		{
			// Movement comes from the Animator; the path is not stepped here.
			if (gameTime > Info.StartTime) {
				AnimatorStateInfo currentState = m_Animator.GetCurrentAnimatorStateInfo(0);
				if (currentState.fullPathHash == anim_leave_state) {
					m_State.Transition(enumFishState.DEAD);
				}
			} else {
				m_State.Transition(enumFishState.IDLE);
			}
	    }

		protected override void OnSpawned()
		{
            base.OnSpawned();

			m_Animator = m_Transform.GetComponent<Animator>();
			ToggleAnimation(true);
			// Rebind resets the animator so a reused dragon starts its animation afresh.
			m_Animator.Rebind();

			m_Transform.GetComponent<SpriteRenderer> ().sortingOrder = m_layerOrder;
			m_Transform.localPosition = m_startPos;
			m_Transform.localRotation = m_rotation;
		}

		public override void ToggleAnimation(bool isOn)
		{
			base.ToggleAnimation(isOn);
			if (isOn) {
				// The animator is switched back on only while the dragon is alive.
				if (m_isAlive) {
					m_Animator.enabled = true;
				}
			} else {
				m_Animator.enabled = false;
			}
		}
    }
}
