/*
 * A pooled UI popup that announces a bonus win and counts its payout up for a player. Show slides
 * it in from the right and pops the icon, then chains into Move, which flies it to the slot
 * returned by the player's UI. SetValue rolls the number, possibly through intermediate jump
 * values, while m_isRolling, m_vecJumpValue, m_iJumpIndex and m_iWaitEndCount carry that state
 * between tween callbacks. End waits for rolling to finish, then shows the win tip, despawns to
 * the "UI Award Pool" and fires onEnd. Update calls ForceEnd after 180 seconds as a fallback that
 * still despawns and notifies.
 */
using WelbeBex.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace WelbeBex
{
    public class BonusNotification : MonoBehaviour
    {
        /// <summary>
        /// Seconds after Show before Update calls ForceEnd.
        /// </summary>
        protected const float MAX_TIME = 180f;
        public enum ENUM_NOTIFICATION
        {
            BOMB,
            ELECTRIC,
            FROZEN,
            TORPIDO,
            FLAME,
            KING_DRAGON,
            KING_LOBSTER,
            KING_TIGERSHARK,
            KING_JELLYFISH
        }
        /// <summary>
        /// Inspector-editable pair, read only in Awake to fill m_dicBonusEffectBg.
        /// </summary>
        [Serializable]
        private class BonusEffectBgInfo
        {
            public ENUM_NOTIFICATION notification;
            public BonusEffectBgBase effectBg;
        }

        public RectTransform rectTransform;
        public RectTransform iconRectTransform;
        public Image icon;
        public Text txtValue;
        public IG_UNumberAnimation numAnimation;
        public RectTransform rectTfNumAni;

        protected int _player;
        protected int _value;

        public Action<BonusNotification> onMoved = null;
        public Action<BonusNotification> onMoveOut = null;
        public Action<BonusNotification> onEnd = null;

        [SerializeField]
        private List<BonusEffectBgInfo> m_vecEffectBgInfo = null;
        /// <summary>
        /// Keyed by notification type; each value is hidden by End and ForceEnd, and only the one
        /// matching Show's type is shown.
        /// </summary>
        private Dictionary<ENUM_NOTIFICATION, BonusEffectBgBase> m_dicBonusEffectBg = null;

        /// <summary>
        /// The background picked in Show; Move hides it during the flight and MoveEnd shows it
        /// again.
        /// </summary>
        private BonusEffectBgBase m_EffectBg = null;

        /// <summary>
        /// Odds thresholds; each one strictly below the final odds adds a stop at bet times that
        /// threshold.
        /// </summary>
        protected int[] DEF_JUMP_ODDS = new int[] { 100, 150, 250 };
        protected List<int> m_vecJumpValue = null;
        protected int m_iJumpIndex = 0;
        protected bool m_isRolling = false;
        /// <summary>
        /// How many times End has deferred itself; a non-zero value also makes _ToJump skip
        /// straight to the final value.
        /// </summary>
        protected int m_iWaitEndCount = 0;
        protected float _timer;

        /// <summary>
        /// Dictionary.Add throws if two entries share a notification type; the list is dropped
        /// afterwards because only the dictionary is used.
        /// </summary>
        void Awake()
        {
            m_dicBonusEffectBg = new Dictionary<ENUM_NOTIFICATION, BonusEffectBgBase>();
            for (int i = 0, count = m_vecEffectBgInfo.Count; i < count; i++)
            {
                m_dicBonusEffectBg.Add(m_vecEffectBgInfo[i].notification, m_vecEffectBgInfo[i].effectBg);
            }
            m_vecEffectBgInfo = null;
        }
        void OnDestory()
        {
            End();
            txtValue.font = null;
            m_vecEffectBgInfo.Clear();
            m_dicBonusEffectBg.Clear();
            rectTransform = null;
            iconRectTransform = null;
            icon = null;
            txtValue = null;
            numAnimation = null;
            rectTfNumAni = null;
            onMoved = null;
            onMoveOut = null;
            onEnd = null;
            m_vecEffectBgInfo = null;
            m_dicBonusEffectBg = null;
            m_EffectBg = null;
            m_vecJumpValue = null;
            DEF_JUMP_ODDS = null;
        }
        void Update()
        {
            _timer += Time.deltaTime;
            if (_timer >= MAX_TIME)
            {
                ForceEnd();
            }
        }
        /// <summary>
        /// Resets the timeout and places the popup at anchored x 1280, then plays: move to centre
        /// 0.5s, icon shrinks from 4x to 1x over 0.3s, wait 1s, then Move, about 1.8s in total.
        /// </summary>
        public void Show(int player, ENUM_NOTIFICATION notification)
        {
            _timer = 0;
            _player = player;
            rectTransform.localPosition = Vector3.zero;
            rectTransform.anchoredPosition = new Vector2(1280, 0);
            rectTransform.localScale = Vector3.one;

            icon.sprite = Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("notification", notification.ToString().ToLower()).Sprites[0];
            numAnimation.SetRollingTime(1.5f);
            numAnimation.SetFinishRollingCB(_onNumRollingOK);
            m_isRolling = false;
            txtValue.gameObject.SetActive(false);
            icon.gameObject.SetActive(false);
            icon.transform.localScale = new Vector3(4f, 4f, 4f);
            
            // Appended before the icon scale, so this callback makes the icon and its background
            // visible just before the icon starts shrinking.
            var st1 = rectTransform.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
            {
                icon.gameObject.SetActive(true);
                if (m_dicBonusEffectBg.TryGetValue(notification, out m_EffectBg))
                {
                    m_EffectBg.Show();
                }
            });
            var st2 = icon.transform.DOScale(1, 0.3f);
            DOTween.Sequence().Append(st1).Append(st2).AppendInterval(1f).OnComplete(Move);
        }
        /// <summary>
        /// Calling SetBonusNotification also gives the target position; moving and scaling to 0.7
        /// are joined so both run over the same 0.75s.
        /// </summary>
        public virtual void Move()
        {
            if (m_EffectBg != null)
            {
                m_EffectBg.Hide();
            }
            Vector2 pos = WelbeBex_UISystem.Instance.GetUIPlayer(_player).SetBonusNotification(this);
            var st1 = rectTransform.DOLocalMove(pos, 0.75f);
            var st2 = rectTransform.DOScale(0.7f, 0.75f);
            DOTween.Sequence().Append(st1).Join(st2).OnComplete(MoveEnd);
        }
        protected void MoveEnd()
        {
            if (m_EffectBg != null)
            {
                m_EffectBg.Show();
            }
            if (onMoved != null)
            {
                onMoved(this);
            }
        }
        /// <summary>
        /// Killing first stops an unfinished Move tween from fighting the new position.
        /// </summary>
        public void MoveOut(Vector2 pos)
        {
            rectTransform.DOKill();
            rectTransform.DOLocalMove(pos, 0.5f).OnComplete(onMoveOutEnd);
        }
        protected void onMoveOutEnd()
        {
            if (onMoveOut != null)
            {
                onMoveOut(this);
            }
        }
        /// <summary>
        /// While a roll is running, End re-invokes itself every 2s. After five deferrals
        /// (m_iWaitEndCount reaches 5) it snaps the number to the last jump value, clears rolling
        /// and tries once more. That gives at most about 12s before it proceeds.
        /// </summary>
        public void End()
        {
            if (m_isRolling)
            {
                if (m_iWaitEndCount < 5)
                {
                    m_iWaitEndCount++;
                    Invoke("End", 2f);
                }
                else
                {
                    if (m_vecJumpValue != null)
                        numAnimation.SetTargetNumberNow(m_vecJumpValue[m_vecJumpValue.Count - 1]);
                    m_isRolling = false;
                    Invoke("End", 2f);
                }
                return;
            }
            CancelInvoke("End");
            rectTransform.DOKill();
            icon.rectTransform.DOKill();
            rectTfNumAni.DOKill();
            // The local player gets a golden tip and a credit-changed event carrying _value; other
            // players only get a blue tip.
            if (_player == Utility.SingletonMono<WelbeBex_GameData>.Instance.LocalPlayerID)
            {
                Award.WelbeBex_AwardManager.Instance.SpawnWinMoneyTips(_player, _value, Award.ENUM_AWARD_TEXT_TYPE.TEXT_GOLDEN);
                Event.WelbeBex_EventSystem.Instance.PostEvent(Event.ENUM_EVENT_ID.EVENT_LOCAL_PLAYER_CREDIT_CHANGED, null, _value);
            }
            else
            {
                Award.WelbeBex_AwardManager.Instance.SpawnWinMoneyTips(_player, _value, Award.ENUM_AWARD_TEXT_TYPE.TEXT_BLUE);
            }
            foreach (KeyValuePair<ENUM_NOTIFICATION, BonusEffectBgBase> item in m_dicBonusEffectBg)
            {
                item.Value.Hide();
            }
            // Despawned before the visual reset and onEnd, so those later steps act on an instance
            // that is already back in the pool.
            PathologicalGames.PoolManager.Pools["UI Award Pool"].Despawn(transform);

            rectTransform.localScale = Vector3.one;
            icon.rectTransform.localScale = Vector3.one;
            iconRectTransform.localPosition = Vector3.zero;
            txtValue.text = string.Empty;
            txtValue.gameObject.SetActive(false);
            m_EffectBg = null;
            m_vecJumpValue = null;

            if (onEnd != null)
            {
                 onEnd(this);            
            }

        }

        /// <summary>
        /// Anything thrown in the try block is swallowed so the finally block always notifies onEnd
        /// and returns the instance to the pool.
        /// </summary>
        public void ForceEnd()
        {
            Debug.LogError("BonusNotification ForceEnd");
            m_isRolling = false;
            try
            {
                CancelInvoke("End");
                foreach (KeyValuePair<ENUM_NOTIFICATION, BonusEffectBgBase> item in m_dicBonusEffectBg)
                {
                    item.Value.Hide();
                }
                txtValue.gameObject.SetActive(false);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (onEnd != null)
                {
                    onEnd(this);
                }
                // Checked because End may already have despawned this instance.
                if (PathologicalGames.PoolManager.Pools["UI Award Pool"].IsSpawned(transform))
                    PathologicalGames.PoolManager.Pools["UI Award Pool"].Despawn(transform);

                rectTransform.localScale = Vector3.one;
                icon.rectTransform.localScale = Vector3.one;
                iconRectTransform.localPosition = Vector3.zero;
                txtValue.text = string.Empty;
                m_EffectBg = null;
                m_vecJumpValue = null;
                // Clearing the callbacks after onEnd has run leaves the pooled instance with no
                // listeners for its next use.
                onMoved = null;
                onMoveOut = null;
                onEnd = null;
            }
        }

        /// <summary>
        /// On the first value (text still hidden) the counter starts at 0 and rolling waits 0.75s
        /// for the icon to rise 35 units and shrink to 0.9. Later calls roll at once. No jump list
        /// is built here, so _ToJump ends rolling after one pulse unless an earlier jump list is
        /// still set.
        /// </summary>
        public void SetValue(int value)
        {
            _value = value;
            m_isRolling = true;
            
            if (!txtValue.gameObject.activeSelf)
            {
                numAnimation.SetTargetNumberNow(0);
                icon.rectTransform.DOLocalMoveY(35, 0.75f);
                icon.rectTransform.DOScale(0.9f, 0.75f).OnComplete(() =>
                {
                    _rollNum(value);
                    txtValue.gameObject.SetActive(true);
                });
            }
            else
            {
                _rollNum(value);

            }
        }
        /// <summary>
        /// Resets the deferral count, then builds stops below the payout. Example with bet 10 and
        /// odds 200: thresholds 100 and 150 are below 200, 250 is not, so the stops are 1000, 1500,
        /// 2000. With odds 100 only the final value remains, because the comparison is strict.
        /// </summary>
        public void SetValue(int bet, int odds)
        {
            m_iWaitEndCount = 0;
            m_isRolling = true;
            int value = bet * odds;
            _value = value;
            if (!txtValue.gameObject.activeSelf)
            {
                numAnimation.SetTargetNumberNow(0);
                icon.rectTransform.DOLocalMoveY(35, 0.75f);
                icon.rectTransform.DOScale(0.9f, 0.75f).OnComplete(() =>
                {
                    m_vecJumpValue = new List<int>();
                    for (int i = 0, count = DEF_JUMP_ODDS.Length; i < count; i++)
                    {
                        if (odds > DEF_JUMP_ODDS[i])
                        {
                            m_vecJumpValue.Add(bet * DEF_JUMP_ODDS[i]);
                        }
                    }
                    m_vecJumpValue.Add(value);
                    m_iJumpIndex = 0;
                    _rollJumpNum();
                    txtValue.gameObject.SetActive(true);
                });
            }
            else
            {
                // A repeat call rolls straight to the new total without rebuilding stops.
                _rollNum(value);
            }
        }

        /// <summary>
        /// Rolls the current stop, or ends rolling once the index passes the last stop.
        /// </summary>
        protected void _rollJumpNum()
        {
            if (m_vecJumpValue.Count > m_iJumpIndex)
            {
                _rollNum(m_vecJumpValue[m_iJumpIndex]);
            }
            else
            {
                m_isRolling = false;
            }
        }
        /// <summary>
        /// Only increases are animated; the finish callback registered in Show continues the chain.
        /// A value not above the current one is set directly and the callback is called by hand, so
        /// the chain still advances.
        /// </summary>
        protected void _rollNum(int value)
        {
            rectTfNumAni.DOKill();
            rectTfNumAni.localScale = Vector3.one;
            if (value > numAnimation.GetNumber())
            {
                numAnimation.SetTargetNumber(value);
            }
            else
            {
                numAnimation.SetTargetNumberNow(value);
                _onNumRollingOK();
            }
        }
        /// <summary>
        /// The pulse is 0.2s up to 1.5x, 0.2s back and 0.8s pause, 1.2s in all, matching the Invoke
        /// delay used when rectTfNumAni is null.
        /// </summary>
        protected void _onNumRollingOK()
        {
            if (rectTfNumAni != null)
            {
                DOTween.Sequence().Append(rectTfNumAni.DOScale(1.5f, 0.2f).SetEase(Ease.OutQuad)).Append(rectTfNumAni.DOScale(1f, 0.2f).SetEase(Ease.InQuad)).AppendInterval(0.8f).OnComplete(_ToJump);
            }
            else
            {
                Utility.Debug.Log("_ToJump", Utility.Debug.ENUM_LOG_MODE.WARNING);
                Invoke("_ToJump", 1.2f);
            }
        }
        /// <summary>
        /// Normally moves to the next stop. If End has already started deferring, it jumps to the
        /// last stop so the payout finishes sooner.
        /// </summary>
        protected void _ToJump()
        {
            if (m_vecJumpValue != null)
            {
                if (m_iWaitEndCount > 0 && m_iJumpIndex < m_vecJumpValue.Count - 1)
                {
                    m_iJumpIndex = m_vecJumpValue.Count - 1;
                }
                else
                {
                    m_iJumpIndex++;
                }
                _rollJumpNum();
            }
            else
            {
                m_isRolling = false;
            }
        }
    }
}
