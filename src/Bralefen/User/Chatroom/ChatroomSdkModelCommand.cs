/*
 * Handles incoming commands for the chatroom: theme-chatroom commands through `OnCommand`, and
 * message-service and admin-service commands through `OnServiceCommand`. Chat payloads are checked
 * against the expected chat type and sender before being queued. Rate-limit and mute notices
 * change the shared mute info and queue announcements. Command kinds belonging to other features
 * are logged and raise `Assert.InvalidArgument`.
 */
using Ishtar;
using Bralefen.Common;
using Bralefen.Types;
using Bralefen.Protocols;
using Bralefen.Serialization;
using Bralefen.User.Admin;


namespace Bralefen.User.Chatroom
{
	public partial class ChatroomSdkModel
	{
        #region Server to Client

        public void OnCommand(Command command)
        {
            switch ((ThemeChatroomToUserCommandType)command.type)
            {
                // Chatroom chat and whisper share one handler, which checks that the payload type
                // matches the command.
                case ThemeChatroomToUserCommandType.CHAT_MESSAGE:
                    this.OnReceiveChatroomMessage(command, ChatType.MESSAGE);
                    break;
                case ThemeChatroomToUserCommandType.WHISPER_MESSAGE:
                    this.OnReceiveChatroomMessage(command, ChatType.WHISPER);
                    break;
                case ThemeChatroomToUserCommandType.SEND_TOO_FAST:
                    this.OnReceiveSendTooFast(command);
                    break;
                case ThemeChatroomToUserCommandType.FORBID:
                    this.OnReceiveForbid(command);
                    break;
                case ThemeChatroomToUserCommandType.NOTIFY:
                    // The payload is the channel id followed by the topic and is read in that
                    // order. When no guild entity exists yet, it is left unread.
                    if (this.guildEntity != null)
                    {
                        ChannelId channelId = command.ReadObject<ChannelId>();
                        ThemeChat topic = command.ReadObject<ThemeChat>();
                        this.guildEntity.OnNotifyTopic(channelId, topic);
                    }
                    break;
                default:
                    Assert.InvalidArgument();
                    break;
            }
        }

        public void OnServiceCommand(ServiceType serviceType, Command command)
        {
            if (serviceType == ServiceType.MESSAGE)
            {
                this.OnMessageCommand(command);
            }
            else if (serviceType == ServiceType.ADMIN)
            {
                this.OnAdminCommand(command);
            }
            else
            {
                Tracer.WriteWarn(string.Format("Invalid service type {0}, command: {1} ", serviceType.ToString(), command.type));
            }
        }

        private void OnMessageCommand(Command command)
        {
            switch ((MessageServiceToUserCommandType)command.type)
            {
                // These command kinds belong to another feature; receiving them here is treated as
                // an invalid argument.
                case MessageServiceToUserCommandType.ICALLCALL_COMMAND:
                case MessageServiceToUserCommandType.FRIEND_LOGIN_NOTIFY:
                case MessageServiceToUserCommandType.FRIEND_LOGOUT_NOTIFY:
                case MessageServiceToUserCommandType.USER_GROUP_LIST:
                    Tracer.WriteVerbose(string.Format("Receive iCallCall command: {0}", command.type));
                    Assert.InvalidArgument();
                    break;
                case MessageServiceToUserCommandType.UNMUTE:
                    Tracer.WriteVerbose("User is unmuted");
                    this.m_muteinfo.ResetMute();
                    this.AddUnmuteMessage();
                    break;
                case MessageServiceToUserCommandType.MUTE_DEADLINE:
                    this.OnReceiveMuteDeadline(command);
                    break;
                // Theme chat relayed by the message service goes through the same handlers as chat
                // coming directly from the chatroom.
                case MessageServiceToUserCommandType.GAME_THEME_CHAT:
                    this.OnReceiveChatroomMessage(command, ChatType.MESSAGE);
                    break;
                case MessageServiceToUserCommandType.GAME_THEME_WHISPER:
                    this.OnReceiveChatroomMessage(command, ChatType.WHISPER);
                    break;
                case MessageServiceToUserCommandType.GAME_THEME_SEND_TOO_FAST:
                    this.OnReceiveSendTooFast(command);
                    break;
                case MessageServiceToUserCommandType.GAME_THEME_FORBID:
                    this.OnReceiveForbid(command);
                    break;
                default:
                    Tracer.WriteWarn(string.Format("Unknown command: {0}", command.type));
                    Assert.InvalidArgument();
                    break;
            }
        }

