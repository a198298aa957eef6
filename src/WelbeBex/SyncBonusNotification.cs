/*
 * Bonus notice that stays where the player's UI puts it and force-ends itself after 180 s. Show
 * resets that timer, takes its position from the player's UI and shrinks to 0.7 scale. It loads
 * the icon from the first sprite of the clip named after the lowercased enum value and sets a 1.5
 * s number roll.
 */
using System;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    public class SyncBonusNotification : BonusNotification {

        private void Update()
        {
            _timer += Time.deltaTime;
            if (_timer >= 180f) ForceEnd(); //180時強制結束回收
        }

        /// <summary>
        /// 開啟
        /// </summary>
        /// <param name="player"></param>
        /// <param name="notification"></param>
        public void Show(int player, ENUM_NOTIFICATION notification)
        {
            _timer = 0f;
            _player = player;

            Vector2 v = WelbeBex.UI.WelbeBex_UISystem.Instance.GetUIPlayer(player).SetBonusNotification(this);
            rectTransform.localPosition = v;
            rectTransform.localScale = new Vector3(0.7f, 0.7f, 1);
            icon.sprite = SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("notification", notification.ToString().ToLower()).Sprites[0];
            numAnimation.SetRollingTime(1.5);
            numAnimation.SetFinishRollingCB(new UFinishRollingCB(_onNumRollingOK));

            m_isRolling = false;
        }


        /// <summary>
        /// 同步時固定位置
        /// </summary>
        public override void Move(){  }

	}
}
