/*
 * Keeps a service master's working state as OFFLINE, ONLINE or BUSY; a new instance starts OFFLINE
 * because m_state holds the enum's zero value. StartService moves any state to ONLINE and
 * EndService moves any state to OFFLINE. StratBusy is allowed only from ONLINE and EndBusy only
 * from BUSY; otherwise each logs a warning through Tracer and changes nothing.
 */
using Ishtar;

namespace Bralefen.User.Admin
{
    public class ServiceMasterInfo
    {
        private enum WorkingState : uint
        {
            OFFLINE = 0,
            ONLINE = 1,
            BUSY = 2,
        }

        private WorkingState m_state;

        public ServiceMasterInfo()
        {
        }

        public string busyMessage { private set; get; }

        public string name { private set; get; }

        public void StartService(string masterName)
        {
            name = masterName;
            m_state = WorkingState.ONLINE;
        }

        /// <summary>
        /// name and busyMessage keep their last values after this call.
        /// </summary>
        public void EndService()
        {
            m_state = WorkingState.OFFLINE;
        }

        /// <summary>
        /// BUSY still counts as ready, so only OFFLINE returns false.
        /// </summary>
        public bool isReady
        {
            get { return m_state == WorkingState.ONLINE || WorkingState.BUSY == m_state; }
        }

        public bool isBusy
        {
            get { return WorkingState.BUSY == m_state; }
        }

        public void StratBusy(string busyMessage)
        {
            if( m_state != WorkingState.ONLINE )
            {
                Tracer.WriteWarn("無法設定到忙碌狀態，可能GM還未上線。 WorkingState:" + m_state);
                return;
            }

            m_state = WorkingState.BUSY;
            this.busyMessage = busyMessage;
        }

        public void EndBusy()
        {
            if( m_state != WorkingState.BUSY )
            {
                Tracer.WriteWarn("無法取消忙碌狀態。 WorkingState:" + m_state);
                return;
            }

            m_state = WorkingState.ONLINE;
        }
    }
}
