/*
 * Shared capture flow for boss fish. While being collected the boss shakes around a saved origin
 * for SHAKE_DURATION seconds of real time, then enters DYING, where coin effects burst from its
 * coinEffect children or its colliders along with a camera shake. ShowBossBonus shows a boss token
 * and, two seconds later, a bonus notification whose move events steer the token and whose end
 * removes it. For local shots the home button stays locked from capture until that notification is
 * ended. _shakingTime and _originPosition are assigned by subclasses such as Dragon.
 */
using System.Collections;
using DG.Tweening;
using Utility;
using WelbeBex.Award;
using WelbeBex.Effect;
using WelbeBex.PathScript;
using WelbeBex.UI;
using UnityEngine;

namespace WelbeBex
{
    public abstract class BossBase : FishBase
    {
        protected const float SHAKE_FREQUENCY = 40;
        protected const float SHAKE_MANGNITUDE = 35;
        protected const float SHAKE_DURATION = 1.8f;

        /// <summary>
        /// Real-time start of the shake and the position it oscillates around; UpdateGetting and
        /// Shaking read them.
        /// </summary>
        protected float _shakingTime;
        protected Vector2 _originPosition;

		/// <summary>
		/// Copies of the blast values taken when the notification is created and used for its later
		/// steps.
		/// </summary>
		int _odds;
		int _bet;
		bool _isLocal;

		UTask _utask;

        protected BossToken m_BossToken;

        public BossBase(sFishInfo info, float startTime, PathData pathData, WelbeBex_FishSystem fishSystem)
            : base(info, startTime, pathData, fishSystem)
        {

        }

		public override void Release()
		{
			base.Release();

			if (m_BossToken != null) {
				m_BossToken.End();
				m_BossToken = null;
			}
		}

        protected override void ToDying()
		{
			Transform _t = m_Transform.FindChild("coinEffect");
			if(_t != null)
			{
				// 코인이펙트만큼
				int coinyyEffectCount = _t.childCount;
				for(int i=0; i<coinyyEffectCount; i++)
				{
					Vector3 pos = _t.GetChild(i).position;
					Utility.SingletonMono<WelbeBex_EffectManager>.Instance.CreateBossCoinEffect(pos);
				}
			}
			else
			{
				// 콜라이더개수절반만큼
				Transform colliders = m_Transform.FindChild("colliders");
				int collidersCount = colliders.childCount;
				for(int i=0; i<collidersCount; i++)
				{
					// Uses index 0 plus every odd index: with six colliders, indices 0, 1, 3 and 5
					// each get an effect.
					if(i==0 || i%2 == 1)
					{
						Vector3 pos = colliders.GetChild(i).position;
						Utility.SingletonMono<WelbeBex_EffectManager>.Instance.CreateBossCoinEffect(pos);
					}
				}
			}

			Utility.SingletonMono<WelbeBex_CameraManager>.Instance.Shake (WelbeBex_CameraManager.ENUM_SHAKE_TYPE.SHAKE_BOSS_EXPRO);
			// Blur only for the local player's own catch; the shake plays for every catch.
			if(m_BlastData.IsLocal){
				Utility.SingletonMono<WelbeBex_CameraManager>.Instance.Blur (m_Transform.position);
			}
        }

        protected override void UpdateDying(float gameTime)
        {
        }

        protected override void ToGetting()
        {
			base.ToGetting ();
			// Locked here and unlocked by _showNotificationInternal after the notification ends;
			// both steps apply only to local blasts.
			if (m_BlastData.IsLocal) {
				WelbeBex_UISystem.Instance.LockHomeBtn();
			}
		}

		protected override void UpdateGetting(float gameTime)
        {
			// Real time is used, so the 1.8 second shake is measured apart from the game clock
			// passed in.
			if (Time.realtimeSinceStartup - _shakingTime < SHAKE_DURATION) {
				Shaking (gameTime);
			} else {
                m_State.Transition(enumFishState.DYING);
			}
		}

        protected override void UpdateIdle(float gameTime)
        {
            if (isKilled) {
                m_State.Transition(enumFishState.DEAD);
                return;
            }

            if (m_PathBehav != null && m_PathBehav.CanMove(gameTime)){
                m_State.Transition(enumFishState.MOVING);
            }
        }

