/*
 * Works like the frozen variant: m_ani is switched off whenever Clean runs, including from Init
 * and Hide, and switched on in Show after the base fade-in starts, and OnDestroy drops the
 * reference after the base cleanup.
 */
using UnityEngine;
using DG.Tweening;

namespace WelbeBex
{
	/// <summary>
	/// 通知變成魚雷蟹(動作圖片：移動、灰塵圖片：php切換圖片)->關閉動作圖片->通知開砲->
	/// </summary>
    public class BonusEffectBgTorpido : BonusEffectBgBase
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
