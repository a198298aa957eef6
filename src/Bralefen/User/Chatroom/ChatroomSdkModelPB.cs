/*
 * Lets the UI subscribe to, unsubscribe from and publish on guild channels through the
 * `GuildEntity` created by `EnableChatroom`; each call does nothing until that entity exists.
 * Published text passes `VerifyMessage` and is echoed locally with its channel id, but it is not
 * added to the repeat history.
 */
using System;
using Ishtar;
using Bralefen.Types;
using Bralefen.Common;
using Bralefen.Protocols;

namespace Bralefen.User.Chatroom
{
    public partial class ChatroomSdkModel
    {
        public void SubscribeChannel(ChannelId channelId)
        {
            if (this.guildEntity != null) 
            {
                this.guildEntity.Subscribe(channelId);
            }
        }

        public void UnSubscribeChannel(ChannelId channelId)
        {
            if (this.guildEntity != null) 
            {
                this.guildEntity.UnSubscribe(channelId);
            }
        }

        public void PublishChannel(ChannelId channelId, Color color, byte emotion, string message)
        {
            if (this.guildEntity != null && VerifyMessage(message)) 
            {
                ThemeChat topic = new ThemeChat(this.userClient.nickname, color, emotion, ChatType.MESSAGE, message, this.gameClient.themeId);
                this.guildEntity.Publish(channelId, topic);
                this.AddChatMessage(topic, channelId);
            }
        }

        public void SendChannelCommand(Command cmd)
        {
            // The command is wrapped before the check; if the game has been left, it is dropped
            // silently.
            Command command = new Command((byte)UserToGameCommandType.GAME_PASS_OPERATION, cmd);

            if (this.gameClient.IsLeft())
            {
                return;
            }

            this.userClient.SendPassCommandToGame(this.gameClient.gameIndex, command);
        }

        /// <summary>
        /// Called by `GuildEntity` for incoming topics and queued tagged with the channel they
        /// arrived on.
        /// </summary>
        public void OnReceiveChannelMessage(ChannelId channelId, ThemeChat chatMessage)
        {
            AddChatMessage(chatMessage, channelId);
        }
    }
}
