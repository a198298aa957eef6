using UnityEngine;

namespace WelbeBex.Gun
{
    /// <summary>
    /// Flames on a fish burnt by the flame cannon. Play picks the flames' size by index (small,
    /// normal, big) from the children "fire_0" to "fire_2"; Stop puts them out.
    /// </summary>
    public class FireEffect : MonoBehaviour
    {
        public void Play(int scaleIndex)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform fire = transform.GetChild(i);
                bool on = fire.name == "fire_" + scaleIndex;
                fire.gameObject.SetActive(on);
                ParticleSystem ps = fire.GetComponent<ParticleSystem>();
                if (on && ps != null)
                    ps.Play();
            }
        }

        public void Stop()
        {
            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < systems.Length; i++)
                systems[i].Stop();
        }
    }
}
