/*
 * Wraps one seat's player panel, found through fixed child paths under the given transform. The
 * seat id sets the layout: id % 3 == 0 picks the horizontal side and id / 2 == 0 picks the
 * vertical side, which in turn set slide direction, notification positions and token offsets. The
 * constructor pushes the panel WIDTH units off its designed spot and stores that as the start
 * position; Show(true) slides it back and Show(false) pushes it out again. Bonus notifications are
 * kept in a list that they leave through their onEnd event; Cleanup and CleanupNotifications
 * force-end them and clear the list.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using WelbeBex;
using WelbeBex.Data;

namespace WelbeBex.UI
{
    /// <summary>
    /// 玩家資訊
    /// </summary>
    public class UIPlayerInfo
    {
        /// <summary>
        /// Horizontal distance between the hidden and shown panel positions.
        /// </summary>
        private const int WIDTH     = 200;
        private const int HEIGHT    = 100;
        private int m_ID                                    = 0;
		private bool m_show                                 = false;
		private RectTransform m_rectTransform               = null;
        private Image m_imgBackground                       = null;
        private Text m_txtUserName                          = null;
        private Text m_txtCredit                            = null;
        private Text m_txtBet                               = null;
        private RectTransform m_rtCoinRecycle               = null;
        private RectTransform m_rtCredit                    = null;
		private RectTransform m_Wait                        = null;
        private List<BonusNotification> m_BonusNotifications= null;
        /// <summary>
        /// Guards CreditBeat so that a new pulse does not start while one is running.
        /// </summary>
        private bool m_beating                              = false;
        private bool m_showPassword                         = false;
        /// <summary>
        /// Hidden position, restored by Cleanup.
        /// </summary>
        private Vector2 m_startPos;

        public UIPlayerInfo(int id, Transform transform)
        {
            this.m_ID = id;

            m_BonusNotifications    = new List<BonusNotification>();

            m_beating               = false;
            m_showPassword          = false;
            m_imgBackground         = transform.FindChild("uiPlayerInfo").GetComponent<Image>();
            m_txtUserName           = transform.FindChild("uiPlayerInfo/userName").GetComponent<Text>();
            m_txtCredit             = transform.FindChild("uiPlayerInfo/credit/txtCredit").GetComponent<Text>();
            m_txtBet                = transform.FindChild("bet/txtBet").GetComponent<Text>();
			m_rtCoinRecycle         =  transform.FindChild("uiPlayerInfo/coinRecycle") as RectTransform;
			m_rtCredit              = m_txtCredit.rectTransform;
            // The bet area stays hidden until ToggleBet(true).
            m_txtBet.transform.parent.gameObject.SetActive(false);
			m_Wait                  = transform.FindChild("wait") as RectTransform;

			m_rectTransform         = transform.FindChild ("uiPlayerInfo") as RectTransform;
			Vector2 _targetPos      = m_rectTransform.anchoredPosition;
            // With a designed x of 0, seats 0 and 3 start hidden at -200 and every other seat at
            // +200.
            _targetPos.x            = (id % 3 == 0) ? (_targetPos.x - WIDTH) : (_targetPos.x + WIDTH);
			m_rectTransform.anchoredPosition = _targetPos;
            m_startPos = _targetPos;
        }

		public bool isShow
		{
			get{
				return this.m_show;
			}
		}

		/// <summary>
		/// 代幣回收位置 (取得金幣位置)
		/// </summary>
		public Vector3 coinRecyclePos
		{
			get
			{
				return m_rtCoinRecycle.position;
			}
		}

        public Vector3 tipsSpawnedPos
        {
            get
            {
                return m_rectTransform.position;
            }
        }

        public Vector3 tipsTargetPos 
        {
            get 
            {
                float Yoffset = 0f;
                if (!WelbeBexGlobal.CAMERA_REVERSE)
                {
                    // Seats 0 and 1 get +100 and the others -100, and the camera-reverse flag
                    // swaps the signs; for example, seat 2 without reverse places tips 100 below
                    // the panel.
                    Yoffset = ((m_ID / 2 == 0) ? 100f : -100f);
                }
                else
                {
                    Yoffset = ((m_ID / 2 == 0) ? -100f : 100f);
                }
                return m_rectTransform.position + new Vector3(0f, Yoffset, 0f);
            }
        }

        public void Cleanup()
        {
            //notification
            if (m_BonusNotifications.Count > 0)
            {
                // Ends each tracked notification and then empties the list.
                for (int i = 0; i < m_BonusNotifications.Count; i++)
                {
                    m_BonusNotifications[i].ForceEnd();
                }
                m_BonusNotifications.Clear();

                Utility.Debug.Log("UIPlayerInfo - cleanup bonus notification");
            }

            // 還原背景
            WelbeBex_AnimationClipData _animClip = Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("uiplayer", "local");
            // Frame 1 of the uiplayer/local clip is the default background.
            SetBackground(_animClip.Sprites[1]);
            // reset
            ToggleBet(false);
			// Reset state: bet hidden and wait area shown.
			ToggleWait (true);

            // 還原顯示位置
            this.m_rectTransform.anchoredPosition = m_startPos;
            this.m_show = false;

            m_beating = false;
            // Undoes any scale left over from a CreditBeat pulse that was cut short.
            this.m_rtCredit.localScale = Vector3.one;
        }

        /// <summary>
        /// 清除通知
        /// </summary>
        public void CleanupNotifications()
        {
            // 通知
            if (m_BonusNotifications.Count > 0)
            {
                for (int i = 0; i < m_BonusNotifications.Count; i++)
                {
                    m_BonusNotifications[i].ForceEnd();
                }
                m_BonusNotifications.Clear();
                Utility.Debug.Log("UIPlayerInfo - cleanup bonus notification");
            }
        }

        // 顯示角色資訊
        public void Show(bool isToggle)
        {
            // The offset is applied to the current position, so calls must alternate true and
            // false to stay on the two intended spots.
            this.m_show = isToggle;

            Vector2 _targetPos = this.m_rectTransform.anchoredPosition;
            if (isToggle)
            {
                _targetPos.x = (m_ID % 3 == 0) ? (_targetPos.x + WIDTH) : (_targetPos.x - WIDTH);
            }
            else
            {
                _targetPos.x = (m_ID % 3 == 0) ? (_targetPos.x - WIDTH) : (_targetPos.x + WIDTH);
            }
            this.m_rectTransform.anchoredPosition = _targetPos;
        }
        
        // 設置背景
        public void SetBackground(Sprite sprite)
        {
            this.m_imgBackground.sprite = sprite;
        }

        // 設置暱稱
        public void SetUserName(string userName)
        {
            this.m_txtUserName.text = ChangeName(userName);
        }

        // 切換玩家暱稱
        private string ChangeName(string name)
        {
            //修正截掉 前面的數字玩家暱稱
            int size = name.Length; 
            // Keeps only the last five characters, so "abcdefg" becomes "cdefg"; names of five
            // characters or fewer are returned unchanged.
            if (size <= 5) return name;  //只會出現5字元的玩家代號
			return name.Remove(0, size - 5);
        }

        // 設置信用額度
        public void SetCredit(int value)
        {
            this.m_txtCredit.text = value.ToString();
        }

        // 設置投注額
        public void SetBet(int value)
        {
             
            this.m_txtBet.text = value.ToString();
        }

        // 設置密碼
        public void SetPassword(string room, string password)
        {
            m_showPassword = true;
            // Hides the wait image and writes the room id and password into the wait area.
            m_Wait.FindChild("Image").gameObject.SetActive(false);
            m_Wait.FindChild("Password/txtRoomID").GetComponent<Text>().text = room;
            m_Wait.FindChild("Password/txtPassword").GetComponent<Text>().text = password;
        }

        // 關閉密碼
        public void ClosePassword()
        {
            // Only the password group is hidden; the rest of the wait area stays as it was.
            m_Wait.FindChild("Password").gameObject.SetActive(false);
        }

        // 信用額度跳動
        public void CreditBeat()
        {
			if (!m_beating) 
			{
				m_beating = true;
				// Scales up to 1.55 and back over two 0.2 s yoyo loops (0.4 s total), and the flag
				// clears when the pulse ends.
				m_rtCredit.DOScale (1.55f, 0.2f)
				.SetEase (Ease.OutQuad)
				.SetLoops (2, LoopType.Yoyo)
				.OnComplete (() => {
					m_beating = false;
				});
			}
        }
        // 切換等待區域
        public void ToggleWait(bool isToggle)
        {
            this.m_Wait.gameObject.SetActive(isToggle);
        }

        // 切換子彈
        public void ToggleBet(bool isToggle)
        {
            this.m_txtBet.transform.parent.gameObject.SetActive(isToggle);
        }

        // 設置Bonus通知
        public Vector2 SetBonusNotification(BonusNotification notification)
        {
            Vector2 position;

            // set default position
            position.x = (m_ID % 3 == 0) ? (-480f) : 480f;
            position.y = (m_ID / 2 == 0) ? (-180f) : 180f;

            // Only the oldest entry is moved out, to the same x and y ±50.
            if (m_BonusNotifications.Count > 0)
            {
                BonusNotification previous          = m_BonusNotifications[0];
                Vector2 moveto                      = position;
                moveto.y                            = (m_ID / 2 == 0) ? -50f : 50f;
                previous.MoveOut(moveto);
            }

            // 關閉時是否執行事件:將自已從list中移除
            notification.onEnd                      += OnBonusNotificationCancel;

            m_BonusNotifications.Add(notification);

            return position;
        }

        private void OnBonusNotificationCancel(BonusNotification notification)
        {
            // Unsubscribes first so the handler does not stay attached after removal.
            notification.onEnd -= OnBonusNotificationCancel;

            m_BonusNotifications.Remove(notification);
        }

        public Vector2 GetBossTokenPosition(Vector2 v2)
        {
            // Seats 0 and 1 move the token up 100, and the other seats move it down 100.
            v2.y += ((m_ID / 2 == 0) ? 100f : -100f);
            return v2;
        }
    }
}
