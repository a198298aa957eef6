/*
 * Pairs the base fade with a frame animation: Clean, which Init and Hide also call, disables
 * m_ani, and Show enables it after the fade-in starts, so m_ani must be assigned before Start.
 */
using UnityEngine;
using DG.Tweening;

namespace WelbeBex
{
    public class BonusEffectBgFrozen : BonusEffectBgBase
    {
		/// <summary>
		/// 這個用來拿影片圖片，控制更換影片圖片
		/// </summary>
		public iG_UImageAnimation m_ani;
        //===============================================
        // Messages
        //===============================================
		protected override void OnDestroy()
		{
			base.OnDestroy();
			m_ani = null;
		}
        //===============================================
        // Functions
        //===============================================
		public override void Clean()
		{
			base.Clean();
			m_ani.enabled = false;
		}

		/// <summary>
		/// 開始播放 "動作圖片" 影片
		///</summary>
		public override void Show()
		{
			base.Show();

			m_ani.enabled = true;

		} // end Show();
    }
}
