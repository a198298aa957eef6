/*
 * Plain data holders for the scratch-card feature: whether cards can be claimed, the prize a card
 * gives, permission results for claiming one card or all cards, and a web prize agreement. Larger
 * types nest the smaller ones. ScratchCardNextCard pairs an info with a prize, and
 * ScratchCardClaimAllPermission carries the remaining info plus a list of prize categories.
 * Constructors set only a few defaults, so the other reference members, such as hintMessage, info,
 * prize, email and prizeList, start as null until assigned.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq.Expressions;
using Bralefen.Serialization;
using Bralefen.User.Finance;

namespace Bralefen.Protocols
{
    // 刮刮看是否可領取
    public class ScratchCardInfo
    {
        /// <summary>
        /// Defaults mean not a first visit and zero claimable cards, while hintMessage stays null.
        /// </summary>
        public ScratchCardInfo()
        {
            firstVisit = "NO";
            totalCards = 0;
        }

        public string firstVisit { get; set; } //(YES or NO)
        public uint totalCards   { get; set; }   // 可領取的數量
        public string hintMessage { get; set; }
    }

    public class ScratchCardPrize : PrizeInfo
    {
        public ScratchCardPrize() { isRare = false; }

        public bool isRare { get; set; }                // true: 稀有
    }

    public class ScratchCardNextCard
    {
        public ScratchCardNextCard() { }

        public ScratchCardInfo  info { get; set; }
        public ScratchCardPrize prize { get; set; }
        public string email { get; set; }
    }
    
    // 使用面板, 刮卡權限
    public class ScratchCardClaimNextPermission
    {
        /// <summary>
        /// Starts as CLAIM_OK, so a freshly built object reports permission even though info is
        /// still null.
        /// </summary>
        public ScratchCardClaimNextPermission() { result = ScratchCardPermissionType.CLAIM_OK; }

        public ScratchCardPermissionType result { get; set; }  // CLAIM_OK: 以下欄位才有資料, 否則都無資料
        public ScratchCardInfo info { get; set; }      // 刮刮卡畫面的提示信息
    }

    public class ScratchCardCategory : ScratchCardPrize
    {
        public ScratchCardCategory() { total = 0; }

        public int total                   { get; set; }       // 數量
    }

    // 刮卡權限
    public class ScratchCardClaimAllPermission
    {
        public ScratchCardClaimAllPermission() { result = ScratchCardPermissionType.CLAIM_OK; }

        public ScratchCardPermissionType result      { get; set; }      // CLAIM_OK: 以下欄位才有資料, 否則都無資料
        public ScratchCardInfo rest                  { get; set; }         // 刮刮卡畫面的提示信息
        public List<ScratchCardCategory> prizeList   { get; set; }
    }

    public class ScratchCardWebPrizeAgreement
    {
        public ScratchCardWebPrizeAgreement() { exchangeIcoin = false; }

        public bool exchangeIcoin { get; set; }
        public string email { get; set; }                // email信箱
    }
}