        private void OnAdminCommand(Command command)
        {
            switch ((AdminServiceToUserCommandType)command.type)
            {
                case AdminServiceToUserCommandType.RESPONSE_GAME_MASTER:
                case AdminServiceToUserCommandType.WHISPER:
                case AdminServiceToUserCommandType.MASTER_DISCONNECT:
                case AdminServiceToUserCommandType.MASTER_NOT_FOUND:
                case AdminServiceToUserCommandType.MASTER_BUSY:
                case AdminServiceToUserCommandType.MASTER_FREE:
                case AdminServiceToUserCommandType.WHISPER_MISS:
                case AdminServiceToUserCommandType.MASTER_CONNECT_USER:
                    Tracer.WriteVerbose(string.Format("Receive iCallCall command: {0}", command.type));
                    Assert.InvalidArgument();
                    break;
                case AdminServiceToUserCommandType.MASTER_MUTE_USER:
                    {
                        // Only the GM name is recorded; the mute itself is applied by a separate
                        // mute command.
                        string gmName = command.ReadString(StringType.WIDE);
                        Tracer.WriteVerbose(string.Format("User is muted by GM {0}", gmName));
                        this.m_muteinfo.muteByMaster = gmName;
                    }
                    break;
                case AdminServiceToUserCommandType.MASTER_UNMUTE_USER:
                    Tracer.WriteVerbose("User is unmuted.");
                    this.m_muteinfo.ResetMute();
                    this.AddUnmuteMessage();
                    break;
                case AdminServiceToUserCommandType.LOUD_USER:
                    Tracer.WriteVerbose(string.Format("發話頻率過高", new object[0]));
                    // Sets the loud state on this model's own mute info with a 60000 duration.
                    this.m_muteinfo.SetLoud(60000u);
                    break;
                case AdminServiceToUserCommandType.WHISPER_REJECT:
                    {
                        // The reason is read only for logging; no notice is shown to the user.
                        RejectReason reason = command.ReadObject<RejectReason>();
                        Tracer.WriteVerbose(string.Format("Whisper reject by admin reason: {0}", reason));
                    }
                    break;
                default:
                    Tracer.WriteWarn(string.Format("Unknown command: {0}", command.type));
                    Assert.InvalidArgument();
                    break;
            }
        }

        private void OnReceiveChatroomMessage(Command command, ChatType chatType)
        {
            // While disabled, the payload is not read at all.
            if (!this.enabled)
            {
                return;
            }

            ThemeChat themeChat = command.ReadObject<ThemeChat>();

            if (chatType == themeChat.type)
            {
                string sender = themeChat.nickname;
                
                // Messages from the user's own nickname are dropped, since every accepted send is
                // already echoed locally.
                if (IsValidSender(sender))
                {
                    this.AddChatMessage(themeChat);
                }
            }
            else
            {
                Tracer.WriteWarn(string.Format("Chat type error: {0}, assume: {1}", themeChat.type, chatType));
            }
        }

        private bool IsValidSender(string sender)
        {
            // A sender is rejected if the name is longer than 14 characters, equals the user's own
            // nickname, or is a rejector.
            return 14 >= sender.Length && this.userClient.nickname != sender && !this.IsRejector(sender);
        }

