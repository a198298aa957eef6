/*
 * Loops two tweens while enabled: the arrow bobs to local y 200 and back every 0.5 s, and the
 * circle pulses to scale 1.25. Disabling rewinds both and kills tweens on all three effects.
 */
using UnityEngine;
using DG.Tweening;

namespace WelbeBex
{
	public class FortTips : MonoBehaviour
	{
		#region Editor Variables
		[SerializeField]
		private Transform m_EffectLight;
		[SerializeField]
		private Transform m_EffectArrow;
		[SerializeField]
		private Transform m_EffectCircle;
		#endregion

		void OnEnable()
		{
			m_EffectArrow.DOLocalMoveY(200f, 0.5f)
				.SetLoops(-1, LoopType.Yoyo)
				.SetEase(Ease.OutQuad);
			
			m_EffectCircle.DOScale(1.25f, 0.75f)
				.SetLoops(-1, LoopType.Yoyo)
				.SetEase(Ease.InOutQuad);
		}
		
		void OnDisable()
		{
			DOTween.Rewind(m_EffectArrow);
			DOTween.Rewind(m_EffectCircle);
			DOTween.Kill(m_EffectArrow, false);
			DOTween.Kill(m_EffectLight, false);
			DOTween.Kill(m_EffectCircle, false);
			
			Debug.LogError("█ FortTips OnDisable!!!!!!!!!!!!!!!!!!");
		}
	}
}
