using System.Collections.Generic;
using Bralefen.Common;
using Bralefen.Types;
using Bralefen.User.Admin;
using LanvaNix.Protocols;

namespace Bralefen.User.Message
{
    public delegate void ReceiveICCWhisperHandler(List<TalkData> whisperData);

    /// <summary>
    /// The user's side of the message service: talks sent to and received from other users.
    /// Talks that arrive are kept in whisperData until a listener takes them.
    /// </summary>
    public class MessageClient
    {
        private IUserClientSealed m_userClient;

        public MessageClient(IUserClientSealed userClient)
        {
            m_userClient = userClient;
            whisperData = new List<TalkData>();
            serviceMasterInfo = new ServiceMasterInfo();
            muteInfo = new MuteInfo();
        }

        public event ReceiveICCWhisperHandler OnReceiveICCWhisperEvent;

        public List<TalkData> whisperData { get; private set; }

        public ServiceMasterInfo serviceMasterInfo { get; private set; }

        public MuteInfo muteInfo { get; private set; }

        public void SendCommand(Command command)
        {
            m_userClient.SendCommandToService(ServiceType.MESSAGE, command);
        }

        /// <summary>
        /// A REQUEST_TALK from the service carries a talk to this user.
        /// </summary>
        public void OnCommand(Command command)
        {
            if ((byte)MessageCommandType.REQUEST_TALK != command.type)
            {
                return;
            }
            whisperData.Add(command.ReadObject<TalkData>());
            if (null != OnReceiveICCWhisperEvent)
            {
                OnReceiveICCWhisperEvent(whisperData);
            }
        }
    }

    /// <summary>
    /// The user's friends, as far as the chatroom asks about them.
    /// </summary>
    public class FriendListModel
    {
    }
}
