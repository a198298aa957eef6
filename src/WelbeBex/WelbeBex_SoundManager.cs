using System.Collections.Generic;
using UnityEngine;
using Utility;

namespace WelbeBex
{
    /// <summary>
    /// The game's music and sound effects. Clips are "WelbeBex/Sound/ID" under Resources. An effect
    /// played with an order goes to that order's channel, replacing what it played, so
    /// StopSoundByOrder can end it (a looping one, say); effects without an order just play once.
    /// A volume offset is added to full volume, so -0.25 plays other players' sounds softer.
    /// </summary>
    public class WelbeBex_SoundManager : SingletonMono<WelbeBex_SoundManager>
    {
        private AudioSource m_Music;
        private AudioSource m_OneShot;
        private Dictionary<int, AudioSource> m_Channels = new Dictionary<int, AudioSource>();
        private bool m_MusicMute;
        private bool m_SoundMute;

        public void PlayBGM(ENUM_BGM_ID id)
        {
            if (m_Music == null)
                m_Music = gameObject.AddComponent<AudioSource>();
            m_Music.clip = Resources.Load<AudioClip>("WelbeBex/Sound/" + id);
            m_Music.loop = true;
            m_Music.mute = m_MusicMute;
            m_Music.Play();
        }

        /// <summary>
        /// A looping effect has no order of its own to be stopped by, so it takes order -1.
        /// </summary>
        public void PlaySFX(ENUM_SFX_ID id, float volumeOffset = 0f, bool loop = false)
        {
            if (loop)
            {
                PlaySFX(id, -1, volumeOffset, true);
                return;
            }
            if (m_OneShot == null)
                m_OneShot = gameObject.AddComponent<AudioSource>();
            m_OneShot.mute = m_SoundMute;
            m_OneShot.PlayOneShot(Clip(id), Mathf.Clamp01(1f + volumeOffset));
        }

        public void PlaySFX(ENUM_SFX_ID id, int order, float volumeOffset = 0f, bool loop = false)
        {
            AudioSource source;
            if (!m_Channels.TryGetValue(order, out source))
            {
                source = gameObject.AddComponent<AudioSource>();
                m_Channels.Add(order, source);
            }
            source.clip = Clip(id);
            source.loop = loop;
            source.volume = Mathf.Clamp01(1f + volumeOffset);
            source.mute = m_SoundMute;
            source.Play();
        }

        public void StopSoundByOrder(int order)
        {
            AudioSource source;
            if (m_Channels.TryGetValue(order, out source))
                source.Stop();
        }

        /// <summary>
        /// Stops every effect; with stopMusic the music too.
        /// </summary>
        public void StopSound(bool stopMusic)
        {
            foreach (AudioSource source in m_Channels.Values)
                source.Stop();
            if (m_OneShot != null)
                m_OneShot.Stop();
            if (stopMusic)
                StopMusic();
        }

        public void StopMusic()
        {
            if (m_Music != null)
                m_Music.Stop();
        }

        public void SetMute(bool musicMute, bool soundMute)
        {
            m_MusicMute = musicMute;
            m_SoundMute = soundMute;
            if (m_Music != null)
                m_Music.mute = musicMute;
            if (m_OneShot != null)
                m_OneShot.mute = soundMute;
            foreach (AudioSource source in m_Channels.Values)
                source.mute = soundMute;
        }

        private static AudioClip Clip(ENUM_SFX_ID id)
        {
            return Resources.Load<AudioClip>("WelbeBex/Sound/" + id);
        }
    }
}
