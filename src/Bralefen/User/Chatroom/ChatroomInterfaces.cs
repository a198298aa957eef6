using Bralefen.Types;

namespace Bralefen.User.Chatroom
{
    /// <summary>
    /// Takes notices to show in a game's chat.
    /// </summary>
    public interface INotification
    {
    }

    public interface IPublisher
    {
        void Publish(ChannelId channelId, object topic);
    }

    public interface ISubscriber
    {
    }
}
