using UnityEngine;

namespace lannelio
{
    /// <summary>
    /// The global sound settings that SoundManager hands on. Update keeps the AudioSources of the
    /// object given to Initialize at the effect volume and mute.
    /// </summary>
    public static class SoundPlayer
    {
        public static float globalSoundVolumn = 1f;
        public static float globalMusicVolumn = 1f;
        public static bool globalSoundMute = false;
        public static bool globalMusicMute = false;
        private static AudioSource[] s_Sources = new AudioSource[0];

        public static void Initialize(GameObject host)
        {
            s_Sources = host != null ? host.GetComponents<AudioSource>() : new AudioSource[0];
        }

        public static void Update()
        {
            foreach (AudioSource source in s_Sources)
            {
                if (source != null)
                {
                    source.volume = globalSoundVolumn;
                    source.mute = globalSoundMute;
                }
            }
        }
    }
}
