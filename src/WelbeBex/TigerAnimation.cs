/*
 * Sprite animation that also moves a set of collider transforms to preset positions as the frames
 * advance. Update derives the frame index from accumulated time. Only when that index changes does
 * it end playback past the last sprite, reposition colliders and set the sprite. setColliders
 * picks the preset whose frame range contains the current frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WelbeBex
{
    public class TigerAnimation : WelbeBex_FishSpriteAnimation
    {
        [System.Serializable]
        public class ColliderPosInfo
        {
            public int index;
            public List<Vector2> collidersPos;
        }

        public List<Transform> m_vecTfColliders;

        /// <summary>
        /// Expected in ascending index order, since setColliders takes the first entry that starts
        /// beyond the frame. Each entry holds one local position per collider.
        /// </summary>
        public List<ColliderPosInfo> m_vecColliderInfo;

        float m_iTotalTime = 0;

        int m_iBefInfoIndex = -1;
        float m_iBefIndex = -1;

        public TigerAnimation()
            : base()
        {

        }

        public override void ResetToBeginning()
        {
            base.ResetToBeginning();
            m_iTotalTime = 0;
        }

        protected override void Update()
        {
            if (m_Active && m_FPS > 0)
            {
                m_iTotalTime += m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                float interval = 1f / m_FPS;
                // For example, m_FPS 12 with 0.5 s elapsed gives 0.5 / 0.0833, which is frame 6.
                m_Index = (int)(m_iTotalTime / interval);

                if (m_iBefIndex != m_Index)
                {
                    m_iBefIndex = m_Index;

                    if (m_Index >= m_SpriteArray.Length)
                    {
                        OnPlayEnd();
                    }
                    if (m_Active)
                    {
                        setColliders();

                        if (m_Index < m_SpriteArray.Length)
                        {
                            setSprite();
                        }
                    }
                }
            }
        }

        protected void setColliders()
        {
            for (int i = 0 ,iLen = m_vecColliderInfo.Count; i < iLen; i++)
            {
                // Finds the first preset that starts after the frame; the entry before it covers
                // the frame. With presets at 0, 5 and 10 and frame 7, entry 1 is used. If no
                // preset starts after the frame, positions stay as last set.
                if (m_vecColliderInfo[i].index > m_Index)
                {
                    int realIndex = i < 1 ? 0 : i - 1;

                    // Colliders are moved only when the chosen preset changes.
                    if (m_iBefInfoIndex != realIndex)
                    {
                        m_iBefInfoIndex = realIndex;
                        ColliderPosInfo curInfo = m_vecColliderInfo[realIndex];

                        for(int j = 0, jLen = m_vecTfColliders.Count; j < jLen; j++)
                        {
                            int Posindex = j;

                            // Colliders beyond a preset's list reuse its last position.
                            if (curInfo.collidersPos.Count <= j)
                            {
                                Posindex = curInfo.collidersPos.Count - 1;
                            }

                            m_vecTfColliders[j].localPosition = curInfo.collidersPos[Posindex];
                        }
                    }
                    break;
                }
            }
        }
    }
}