        private void OnReceiveSendTooFast(Command command)
        {
            ChatTooFast tooFastData= command.ReadObject<ChatTooFast>();

            // The server gives milliseconds, truncated here to whole seconds. For example, 2500
            // becomes 2 and leads to a 2000 ms mute, while 800 becomes 0 and is ignored.
            uint duration = tooFastData.duration/1000;
            if (0 < duration)
            {
                Tracer.WriteVerbose(string.Format("You was been muted for {0} secs.( quick send message )", duration));
                ExpiredTime deadline = new ExpiredTime(duration * 1000);

                m_muteinfo.SetMute(deadline);

                string announceMessage = string.Format("因為您快速發言而被禁言，解除時間為 {0}", deadline.deadline.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss"));
                // Replaces the stored mute notice so later blocked sends repeat this one.
                m_muteinfo.muteMessage = ThemeChat.CreateSystemMessage(ChatType.ANNOUNCE, announceMessage, tooFastData.themeId);

                this.AddMuteMessage();
            }
        }

        private void OnReceiveForbid(Command command)
        {
            ChatForbidData forbidData = command.ReadObject<ChatForbidData>();

            string announceMessage = string.Empty;

            // For the per-user reasons, `reservedString` is used as the other user's nickname in
            // the notice. Unknown reasons log a warning and fall back to a generic notice, so
            // exactly one announcement is queued in every case.
            switch (forbidData.reason)
            {
                case ChatForbid.USER_OFFLINE:
                    announceMessage = string.Format("使用者 {0} 不在線上", forbidData.reservedString);
                    break;
                case ChatForbid.NOT_IN_SAME_GAME_THEME:
                    announceMessage = string.Format("與使用者 {0} 不在同廳館，無法傳送訊息。", forbidData.reservedString);
                    break;
                case ChatForbid.WHISPER_IN_SAME_ROOM:
                    announceMessage = string.Format("與使用者 {0} 在同一桌內，無法傳送訊息。", forbidData.reservedString);
                    break;
                case ChatForbid.TOO_FAST:
                    announceMessage = "請勿快速發言。";
                    break;
                case ChatForbid.PROFANITY_WAS_FOUND:
                    announceMessage = "你的發言中有不雅的字句。";
                    break;
                case ChatForbid.WHISPER_SOMEONE_IN_ROOM:
                    announceMessage = string.Format("使用者 {0} 在牌局中，無法傳送訊息。", forbidData.reservedString);
                    break;
                default:
                    Tracer.WriteWarn(string.Format("Unknown chat forbid data type: {0}", forbidData.reason));
                    announceMessage = "您的訊息無法送出。";
                    break;
            }

            this.AddChatMessage(ThemeChat.CreateSystemMessage(ChatType.ANNOUNCE, announceMessage, forbidData.themeId));
        }

        private void OnReceiveMuteDeadline(Command command)
        {
            // The duration is in seconds; zero is ignored.
            uint duration = command.ReadUint32();

            if (0 < duration)
            {
                this.Mute(duration);
            }
        }

        /// <summary>
        /// Used both at construction and for server mute-deadline commands. `duration * 1000` is
        /// `uint`, so durations above 4,294,967 seconds exceed its range.
        /// </summary>
        private void Mute(uint duration)
        {
            Tracer.WriteVerbose(string.Format("You was been muted for {0} secs.( quick send message )", duration));
            ExpiredTime deadline = new ExpiredTime(duration * 1000);

            m_muteinfo.SetMute(deadline);

            string announceMessage = string.Format("您目前為被禁言狀態，解除時間為 {0}", deadline.deadline.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss"));
            m_muteinfo.muteMessage = ThemeChat.CreateSystemMessage(ChatType.ANNOUNCE, announceMessage, ThemeId.INVALID);

            this.AddMuteMessage();
        }

        /// <summary>
        /// Shown only while enabled and still muted; `VerifyMessage` calls it on each blocked send.
        /// </summary>
        private void AddMuteMessage()
        {
            if (this.enabled && this.m_muteinfo.isMute)
            {
                this.AddChatMessage(this.m_muteinfo.muteMessage);
            }
        }

        private void AddUnmuteMessage()
        {
            if (this.enabled && !this.m_muteinfo.isMute)
            {
                this.AddChatMessage(this.m_muteinfo.unmuteMessage);
            }
        }

		#endregion
	}
}
