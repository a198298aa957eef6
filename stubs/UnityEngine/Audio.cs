// Part of the stand-in for the engine (UnityEngine): AudioSource, AudioClip, AudioListener. They hold their values and log what they would play.

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        bool m_playing, m_paused;
        float m_start;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        // Playing until stopped, or until the clip's length has run out when it does not loop.
        public bool isPlaying
        {
            get { return m_playing && !m_paused && (loop || clip != null && Time.time - m_start < clip.length); }
        }
        public void Play() { Play(0UL); }
        public void Play(ulong delay)
        {
            m_playing = true; m_paused = false; m_start = Time.time;
            Debug.Log("AudioSource play " + (clip != null ? clip.name : "(no clip)") + (loop ? " loop" : "") + (mute ? " muted" : "") + " volume " + volume.ToString("0.##"));
        }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            Debug.Log("AudioSource one shot " + (c != null ? c.name : "(no clip)") + (mute ? " muted" : "") + " volume " + (volume * volumeScale).ToString("0.##"));
        }
        public void Stop() { m_playing = false; m_paused = false; }
        public void Pause() { if (m_playing) m_paused = true; }
        public void UnPause() { m_paused = false; }
    }
}
