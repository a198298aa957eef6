using UnityEngine;

namespace Utility
{
    /// <summary>
    /// One component of type T per scene. Instance finds the one in the scene, or makes a host object
    /// for it on first use when the scene has none.
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        protected virtual void OnDestroy()
        {
            if ((object)_instance == this)
                _instance = null;
        }
    }
}
