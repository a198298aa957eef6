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
    }

    public interface ISubscriber
    {
    }
}
