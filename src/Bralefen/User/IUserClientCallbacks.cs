using System;
using System.Collections.Generic;
using Bralefen.Types;

namespace Bralefen.User
{
    /// <summary>
    /// 由於 OnDisconnected 的時候，需要 IUserClient 刪除一些 service client
    /// 在 IUserClient 裏碰觸刪除 service client 的過程是不安全的，因為不清楚呼叫 delegate 的來源
    /// 是否為自己建立的 service client，因此讓這一段動作交給程式碼呼叫自己本身的類別來做刪除這
    /// 一段。
    /// 
    /// 另外這樣做又避免了一段程式碼在移除一個 service client 時，那又是另外一個 service client
    /// 的 callback 被觸發。避免死掉這個 callback 之後某些尚未執行的程式碼問題。
    /// </summary>
    public interface IUserClientCallbacks
    {
        void OnConnected();
        void OnConnectFailed(ReconnectParameters parameters);
        /// <summary>
        /// The implementer, not IUserClient, removes service clients here, because the caller of
        /// this callback may be one of those clients.
        /// </summary>
        void OnDisconnected();
        void OnAccessDenied();
        void OnFoundThemes(List<ThemeInfo> themes);
        void OnReplyWebPage(string url, WebPageKind kind);
        void OnReplyLcEncode(string lc, WebPageKind kind, bool isWebFrame);
        void OnReplyCareerStats(CareerStats status);
        void OnMoneyChanged(int money);
        /// <summary>
        /// Matching OnTransferMoney's final/add naming, money reads as the resulting balance and
        /// addMoney as the change, for example 500 and 200 after a balance of 300.
        /// </summary>
        void OnMoneyAdded(int money, int addMoney);
        void OnLiveMoneyAdded(int money, int addMoney);
        void OnTransferMoney(int iFinalMoney, int iAddMoney, int iTransferMoneyType);
        void OnServiceEvent(ServiceEvent serviceEvent);
        void OnOtherCmd(UInt32 protocol, string args);
        void OnS4RJP(Int32 Jp1, Int32 Jp2, Int32 Jp3, Int32 Jp4);
        void BoardS4RJP(Int32 Jp1, Int32 Jp2, Int32 Jp3, Int32 Jp4);
        void OnGJP(Int32 m_iThemeID, int m_iJPType, Int32 m_iJackpot);
        void BoardGJP(Int32 m_iThemeID, int m_iJPType, Int32 m_iJackpot);
    } // interface IUserClientCallbacks
} // namespace Bralefen.User
