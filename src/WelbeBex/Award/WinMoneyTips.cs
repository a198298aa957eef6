/*
 * Pooled win text. Initialize puts it at spawnedPos in world space and restores its alpha. It then
 * moves, waits and fades in a single sequence that recycles it at the end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeBex.Award
{
    /// <summary>
    /// "+win" at a seat's panel: it moves from spawnedPos to targetPos (world points), waits and
    /// fades, then recycles.
    /// </summary>
    public class WinMoneyTips : AwardBase
    {
        [SerializeField]
        private Text m_Text = null;

        [HideInInspector]
        public Vector3 spawnedPos;
        [HideInInspector]
        public Vector3 targetPos;

        public void SetValue(string value)
        {
            m_Text.text = value;
        }

        public override void Initialize()
        {
            base.Initialize();
            transform.position = spawnedPos;
            Color color = m_Text.color;
            color.a = 1f;
            // The previous use ended at alpha 0, so it is set back to 1 before the new run.
            m_Text.color = color;

            // The timeline is a 0.5 s eased move, 0.8 s held, then a 0.4 s fade. Recycle comes 1.7
            // s after Initialize.
            DOTween.Sequence()
                .Append(transform.DOMove(targetPos, 0.5f).SetEase(Ease.OutQuad))
                .AppendInterval(0.8f)
                .Append(m_Text.DOFade(0f, 0.4f))
                .OnComplete(Recycle);
        }

        public override void Release()
        {
            base.Release();
            m_Text.text = string.Empty;
        }
    }
}
