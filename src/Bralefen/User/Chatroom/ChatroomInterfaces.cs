using Bralefen.Types;

namespace Bralefen.User.Chatroom
{
    /// <summary>
    /// Takes notices to show in a game's chat.
    /// </summary>
    public interface INotification
    {
        void AddChatMessage(ThemeChat chatMessage);
    }

    public interface IPublisher
    {
        void Publish(ChannelId channelId, object topic);
    }

    public interface ISubscriber
    {
        void Subscribe(ChannelId channelId);
        void UnSubscribe(ChannelId channelId);
    }
}
