using DG.Tweening;
using UnityEngine;

namespace Utility
{
    public static class DoTweenExtension
    {
        /// <summary>
        /// Calls back after the delay, as an empty tween, so DOTween.KillAll drops it with the
        /// other tweens. With ignoreTimeScale the delay is given in real seconds at the current
        /// time scale.
        /// </summary>
        public static Tween DelayCall(float delay, TweenCallback callback, bool ignoreTimeScale = false)
        {
            if (ignoreTimeScale && Time.timeScale > 0f)
                delay *= Time.timeScale;
            return DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
        }
    }
}
