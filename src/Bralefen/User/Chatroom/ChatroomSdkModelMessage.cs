/*
 * Holds the recent-send history and the outgoing chat queue that the UI drains with
 * `TakeChatMessage`. It also sends the message kinds that bypass the game chatroom: game-master
 * whispers go to the admin service and friend whispers to the message service. Both are checked by
 * `VerifyMessage`, echoed locally and recorded just like chatroom sends. Incoming message-service
 * whispers are queued as whisper chat.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ishtar;
using Bralefen.Types;
using Bralefen.Common;
using Bralefen.Protocols;
using Bralefen.User.Admin;
using Bralefen.User.Message;
using LanvaNix.Protocols;

namespace Bralefen.User.Chatroom
{
    public partial class ChatroomSdkModel
    {
        /// <summary>
        /// Chronological, since entries are only appended and pruned from the front.
        /// </summary>
        private List<SentChatMessage> m_recentChats = new List<SentChatMessage >();
        /// <summary>
        /// First-in, first-out: filled by `AddChatMessage` and drained by `TakeChatMessage`.
        /// </summary>
        private List<ChannelThemeChat> m_chatQueue = new List<ChannelThemeChat>();

        public FriendListModel friendModel { private get;  set; }

        private bool IsRejector(string nickname)
        {
            if (friendModel == null)
            {
                return false;
            }
            return false;
        }

        public bool IsFriend(string nickname)
        {
            FriendData_IG friend = FindFriendData(nickname);
            return null != friend;
        }

        private FriendData_IG FindFriendData(string nickname)
        {
            if (friendModel == null)
            {
                return null;
            }
            return null;
        }

        private FriendData_IG FindICCWhisper(string nickname)
        {
            if (friendModel == null)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Matches "gm" plus two digits at the start, ignoring case, and anchored only at the
        /// start. So "GM07x" matches, while "gm7" and "xgm07" do not.
        /// </summary>
        private bool IsMaster(string nickname)
        {
            string forbiddenWordsStr = @"^gm([0-9]{2})";
            Regex rule = new Regex(forbiddenWordsStr,RegexOptions.IgnoreCase);
            return rule.IsMatch(nickname);
        }

        /// <summary>
        /// Verification runs first, so the rate window is renewed even when the GM turns out to be
        /// unavailable. The loud, online and busy checks read the message client's mute and master
        /// info, not this model's fields. The GM name is compared ignoring case.
        /// </summary>
        private void SendMasterMessage(string receiver, string message)
        {
            if (!VerifyMessage(message))
            {
                return;
            }

            ServiceMasterInfo serviceMasterInfo = this.userClient.messageClient.serviceMasterInfo;
            MuteInfo muteInfo = this.userClient.messageClient.muteInfo;

            if (muteInfo.isLoud)
            {
                this.AddChatMessage(ThemeChat.CreateSystemMessage(ChatType.MASTER_ANNOUNCE, "請降低發言頻率", this.gameClient.themeId));
            }
            else if (!serviceMasterInfo.isReady || string.Compare(serviceMasterInfo.name, receiver, true) != 0)
            {
                this.AddChatMessage(ThemeChat.CreateSystemMessage(ChatType.MASTER_ANNOUNCE, "指定GM不在線上。", this.gameClient.themeId));
            }
            else if (serviceMasterInfo.isBusy)
            {
                this.AddChatMessage(ThemeChat.CreateSystemMessage(ChatType.MASTER_ANNOUNCE, serviceMasterInfo.busyMessage, this.gameClient.themeId));
            }
            else
            {
                ThemeChat themeChat = new ThemeChat(receiver, Color.RED, 0, ChatType.WHISPER, message, this.gameClient.themeId);
                themeChat.sendFromMe = true;

                this.SaveSentMessage(message);
                this.AddChatMessage(themeChat);

                UserSendMessage callMessage = new UserSendMessage();
                callMessage.nickname = receiver;
                callMessage.message = message;
                Command sendCommand = new Command((byte)AdminUserToServiceCommandType.MASTER_COMMUNICATION, callMessage);

                this.userClient.SendCommandToService(ServiceType.ADMIN, sendCommand);
            }
        }
        
        private void SendICCMessage(Bralefen.Types.Color color, byte emotion, string message, FriendData_IG receiver, ChatType chatType, MessageUserToServiceCommandType commandType)
        {
            // Checked before `VerifyMessage`, so no rate window or history entry is consumed while
            // the message service is down.
            if (!this.userClient.IsServiceEnabled(ServiceType.MESSAGE))
            {
                AddChatMessage(ThemeChat.CreateSystemMessage(ChatType.ANNOUNCE, "目前訊息伺服器未開啟，請稍後嘗試。", ThemeId.INVALID));
                return;
            }

            if (!VerifyMessage(message))
            {
                return;
            }

            // When the receiver is offline, only a notice is queued and nothing is recorded for
            // the repeat check.
            if (receiver.isOnline)
            {
                ThemeChat themeChat = new ThemeChat(receiver.bio.nickname, color, emotion, chatType, message, this.gameClient.themeId);
                themeChat.sendFromMe = true;

                this.SaveSentMessage(message);
                this.AddChatMessage(themeChat);

                TalkData talk = new TalkData();
                talk.fromUser = new UserName(this.userClient.nickname, this.userClient.accountId);
                talk.toUser = receiver.bio;
                talk.state = receiver.state;
                talk.color = 0;
                talk.content = message;

                Command sendCommand = new Command((byte)MessageCommandType.REQUEST_TALK, talk);

                this.userClient.messageClient.SendCommand(sendCommand);
            }
            else
            {
                AddChatMessage(ThemeChat.CreateSystemMessage(ChatType.ANNOUNCE,"您要密語的對象已經離線。", this.gameClient.themeId));
            }
        }

        /// <summary>
        /// Consumes the caller's list from the front, so a replayed buffer ends up empty. A null
        /// entry stops processing and leaves any later entries in the list.
        /// </summary>
        private void OnReceiveICCWhisper(List<TalkData> whisperData)
        {
            while (0 != whisperData.Count)
            {
                TalkData talk = whisperData[0];
                whisperData.RemoveAt(0);

                if (null == talk)
                {
                    return;
                }
                    ThemeChat themeChat = new ThemeChat(talk.fromUser.nickname, Color.RED, 1, ChatType.WHISPER, talk.content);
                    this.AddChatMessage(themeChat);
                
            }
        }

        public void AddChatMessage(ThemeChat chatMessage)
        {
            // Messages outside any channel are tagged with a default `ChannelId`.
            this.AddChatMessage(chatMessage, new ChannelId());
        }

        private void AddChatMessage(ThemeChat chatMessage, ChannelId channelId)
        {
            if (!this.enabled)
            {
                return;
            }

            ChannelThemeChat themeChat = new ChannelThemeChat(chatMessage, channelId);
            this.m_chatQueue.Add(themeChat);
        }

        public void ClearChatMessage()
        {
            this.m_chatQueue.Clear();
        }

        /// <summary>
        /// Returns the oldest queued message, or false with null when the queue is empty.
        /// </summary>
        public bool TakeChatMessage(out ChannelThemeChat themeChat)
        {
            if (0 >= this.m_chatQueue.Count)
            {
                themeChat = null;
                return false;
            }

            themeChat = this.m_chatQueue[0];
            this.m_chatQueue.RemoveAt(0);

            return true;
        }
    }
}
