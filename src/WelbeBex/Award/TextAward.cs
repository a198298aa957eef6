/*
 * Pooled text for a catch. Initialize puts it at the canvas point of its world spawn point and
 * resets its scale and alpha. It then runs one sequence that raises it by riseHeight and fades it,
 * and recycles it when the sequence is done.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeBex.Award
{
    /// <summary>
    /// The pay of a caught fish, shown where it was caught: it rises and fades, then recycles.
    /// </summary>
    public class TextAward : AwardBase
    {
        [SerializeField]
        private Text m_Text = null;

        [HideInInspector]
        public Vector2 spawnedPos;

        public float riseHeight = 60f;
        public float showTime = 1.2f;

        public void SetValue(string value)
        {
            m_Text.text = value;
        }

        public override void Initialize()
        {
            base.Initialize();
            RectTransform rt = (RectTransform)transform;
            // spawnedPos is a world point and has to be set before Initialize.
            rt.anchoredPosition = WelbeBex_Coordinates.WorldToCanvas(spawnedPos);
            rt.localScale = Vector3.one;
            // The previous use ended fully faded, so the alpha has to be put back to 1.
            Color color = m_Text.color;
            color.a = 1f;
            m_Text.color = color;

            // With showTime 1.2, the fade starts at 0.6 s and lasts 0.6 s. It ends with the rise,
            // so Recycle comes at 1.2 s.
            DOTween.Sequence()
                .Append(rt.DOLocalMoveY(rt.localPosition.y + riseHeight, showTime))
                .Insert(showTime * 0.5f, m_Text.DOFade(0f, showTime * 0.5f))
                .OnComplete(Recycle);
        }

        public override void Release()
        {
            base.Release();
            m_Text.text = string.Empty;
        }
    }
}
