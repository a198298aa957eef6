using UnityEngine;

namespace WelbeBex.Effect
{
    /// <summary>
    /// The wall of bubbles that covers a change of level: Play starts its particle systems.
    /// </summary>
    public class BubbleEmitter : MonoBehaviour
    {
        public void Play()
        {
            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < systems.Length; i++)
            {
                systems[i].gameObject.SetActive(true);
                systems[i].Play();
            }
        }
    }
}
