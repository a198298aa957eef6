/*
 * Validates outgoing chat text and routes it to one of several destinations: the game theme
 * chatroom, a friend or message-service whisper, or a game-master whisper. Every accepted message
 * is echoed into the local chat queue and recorded for repeat detection. Sending, mute handling
 * and system notices all share the `enabled` flag, the mute info and the recent-message list.
 * `EnableChatroom` must run before anything is queued, because `AddChatMessage` drops everything
 * while disabled. `GuildEntity` keeps the set of subscribed channels and turns subscribe,
 * unsubscribe and publish calls into commands that the model passes to the game.
 */
using Bralefen.Common;
using Bralefen.Protocols;
using Bralefen.Serialization;
using Bralefen.Types;
using Bralefen.User.Detail;
using Bralefen.User.Message;
using LanvaNix.Protocols;
using Ishtar;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Bralefen.User.Chatroom
{
    public partial class ChatroomSdkModel : INotification
    {
        public bool enabled { get; private set; }

        public bool muted
        {
            // A null mute info reads as not muted rather than throwing.
            get { return this.m_muteinfo != null ? this.m_muteinfo.isMute : false; }
        }

        /// <summary>
        /// Shared by sending, server mute commands and the mute and unmute notices; `ResetMute` and
        /// `SetMute` change it in place rather than replacing it.
        /// </summary>
        private Bralefen.User.Admin.MuteInfo m_muteinfo = new Bralefen.User.Admin.MuteInfo();
        private Bralefen.User.Admin.ServiceMasterInfo m_serviceMasterInfo = new Bralefen.User.Admin.ServiceMasterInfo();
        /// <summary>
        /// Rate-limit window for outgoing chat, renewed by `IsChatTooFast` each time a message
        /// passes that check.
        /// </summary>
        private ExpiredTime m_sendDeadline = new ExpiredTime();

        private IUserClientSealed userClient { get; set; }
        private IGameClient gameClient { get; set; }

        public string receiverNickname { get; set; }

        private GuildEntity guildEntity { get; set; }

        public ChatroomSdkModel(IUserClientSealed userClient, IGameClient gameClient)
        {
            this.userClient = userClient;
            this.gameClient = gameClient;

            // `enabled` is still false here, so a mute restored at construction sets the mute
            // state but queues no notice.
            this.InitialMute();
        }

        /// <summary>
        /// Counts characters above 255 as two bytes and the rest as one, and rejects totals over
        /// 255. For example, 128 CJK characters give 256 (too long), while 127 CJK characters plus
        /// one ASCII letter give 255 (accepted).
        /// </summary>
        private static bool IsMessageTooLong(string message)
        {
            int byteCount = 0;

            for (int i = 0; i < message.Length; i++)
            {
                byteCount += (message[i] > 255) ? 2 : 1;
            }

            return 255 < byteCount;
        }

        /// <summary>
        /// Builds a case-insensitive alternation pattern on every call and reports a match anywhere
        /// in the text, so a listed term inside a longer word also counts.
        /// </summary>
        private static bool IsContainProfanity(string message)
        {
            string forbiddenWordsStr = @"屙|幹|屎|尿|掯|屌|操|淦|FUCK|SHIT|E04|TMD|BITCH|PENIS|SUCK|BLOW\sJOB|KISS\sMY\sASS|(Ｆ|ｆ)(Ｕ|ｕ)(Ｃ|ｃ)(Ｋ|ｋ)|(Ｓ|ｓ)(Ｈ|ｈ)(Ｉ|ｉ)(Ｔ|ｔ)|爛鳥|覽叫|陽具|夢遺|龜頭|摸咪咪|小穴|姦一姦|仆街|老母|臭西|你娘|(奶|婊)子|(濕|溼)了|(殺|啥)小|陰(莖|道|唇|蒂|毛)|爽(你|妳)|(騎|插|姦)(你|妳|您|汝|我|他|她|它|牠|祂)|陰(莖|道|唇|蒂|毛)|靠杯|(靠|哭)爸|(雞|機)(叭|掰|巴|雞)|來(爽|插)我|(強|輪|雞|再|我)姦|姦(淫|殺|暴)|淫(水|濕|汁|穴|洞)|(愛|精)液|肉(棒|壺)|乳(頭|暈)|臭(雞|機)|(他|她)(媽|奶奶)的|ㄊ(ㄇ|ㄋㄋ)ㄉ|ㄐㄅ|ㄍ(ㄢ|ㄋ)|媽(的)?B|欠(人)?騎";
            Regex rule = new Regex(forbiddenWordsStr,RegexOptions.IgnoreCase);
            return rule.IsMatch(message);
        }

        /// <summary>
        /// Converts the server-side mute deadline into a remaining duration. The seconds are
        /// truncated by the `uint` cast, so 90.7 s becomes 90. A deadline already in the past
        /// leaves the user unmuted.
        /// </summary>
        private void InitialMute()
        {
            Bralefen.Types.UserStatus userStatus = this.userClient.userStatus;
            if (userStatus.isMute)
            {
                DateTime muteDeadline = userStatus.muteDeadline;
                TimeSpan t = muteDeadline - DateTime.Now;
                if (0.0 < t.TotalSeconds)
                {
                    Mute((uint)t.TotalSeconds);
                }
            }
        }

        /// <summary>
        /// Calling this twice has no further effect. Each enable creates a fresh `GuildEntity` with
        /// no channels.
        /// </summary>
        public void EnableChatroom()
        {
            if (this.enabled)
            {
                return;
            }

            this.guildEntity = new GuildEntity(this);
            // Must be set before the buffered whispers below are replayed, since `AddChatMessage`
            // discards messages while disabled.
            this.enabled = true;

            MessageClient messageClient = this.userClient.messageClient;
            messageClient.OnReceiveICCWhisperEvent += this.OnReceiveICCWhisper;
            
            // Whispers that arrived before the handler was attached are drained here.
            // `OnReceiveICCWhisper` removes them from this same list.
            List<TalkData> whisperData = messageClient.whisperData;
            if (0 < whisperData.Count)
            {
                OnReceiveICCWhisper(whisperData);
            }
        }

        public void DisableChatroom()
        {
            if (!this.enabled)
            {
                return;
            }

            this.userClient.messageClient.OnReceiveICCWhisperEvent -= this.OnReceiveICCWhisper;

            // Sends an unsubscribe command for every channel. The entity stays referenced but no
            // longer has any channels.
            this.guildEntity.Dispose();
            this.enabled = false;
        }

        public void SendMessage(Bralefen.Types.Color color, byte emotion, string message)
        {
            if (!this.enabled)
            {
                return;
            }

            // Public chat is sent under the user's own nickname.
            this.SendChatroomMessage(color, emotion, message, userClient.nickname, ChatType.MESSAGE, UserToThemeChatroomCommandType.CHAT_MESSAGE);
        }

        /// <summary>
        /// Whisper overload: the last argument is the target nickname, not the sender.
        /// </summary>
        public void SendMessage(byte emotion, string message, string nickname)
        {
            if (!this.enabled)
            {
                return;
            }

            this.SendThemeWhisperMessage(emotion, message, nickname);
        }

        /// <summary>
        /// The message is shown locally and recorded before it is sent. If the game has already
        /// been left, `SendChatroomCommand` returns silently, yet the local echo remains.
        /// </summary>
        private void SendChatroomMessage(Bralefen.Types.Color color, byte emotion, string message, string nickname, ChatType messageType, UserToThemeChatroomCommandType commandType)
        {
            if (!VerifyMessage(message))
            {
                return;
            }

            ThemeChat themeChat = new ThemeChat(nickname, color, emotion, messageType, message);
            themeChat.sendFromMe = true;

            this.SaveSentMessage(message);
            this.AddChatMessage(themeChat);

            // The chat command is nested inside a game pass-through command by
            // `SendChatroomCommand`.
            Command sendCommand = new Command((byte)commandType, themeChat);
            this.SendChatroomCommand(sendCommand);
        }

        /// <summary>
        /// Every send path runs this order of checks. Expired history is pruned first so the repeat
        /// check only sees recent text. The mute check comes before the empty check, so even a
        /// blank message shows the mute notice. The rate window is renewed as soon as a message
        /// reaches that check, even if the repeat or profanity check then rejects it.
        /// </summary>
        private bool VerifyMessage(string message)
        {
            this.MaintainSentMessage();

            if (m_muteinfo.isMute)
            {
                AddMuteMessage();
                return false;
            }

            // Only this local copy is trimmed; callers keep their own argument.
            message = message.Trim();
            if (0 == message.Length)
            {
                return false;
            }

            if (IsMessageTooLong(message))
            {
                this.AddSystemMessage("您的發言過長，請減少發言字數。");
                return false;
            }

            if (this.IsChatTooFast())
            {
                this.AddSystemMessage("請勿快速發話。");
                return false;
            }

            if (this.IsRepeatMessage(message))
            {
                this.AddSystemMessage("請勿重複發言。");
                return false;
            }

            if (IsContainProfanity(message))
            {
                this.AddSystemMessage("您的發言中有不雅的字句。");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes only the leading run of expired entries. Every entry gets the same 5000 ms
        /// lifetime and entries are appended in send order, so they expire front to back.
        /// </summary>
        private void MaintainSentMessage()
        {
            int cleanNum = 0;
            foreach (var sentMessage in this.m_recentChats)
            {
                if (!sentMessage.expired)
                {
                    break;
                }

                ++cleanNum;
            }

            if (0 < cleanNum)
            {
                this.m_recentChats.RemoveRange(0, cleanNum);
            }
        }

        /// <summary>
        /// Passing renews a 500 ms window, so a second message within 500 ms of the last accepted
        /// one is refused.
        /// </summary>
        private bool IsChatTooFast()
        {
            if (this.m_sendDeadline.IsExpired())
            {
                this.m_sendDeadline = new ExpiredTime(500);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Exact, case-sensitive comparison against unexpired sends only; the same text is allowed
        /// again once its 5 s entry expires.
        /// </summary>
        private bool IsRepeatMessage(string message)
        {
            foreach (var sentMessage in this.m_recentChats)
            {
                if (sentMessage.expired)
                {
                    continue;
                }

                if (sentMessage.message == message)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// System notices use `ThemeId.INVALID` and, like all queued chat, are dropped while
        /// disabled.
        /// </summary>
        private void AddSystemMessage(string message)
        {
            if (!this.enabled)
            {
                return;
            }

            AddChatMessage(ThemeChat.CreateSystemMessage(ChatType.ANNOUNCE, message, ThemeId.INVALID));
        }

        private void SaveSentMessage(string message)
        {
            SentChatMessage sentMessage = new SentChatMessage(message);
            this.m_recentChats.Add(sentMessage);
        }

        private void SendChatroomCommand(Command command)
        {
            if (this.gameClient.IsLeft())
            {
                return;
            }

            // Wraps the chatroom command so the user client can forward it to the game identified
            // by `gameIndex`.
            Command sendCommand = new Command((byte)UserToGameCommandType.GAME_PASS_OPERATION, command);
            this.userClient.SendPassCommandToGame(this.gameClient.gameIndex, sendCommand);
        }

        /// <summary>
        /// Both lookups run before the routing. Destinations are tried in order: a nickname
        /// matching the game-master pattern, a friend, a message-service whisper partner, and
        /// finally a chatroom whisper sent through the game.
        /// </summary>
        private void SendThemeWhisperMessage(byte emotion, string message, string nickname)
        {
            FriendData_IG friendData = FindFriendData(nickname);
            FriendData_IG iccWhisper = this.FindICCWhisper(nickname);

            if (IsMaster(nickname))
            {
                this.SendMasterMessage(nickname, message);
            }
            else if (null != friendData)
            {
                this.SendICCMessage(Bralefen.Types.Color.RED, emotion, message, friendData, ChatType.WHISPER, MessageUserToServiceCommandType.GAME_THEME_WHISPER);
            }
            else if (null != iccWhisper)
            {
                this.SendICCMessage(Bralefen.Types.Color.RED, emotion, message, iccWhisper, ChatType.WHISPER, MessageUserToServiceCommandType.GAME_THEME_WHISPER);
            }
            else
            {
                this.SendChatroomMessage(Bralefen.Types.Color.RED, emotion, message, nickname, ChatType.WHISPER, UserToThemeChatroomCommandType.WHISPER_MESSAGE);
            }
        }
    }

    /// <summary>
    /// One entry in the recent-send history. It expires 5000 ms after creation and is then ignored
    /// by the repeat check and pruned by `MaintainSentMessage`.
    /// </summary>
    class SentChatMessage
    {
        private ExpiredTime time { get; set; }
                                 
        public string message { get; private set; }
        public bool expired { get { return this.time.IsExpired(); } }

        public SentChatMessage(string message)
        {
            this.time = new ExpiredTime(5000);
            this.message = message;
        }
    }

    /// <summary>
    /// Keeps the set of channels the user is subscribed to and sends subscribe, unsubscribe and
    /// publish commands through the owning model. Incoming topics are handed back to the model
    /// tagged with their channel.
    /// </summary>
    public class GuildEntity : IPublisher, ISubscriber
    {
        private ChatroomSdkModel m_model;
        private HashSet<ChannelId> m_channels;

        public GuildEntity(ChatroomSdkModel model)
        {
            m_model = model;
            m_channels = new HashSet<ChannelId>();
        }

        public void Dispose()
        {
            // Iterates a copy because `UnSubscribe` removes from `m_channels`, and changing a
            // `HashSet` during `foreach` throws.
            foreach (var channelId in new List<ChannelId>(m_channels))
            {
                UnSubscribe(channelId);
            }

            m_channels = new HashSet<ChannelId>();
        }

        #region IPublisher

        /// <summary>
        /// Publishing to a channel not in the set sends nothing and only logs an error. The command
        /// body is the channel id followed by the topic.
        /// </summary>
        public void Publish(ChannelId channelId, object topic)
        {
            if (m_channels.Contains(channelId))
            {
                Command command = new Command((byte)GameToUserChannelCommandType.CHANNEL_PUBLISH);
                command.WriteObject(channelId);
                command.WriteObject(topic);

                m_model.SendChannelCommand(command);
            }
            else
            {
                Tracer.WriteError("Publish to unsubscribed channel #" + channelId.ToString());
            }
        }

        #endregion

        #region ISubscriber

        /// <summary>
        /// A duplicate subscribe logs a warning and sends no second command.
        /// </summary>
        public void Subscribe(ChannelId channelId)
        {
            if (false == m_channels.Contains(channelId))
            {
                m_channels.Add(channelId);

                Command command = new Command((byte)GameToUserChannelCommandType.CHANNEL_SUBSCRIBE, channelId);
                m_model.SendChannelCommand(command);
            }
            else
            {
                Tracer.WriteWarn("Already subscribe to channel #" + channelId.ToString());
            }
        }

        public void UnSubscribe(ChannelId channelId)
        {
            if (m_channels.Contains(channelId))
            {
                m_channels.Remove(channelId);

                Command command = new Command((byte)GameToUserChannelCommandType.CHANNEL_UNSUBSCRIBE, channelId);
                m_model.SendChannelCommand(command);
            }
            else
            {
                Tracer.WriteError("Unsubscribe to unsubscribed channel #" + channelId.ToString());
            }
        }

        #endregion

        #region Notification

        public void OnNotifyTopic(ChannelId channelId, object topic)
        {
            // The `as` cast passes null for any topic that is not a `ThemeChat`, and that null is
            // then queued.
            m_model.OnReceiveChannelMessage(channelId, topic as ThemeChat);
        }

        #endregion
    }
}
