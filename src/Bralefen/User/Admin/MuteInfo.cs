/*
 * Tracks a mute deadline and a separate timed loud state, each as a cached flag paired with an
 * ExpiredTime. SetMute and SetLoud raise the flag only if the new time has not already expired.
 * The isMute and isLoud getters clear the flag once they see that time has passed, so a lapsed
 * state stays off until it is set again.
 */
using System;

using Ishtar;
using Bralefen.Types;

namespace Bralefen.User.Admin
{
    public class MuteInfo
    {
        private bool m_isMute = false;
        private bool m_isLoud = false;

        private ExpiredTime m_loudExpiredTime = new ExpiredTime();

        public MuteInfo()
        {
            muteByMaster = String.Empty;
            muteMessage = new ThemeChat();
        }

        public ExpiredTime deadline { private set; get; }

        public string muteByMaster { set; get; }

        public void SetMute(ExpiredTime deadline)
        {
            this.deadline = deadline;
            m_isMute = !deadline.IsExpired();
        }

        public ThemeChat muteMessage { set; get; }

        public ThemeChat unmuteMessage
        {
            get { return ThemeChat.CreateSystemMessage(ChatType.ANNOUNCE, "禁言期限已到，解除禁言。", ThemeId.INVALID); }
        }

        internal void ResetMute()
        {
            m_isMute = false;
            muteByMaster = String.Empty;
        }

        public bool isMute
        {
            get
            {
                // deadline stays null until SetMute runs; the && short-circuit reads it only while
                // m_isMute is true, and only SetMute can make that flag true.
                if( m_isMute && deadline.IsExpired() )
                    m_isMute = false;

                return m_isMute;
            }
        }

        public void SetLoud(uint durationInMillisecond)
        {
            m_loudExpiredTime = new ExpiredTime(durationInMillisecond);
            m_isLoud = !m_loudExpiredTime.IsExpired();
        }

        public void ResetLoud()
        {
            m_isLoud = false;
        }

        public bool isLoud
        {
            get
            {
                if( m_isLoud && m_loudExpiredTime.IsExpired() )
                    m_isLoud = false;

                return m_isLoud;
            }
        }
    }
}