		protected void Shaking(float gameTime){
			Vector2 offset;
			// Perlin noise sampled at gameTime times 40 gives a smooth jitter; clamping to 0..1
			// and subtracting 0.5 keeps each axis in -0.5..0.5, and scaling by 35 gives an offset
			// of up to 17.5 units either way from _originPosition.
			float times = gameTime * SHAKE_FREQUENCY;
			offset.x = Mathf.Clamp01 (Mathf.PerlinNoise (times, 0)) - 0.5f;
			offset.y = Mathf.Clamp01 (Mathf.PerlinNoise (0, times)) - 0.5f;
			offset *= SHAKE_MANGNITUDE;

			transform.position = _originPosition + offset;
		}

		protected void ShowBossBonus(BonusNotification.ENUM_NOTIFICATION notificationT){

			m_BossToken = SingletonMono<GameNotifier>.Instance.CreateBossToken (notificationT);
			// The token is placed first among its siblings so it draws behind them, while the
			// notification is later placed last.
			m_BossToken.transform.SetAsFirstSibling ();
			m_BossToken.Show(m_BlastData.Player, notificationT);

            _utask = new UTask(_showNotificationInternal(notificationT));

		}

		protected IEnumerator _showNotificationInternal(BonusNotification.ENUM_NOTIFICATION notificationT){
			// Timeline measured from ShowBossBonus: notification at 2 s, bet and odds shown at 5.5
			// s, notification ended at 11.5 s.
			yield return new WaitForSeconds (2.0f);

            if (m_BlastData != null) {
                var _notification = m_BlastData.IsLocal ? SingletonMono<GameNotifier>.Instance.CreateBonusNotification(m_BlastData.Player, notificationT)
                : SingletonMono<GameNotifier>.Instance.CreateSyncBonusNotification(m_BlastData.Player, notificationT);
                _odds = m_BlastData.Odds;
                _bet = m_BlastData.Bet;
                _isLocal = m_BlastData.IsLocal;

                _notification.transform.SetAsLastSibling();

                // For local shots the token follows once the notification reports it has moved;
                // for others it is sent to its spot right away.
                if (m_BlastData.IsLocal) {
                    _notification.onMoved += OnNotificationMoved;
                }
                else {
                    OnNotificationMoved(_notification);
                }

                _notification.onMoveOut += OnNotificationMoveOut;
                _notification.onEnd += OnBonusNotificationCancel;

                // 보너스 보스종류 텍스트 연출끝
                yield return new WaitForSeconds(3.5f);

                // 보너스 보스 베팅액 오즈 표시
                _notification.SetValue(_bet, _odds);

                yield return new WaitForSeconds(6f);
                _notification.End();

                // Uses the cached _isLocal rather than m_BlastData for the unlock.
                if (_isLocal) {
                    WelbeBex_UISystem.Instance.UnlockHomeBtn();
                }
            }
		}

		void TokenMove(BonusNotification notification){
            // The destination comes from the scoring player's UI, computed from the notification's
            // local position.
            if (m_BlastData != null && notification != null) {
                Vector2 dstPosition = WelbeBex_UISystem.Instance.GetUIPlayer(m_BlastData.Player).
                    GetBossTokenPosition(notification.rectTransform.localPosition);

                if (m_BossToken != null) {
                    m_BossToken.Move(dstPosition);
                }
            }
        }

		void OnNotificationMoved(BonusNotification notification){
			// Each handler unsubscribes itself, so it runs at most once per notification.
			notification.onMoved -= OnNotificationMoved;
			TokenMove (notification);
		}

		void OnNotificationMoveOut(BonusNotification notification){
			notification.onMoveOut -= OnNotificationMoveOut;
			TokenMove (notification);
		}

		void OnBonusNotificationCancel(BonusNotification notification){
			notification.onEnd -= OnBonusNotificationCancel;

			// Ending the notification also ends the token; Release does the same if the fish is
			// released first.
			if (m_BossToken != null) {
				m_BossToken.End ();
				m_BossToken = null;
			}
        }
    }
}
