/*
 * Always loops and uses scaled time. It moves at most one frame per Update, so slow frames build a
 * lag. At 12 FPS, a 0.2 s frame advances one frame and carries about 0.117 s, which later frames
 * then use up one frame at a time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeBex
{
    /// <summary>
    /// Plays a clip's frames, looping, on the Image of its object.
    /// </summary>
    public class WelbeBex_UISpriteAnimation : MonoBehaviour
    {
        private WelbeBex_AnimationClipData m_Clip;
        private Image m_Image;
        private int m_Index;
        private float m_Time;

        public void SetClip(WelbeBex_AnimationClipData clip)
        {
            m_Clip = clip;
            m_Index = 0;
            m_Time = 0f;
            Show();
        }

        void Update()
        {
            if (m_Clip == null || m_Clip.FPS <= 0 || m_Clip.Sprites.Length == 0)
                return;
            m_Time += Time.deltaTime;
            float interval = 1f / m_Clip.FPS;
            if (m_Time < interval)
                return;
            m_Time -= interval;
            // The modulo wraps the index. With 8 sprites, frame 7 goes back to 0.
            m_Index = (m_Index + 1) % m_Clip.Sprites.Length;
            Show();
        }

        private void Show()
        {
            // The Image is looked up on the first Show and kept.
            if (m_Image == null)
                m_Image = GetComponent<Image>();
            if (m_Image != null && m_Clip.Sprites.Length > 0)
                m_Image.sprite = m_Clip.Sprites[m_Index];
        }
    }
}
