using System;
using Bralefen.Common;
using Bralefen.Types;
using Bralefen.User;
using Bralefen.User.Message;

namespace Bralefen.User
{
    /// <summary>
    /// IUserClient 為使用者介面。<br/>
    /// 注意！若使用者還未跟 User Server 連線，則應該<br/>
    /// 所有的 client 數量必須一致，有些跟 base 有相依的 client 在不知道 base 的數量而先跟 baser 連線是會有風險的。<br/>
    /// 因此等 DoConnect 後，把所有的 client 都設好的時候，才呼叫 ConnectToBase，因此 客戶端 沒有 OnConnectedToBase
    /// </summary>
    public interface IUserClient
    {
        /// <summary>
        /// 主執行程序
        /// </summary>
        void MainProcess();

        /// <summary>
        /// 連線到使用者伺服器
        /// </summary>
        void Connect(ConnectParameters parameters);

        /// <summary>
        /// 解除user server與base server的連線
        /// </summary>
        void Disconnect();

        /// <summary>
        /// The result is answered through IUserClientCallbacks.OnFoundThemes.
        /// </summary>
        void FindThemes(string gameName);
        /// <summary>
        /// The result is answered through IUserClientCallbacks.OnReplyCareerStats.
        /// </summary>
        void QueryCareerStats(string gameName);
        /// <summary>
        /// The result is answered through OnReplyWebPage or OnReplyLcEncode, both of which carry
        /// the WebPageKind back.
        /// </summary>
        void LaunchWebPage(WebPageKind kind, uint flag);
        void SetExceptionHandler(ExceptionHandler handler);
        /// <summary>
        /// Call this from the owning code, not from inside a service client's callback, so that no
        /// client is destroyed while its own callback is still running.
        /// </summary>
        void DestroyAllServiceClient();

        /// <summary>
        /// 取得連線至 Base 成功後，會發生的自動刷錢資訊。
        /// </summary>
        /// <param name="refill">refill</param>
        /// <returns>bool</returns>
        bool TakeDailyRefillResult(ref DailyRefillResult refill);

        // 以下 factory
        /// <summary>
        /// 建立遊戲 Client
        /// </summary>
        IGameClient CreateGameClient(IGameClientCallbacks callbacks);

        /// <summary>
        /// 建立指定 type 的 Service Client
        /// </summary>
        IServiceClientForUser CreateServiceClient(ServiceType type, CommandHandler handler);

        // boolean functions
        bool IsUnconnected();
        bool IsConnecting();
        bool IsConnected();
        bool IsDisconnecting();
        bool IsDisconnected();
        bool IsActive();

        bool IsServiceEnabled(ServiceType type);

        /// <summary>
        /// The base connection is opened only after all clients are created, because some clients
        /// depend on knowing the client count first.
        /// </summary>
        void SendCommandToBase(Command command);

        MessageClient messageClient { get; }

        string userName { get; }
        string nickname { get; }
        AccountId accountId { get; }

        uint GetNetworkQuality();

        /// <summary>
        /// get 持有金額
        /// </summary>
        int money { get; }
        /// <summary>
        /// get 幣別
        /// </summary>
        CurrencyType currency { get; }
        UserProfile userProfile { get; }
        UserStatus userStatus { get; }

        bool DirectlyConnectToBase { get; set; }

        ConnectParameters connectParameters { get; }
        UserDisconnectReason disconnectReason { get; }
        AccessDenyReason accessDenyReason { get; }

        WebDomainType comeFromDomain { get; }

        string GameList { get; }

        int AllowedLoginFlagByGroupName { get; set; }

        /// <summary>
        /// 設置遊戲名，與遊戲 ID，GameClient 的相關 Proxy 會要求設置此值，由於 UserClient 範圍很大，所以若要讓他限縮只給相關的 Proxy 使用，讓 Proxy 透過呼叫(AncestorInterfaceClient).SetGameNameAndID()來使 UserClient 設置此值就可以使用
        /// </summary>
        /// <param name="sGameName"></param>
        /// <param name="iGameID"></param>
        void SetGameNameAndID(String sGameName, short iGameID);
    } // interface IUserClient
} // namespace Bralefen.User
