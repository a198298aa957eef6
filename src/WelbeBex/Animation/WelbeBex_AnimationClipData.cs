using UnityEngine;

namespace WelbeBex
{
    /// <summary>
    /// One clip: its frames and how to play them.
    /// </summary>
    public class WelbeBex_AnimationClipData
    {
        public Sprite[] Sprites;
        public int FPS;
        public bool Loop;
        /// <summary>
        /// A clip that does not loop hides its renderer after the last frame.
        /// </summary>
        public bool HideWhenEnd;
    }
}
