using System.Collections.Generic;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    /// <summary>
    /// Clips by group (a fish tag, a cannon, a UI part) and name. A clip's frames are the sprites
    /// "WelbeBex/GROUP_NAME_0" to "_N" under Resources, loaded once.
    /// </summary>
    public class WelbeBex_AnimationDatabase : SingletonMono<WelbeBex_AnimationDatabase>
    {
        public int m_FrameCount = 8;
        public int m_FPS = 12;

        private Dictionary<string, WelbeBex_AnimationClipData> m_Clips = new Dictionary<string, WelbeBex_AnimationClipData>();

        public WelbeBex_AnimationClipData GetAnimationClip(string group, string clipName)
        {
            string key = group + "_" + clipName;
            WelbeBex_AnimationClipData clip;
            if (m_Clips.TryGetValue(key, out clip))
                return clip;

            clip = new WelbeBex_AnimationClipData();
            clip.FPS = m_FPS;
            clip.Loop = true;
            clip.Sprites = new Sprite[m_FrameCount];
            for (int i = 0; i < m_FrameCount; i++)
                clip.Sprites[i] = Resources.Load<Sprite>("WelbeBex/" + key + "_" + i);
            m_Clips.Add(key, clip);
            return clip;
        }
    }
}
