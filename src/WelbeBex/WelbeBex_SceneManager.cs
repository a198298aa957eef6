using DG.Tweening;
using UnityEngine;

namespace WelbeBex
{
    /// <summary>
    /// The level's sea: the children "scene_0", "scene_1"... of this object are the backgrounds,
    /// one shown at a time.
    /// </summary>
    public class WelbeBex_SceneManager : MonoBehaviour
    {
        private const float FADE_TIME = 1f;

        private int m_Current = -1;

        /// <summary>
        /// Shows the scene at once.
        /// </summary>
        public void LoadScene(int sceneID)
        {
            Transform next = transform.Find("scene_" + sceneID);
            if (next == null)
            {
                Utility.Debug.Log("SceneManager - not found the scene: " + sceneID, Utility.Debug.ENUM_LOG_MODE.WARNING);
                return;
            }
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.SetActive(transform.GetChild(i) == next);
            SetAlpha(next, 1f);
            m_Current = sceneID;
        }

        /// <summary>
        /// Fades the scene in over the one shown, which goes when the fade ends.
        /// </summary>
        public void FadeScene(int sceneID)
        {
            Transform next = transform.Find("scene_" + sceneID);
            SpriteRenderer sr = next != null ? next.GetComponent<SpriteRenderer>() : null;
            if (sr == null || sceneID == m_Current)
            {
                LoadScene(sceneID);
                return;
            }
            next.gameObject.SetActive(true);
            next.SetAsLastSibling();
            SetAlpha(next, 0f);
            m_Current = sceneID;
            sr.DOFade(1f, FADE_TIME).OnComplete(() =>
            {
                if (m_Current == sceneID)
                    LoadScene(sceneID);
            });
        }

        private static void SetAlpha(Transform scene, float alpha)
        {
            SpriteRenderer sr = scene.GetComponent<SpriteRenderer>();
            if (sr == null)
                return;
            Color color = sr.color;
            color.a = alpha;
            sr.color = color;
        }
    }
}
