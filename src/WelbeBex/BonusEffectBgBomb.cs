/*
 * After the base fade-in, spins the image endlessly, about one turn every 1.5 s, while its scale
 * pulses between 1 and 1.5 every 0.2 s.
 */
using UnityEngine;
using DG.Tweening;

namespace WelbeBex
{
    public class BonusEffectBgBomb : BonusEffectBgBase
    {
        //===============================================
        // Functions
        //===============================================
		public override void Show()
		{
			base.Show();

			m_tf.localScale = Vector3.one;
			m_tf.DORotate(new Vector3(0,0,m_tf.localRotation.z -359), 1.5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
			m_tf.DOScale(1.5f, 0.2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		}

    }
}
