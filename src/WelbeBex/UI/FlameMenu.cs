/*
 * Drives a bonus menu with a countdown, odds and win display. StartFlame arms the countdown for a
 * player and callback. Update decrements the countdown each frame while not paused and calls the
 * callback when it reaches zero. PlusTime and PlusOdds extend it until StopFlame marks the round
 * stopped. SetInitTime should come before StartFlame, since StartFlame does not set the time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Utility;

namespace WelbeBex.UI
{
    public class FlameMenu : MonoBehaviour
    {
        [SerializeField]
        private Text txtWin;
        [SerializeField]
        private Text txtOdds;
        [SerializeField]
        private Text txtTime_1;
        [SerializeField]
        private Text txtTime_2;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Transform leftTransform;
        [SerializeField]
        private Transform rightTransform;

        private float _bonusTime;       //菜單炸彈蟹時間遞減
        private bool _timerEnabled;     //菜單炸彈蟹計時器啟動
        private bool _timerPaused;      //菜單炸彈蟹計時器暫停
        private int _curOdds;           //當前菜單炸彈蟹倍數
        private bool _stopped;          //炸彈蟹結束
        private int _playerID;          //炸彈蟹菜單所屬玩家ID
        /// <summary>
        /// Receives _playerID; it fires once per countdown because Update disables the timer when
        /// calling it.
        /// </summary>
        private Action<int> _onTimeup;  //菜單倒數計時時間到後的回呼函數

        public Vector3 LeftPosition { get { return leftTransform.position; } }
        public Vector3 RightPosition { get { return rightTransform.position; } }

        private void Update()
        {
            if (_timerEnabled && !_timerPaused)
            {
                _bonusTime -= Time.deltaTime;
                SetTime(_bonusTime);
                if (_bonusTime <= 0)
                {
                    _timerEnabled = false;
                    if (_onTimeup != null)
                    {
                        _onTimeup(_playerID);
                    }
                }
            }
        }

        /// <summary>
        /// Only halts the countdown; unlike StopFlame it leaves _stopped and the display as they
        /// are, so PlusTime still works and restarts it.
        /// </summary>
        public void ResetFlame()
        {
            _timerEnabled = false;
        }

		/// <summary>
		/// Clears the stopped flag and counts from the current _bonusTime; _timerPaused is not
		/// reset here.
		/// </summary>
		public void StartFlame(int playerID, Action<int> timeupCallback)
        {
            _stopped = false;
            _timerEnabled = true;
            _playerID = playerID;
            _onTimeup = timeupCallback;
        }

        public void StopFlame()
        {
            _stopped = true;
            _timerEnabled = false;
            SetTime(0);
        }

        /// <summary>
        /// 設定炸彈蟹菜單初始倒數時間
        /// </summary>
        /// <param name="time"></param>
        public void SetInitTime(int time)
        {
            _bonusTime = time;
            SetTime(time);
        }

        /// <summary>
        /// 設定炸彈蟹菜單倒數時間
        /// </summary>
        /// <param name="time"></param>
        public void SetTime(float time)
        {
			// Invariant culture guarantees a '.' to split on. Example: 7.46 gives "7.5", shown as
			// "07" and "5"; 123.4 gives "123" and "4", since PadLeft never truncates.
			string strTime = time.ToString("F1", CultureInfo.InvariantCulture);
			string[] strSplit = strTime.Split('.');
            txtTime_1.text = strSplit[0].PadLeft(2, '0');
            txtTime_2.text = strSplit[1];
        }

        /// <summary>
        /// 設定炸彈蟹菜單初始倍數
        /// </summary>
        /// <param name="odds"></param>
        public void SetOdds(int odds)
        {
            _curOdds = odds;
            txtOdds.text = odds.ToString();
        }

        /// <summary>
        /// 設定炸彈蟹菜單可贏分數
        /// </summary>
        /// <param name="win"></param>
        public void SetWin(int win)
        {
			txtWin.text = win.ToString();
        }

		/// <summary>
		/// 弄到蟹幣的話，增加炸彈蟹菜單的時間
		/// </summary>
		/// <param name="time">Time.</param>
		public void PlusTime(int time)
		{
			//炸彈蟹結束後的增加時間的炸彈蟹菜單遞減
			if(!_stopped)
			{
				//計時開始
				if(!_timerEnabled)
				{
					// Adding time restarts a countdown that had run out, as long as StopFlame has
					// not been called, so the time-up callback can fire again.
					_timerEnabled = true;
				}

				//增加菜單剩餘炸彈蟹時間
				_bonusTime += time;
				SetTime(_bonusTime);
			}
		}

		/// <summary>
		/// 弄到炸彈的話，增加炸彈蟹菜單倍數
		/// </summary>
		/// <param name="odds">Odds.</param>
		public void PlusOdds(int odds)
		{
			//炸彈蟹結束後的增加炸彈蟹菜單倍數
			if(!_stopped)
			{
				_curOdds += odds;
				SetOdds(_curOdds);
			}
		}

		/// <summary>
		/// 子彈打到菜單的話暫停炸彈蟹菜單減少時間計時
		/// </summary>
		/// <param name="paused">If set to <c>true</c> paused.</param>
		public void PauseTime(bool paused)
		{
			_timerPaused = paused;
		}

		/// <summary>
		/// 播放炸彈蟹菜單相關動畫
		/// </summary>
		public void PlayAnimation()
		{
			//重置animator
			animator.Rebind();
			//manager呼叫第一層ready->演出過後變成第二層的炸彈蟹菜單，選擇炸彈蟹模式
			StartCoroutine(AnimInternal());
		}

		/// <summary>
		/// 開始炸彈蟹菜單的動畫
		/// </summary>
		public void PlayGoAnim()
		{
			//go
			SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.FLAME_GO);
			animator.SetTrigger("go");
		}

		private IEnumerator AnimInternal()
		{
			// Runs after Rebind has reset the animator, so the ready sound and trigger come 5.5 s
			// after PlayAnimation; PlayGoAnim fires the next trigger when called.
			yield return new WaitForSeconds(5.5f);

		    SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.FLAME_READY);
		    animator.SetTrigger("ready");
		}

	} // end class FlameMenu
}
