using UnityEngine;
using DG.Tweening;

//=====================================
// [特效]"炸彈蟹..." 圖面特效， 載入到BonusEffect物件 , 路徑: Prefabs/efft
//=====================================
namespace WelbeBex
{
    public class BonusEffectBgKing : BonusEffectBgBase
    {
		//===============================================
		// Functions
		//===============================================
		
		/// <summary>
		/// [特效] "炸彈蟹" 動畫啟動
		/// </summary>
		public override void Show()
		{
			base.Show();
			
			// Starts from zero scale, so each Show grows in to full size over 1 s while the
			// endless spin runs.
			m_tf.localScale = Vector3.zero;
			
			m_tf.DOScale(Vector3.one, 1f);

			m_tf.DORotate(new Vector3(0,0,m_tf.localRotation.z -359), 1.5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
		} // end Show();

    }
}
