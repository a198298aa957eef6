using UnityEngine;

namespace Utility
{
    public static class AutoScreenSize
    {
        /// <summary>
        /// The game is laid out for 1280 x 720. A screen narrower than 16:9 gives a scale below 1
        /// (4:3 gives 0.75); a wider one keeps 1.
        /// </summary>
        public static float ScreenScale()
        {
            if (Screen.width <= 0 || Screen.height <= 0)
                return 1f;
            float aspect = (float)Screen.width / Screen.height;
            return Mathf.Min(1f, aspect / (1280f / 720f));
        }
    }
}
