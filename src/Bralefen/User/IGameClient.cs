using Bralefen.Common;
using Bralefen.Types;
using Bralefen.User.Chatroom;
using Bralefen.User.Ranking;

namespace Bralefen.User
{
    /// <summary>
    /// One game (theme) that the user joins through the base server; made by
    /// IUserClient.CreateGameClient.
    /// </summary>
    public interface IGameClient
    {
        uint gameIndex { get; }
        ThemeId themeId { get; }
        string themeName { get; }
        string themeTitle { get; }

        bool IsJoined();
        bool IsLeft();
        void Join(string themeName, ReleaseVersion version);
        /// <summary>
        /// The answer comes through IGameClientCallbacks.OnLeft.
        /// </summary>
        void Leave();
        /// <summary>
        /// Sent to the game only while joined.
        /// </summary>
        void SendCommand(Command command);

        ChatroomSdkModel chatroomModel { get; }
        RankingModel rankingModel { get; }
    }

    /// <summary>
    /// A game's side of the network: the game client reports joined, failed, left and each game
    /// command here, and ClientNetwork drives it (init, join, leave, money, update).
    /// </summary>
    public interface IGameClientCallbacks
    {
        /// <summary>
        /// Called when the game registers; the implementer makes its IGameClient here.
        /// </summary>
        void OnInit(IUserClient userClient, string gameName);
        string GetGameName();
        void Join(string themeName);
        void Leave();
        void SendCommand(Command command);
        void OnUpdate();

        void OnJoined();
        void OnJoinFailed();
        void OnLeft();
        void OnCommand(Command command);

        void OnMoneyChanged(int money);
        void OnMoneyAdded(int money, int addMoney);
        void OnLiveMoneyAdded(int money, int addMoney);
    }

    /// <summary>
    /// A back-end service (message, admin, ...) as seen by the user; its state comes from the
    /// base server's SERVICE_CHANGE_STATE.
    /// </summary>
    public interface IServiceClientForUser
    {
    }

    /// <summary>
    /// The part of the user client that the library's own models (chatroom, ranking) use.
    /// </summary>
    public interface IUserClientSealed : IUserClient
    {
        void SendPassCommandToGame(uint gameIndex, Command command);
        void SendCommandToService(ServiceType serviceType, Command command);
    }
}
