using System.Collections.Generic;
using UnityEngine;

namespace lannelio
{
    /// <summary>
    /// The sound-effect channels of SoundManager. Each channel is an AudioSource on the listener's
    /// object (on this object until init is called); the id that PlaySound returns is the channel's
    /// index. A channel plays at the effect volume plus the offset it was started with.
    /// </summary>
    public class SoundControl : MonoBehaviour
    {
        private readonly List<AudioSource> m_Channels = new List<AudioSource>();
        private readonly List<float> m_Offsets = new List<float>();
        private GameObject m_Host;
        private float m_fSoundVolume = 1f;
        private bool m_bSoundMute = false;
        private bool m_bPause = false;

        /// <summary>
        /// Moves the channels to the listener's object; the old ones are dropped.
        /// </summary>
        public void init(AudioListener audioListener)
        {
            foreach (AudioSource channel in m_Channels)
            {
                if (channel != null)
                {
                    channel.Stop();
                    Destroy(channel);
                }
            }
            m_Channels.Clear();
            m_Offsets.Clear();
            m_Host = audioListener != null ? audioListener.gameObject : null;
        }

        /// <summary>
        /// Plays on the first channel that is not busy, or on a new one.
        /// </summary>
        public int PlaySound(AudioClip audioClip, float volume_offset, bool bLoop)
        {
            int nID = 0;
            while (nID < m_Channels.Count && m_Channels[nID] != null && (m_Channels[nID].isPlaying || m_bPause && m_Channels[nID].clip != null))
            {
                nID++;
            }
            return PlaySound(nID, audioClip, volume_offset, bLoop);
        }

        public int PlaySound(int nID, AudioClip audioClip, float volume_offset, bool bLoop)
        {
            if (nID < 0 || audioClip == null)
            {
                return -1;
            }
            AudioSource channel = _GetChannel(nID);
            channel.Stop();
            channel.clip = audioClip;
            channel.loop = bLoop;
            channel.mute = m_bSoundMute;
            m_Offsets[nID] = volume_offset;
            channel.volume = Mathf.Clamp01(m_fSoundVolume + volume_offset);
            if (!m_bPause)
            {
                channel.Play();
            }
            return nID;
        }

        public void Stop(int nID)
        {
            if (_IsChannel(nID))
            {
                m_Channels[nID].Stop();
                m_Channels[nID].clip = null;
            }
        }

        public void StopAllSound()
        {
            for (int i = 0; i < m_Channels.Count; i++)
            {
                Stop(i);
            }
        }

        /// <summary>
        /// Pausing holds every channel that has a clip; resuming plays them on.
        /// </summary>
        public void SetPause(bool bPause)
        {
            if (m_bPause == bPause)
            {
                return;
            }
            m_bPause = bPause;
            foreach (AudioSource channel in m_Channels)
            {
                if (channel == null || channel.clip == null)
                {
                    continue;
                }
                if (bPause)
                {
                    channel.Pause();
                }
                else
                {
                    channel.UnPause();
                }
            }
        }

        public void SetSoundVolume(float volume)
        {
            m_fSoundVolume = volume;
            for (int i = 0; i < m_Channels.Count; i++)
            {
                if (m_Channels[i] != null)
                {
                    m_Channels[i].volume = Mathf.Clamp01(m_fSoundVolume + m_Offsets[i]);
                }
            }
        }

        public void SetSoundMute(bool bMute)
        {
            m_bSoundMute = bMute;
            foreach (AudioSource channel in m_Channels)
            {
                if (channel != null)
                {
                    channel.mute = bMute;
                }
            }
        }

        /// <summary>
        /// Sets one channel's own volume; it holds until the effect volume changes.
        /// </summary>
        public void SetSoundVolumeByOrder(int iID, float volume)
        {
            if (_IsChannel(iID))
            {
                m_Channels[iID].volume = Mathf.Clamp01(volume);
                m_Offsets[iID] = m_Channels[iID].volume - m_fSoundVolume;
            }
        }

        public float GetSoundVolumeByOrder(int iID)
        {
            return _IsChannel(iID) ? m_Channels[iID].volume : 0f;
        }

        public bool GetSoundIsPlayingByOrder(int iID)
        {
            return _IsChannel(iID) && m_Channels[iID].isPlaying;
        }

        private bool _IsChannel(int nID)
        {
            return nID >= 0 && nID < m_Channels.Count && m_Channels[nID] != null;
        }

        /// <summary>
        /// Makes channels up to nID; a channel lost with its object is made again.
        /// </summary>
        private AudioSource _GetChannel(int nID)
        {
            while (m_Channels.Count <= nID)
            {
                m_Channels.Add(null);
                m_Offsets.Add(0f);
            }
            if (m_Channels[nID] == null)
            {
                GameObject host = m_Host != null ? m_Host : gameObject;
                AudioSource channel = host.AddComponent<AudioSource>();
                channel.playOnAwake = false;
                m_Channels[nID] = channel;
            }
            return m_Channels[nID];
        }
    }
}
