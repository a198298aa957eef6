using UnityEngine;
using DG.Tweening;
//=====================================
// [特效]cgUI切換背景自動閃電特效, 載入到BonusEffect, 路徑:/Prefabs/efft
// [特效] 閃電特效之 Script, 執行閃電或關閉...
//=====================================
namespace WelbeBex
{
    /// <summary>
    /// Fades the main image in, then flashes the extra images in a loop that runs until Release
    /// kills their tweens.
    /// </summary>
    public class BonusEffectBgElectric : BonusEffectBgBase
    {
        //===============================================
        // Functions
        //===============================================
		protected override void FadeIn(float time = 0.2f)
		{
			// Remove all tween job
			m_tf.DOKill();
			
			// Img FadeIn
			m_imgEfft.DOFade(1f, time).OnComplete(_doLightningShow);

		}

		/// <summary>
		/// [特效] 打開閃電, 即運行此功能, 閃電就會出來... 否則請使用 doLightningFadeOut(); 功能
		/// </summary>
		private void _doLightningShow()
		{
			//[tw] 初始化補間動畫參數
			m_tParms.Clear();
			
			for(int i=0, num=m_vecEfft.Count; i<num; i++)
			{
				Tween t = m_vecEfft[i].DOFade(1f, 0.2f).SetAs(m_tParms);
				if(i == num - 1) t.OnComplete( _doLightningFadeOut );
			}
		}


		/// <summary>
		/// [特效] 閃電圖片FadeOut后再start動畫. 當程序結束時, 必須手動關閉閃電物件, 才會重新執行閃電動作
		/// </summary>
		private void _doLightningFadeOut()
		{
			//[tw] 初始化補間動畫參數
			m_tParms.Clear();
			
			for(int i=0, num=m_vecEfft.Count; i<num; i++)
			{
				Tween t = m_vecEfft[i].DOFade(0f,  UnityEngine.Random.Range(0.2f,1f)).SetEase(Ease.OutCubic).SetAs(m_tParms);
				// Each fade takes a random 0.2 to 1 s. Only the last image's tween restarts the
				// cycle, so its duration sets the pace.
				if(i == num - 1) t.OnComplete( _doLightningShow );
			}
		}
	}
}
