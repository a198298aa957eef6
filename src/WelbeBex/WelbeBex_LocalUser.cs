using WelbeBex.Event;
using WelbeBex.UI;

namespace WelbeBex
{
    /// <summary>
    /// The local player: seat, credit and bet. Each shot costs the bet; every win posted as
    /// EVENT_LOCAL_PLAYER_CREDIT_CHANGED (its param is the amount won) adds to the credit. The seat's
    /// credit and bet labels follow.
    /// </summary>
    public class WelbeBex_LocalUser : IEventListener
    {
        private int[] m_BetTable = new int[] { 1 };
        private int m_BetIndex;
        private int m_MinGate;
        private int m_MaxGate;

        public int ID;
        public int Credit;

        public WelbeBex_LocalUser()
        {
            WelbeBex_EventSystem.Instance.RegisterEvent(ENUM_EVENT_ID.EVENT_LOCAL_PLAYER_CREDIT_CHANGED, this);
        }

        public int Bet
        {
            get { return m_BetTable[m_BetIndex]; }
        }

        /// <summary>
        /// The bets the theme allows (the first is used) and the credit a player must stay within;
        /// a max gate of 0 or less sets no upper bound.
        /// </summary>
        public void AssignBetTable(int[] betTable, int minGate, int maxGate)
        {
            if (betTable != null && betTable.Length > 0)
                m_BetTable = betTable;
            m_BetIndex = 0;
            m_MinGate = minGate;
            m_MaxGate = maxGate;
        }

        /// <summary>
        /// Below 0 when the credit is under the min gate, above 0 when it is over the max gate,
        /// else 0.
        /// </summary>
        public int CheckUserMoneyGate()
        {
            if (Credit < m_MinGate)
                return -1;
            if (m_MaxGate > 0 && Credit > m_MaxGate)
                return 1;
            return 0;
        }

        /// <summary>
        /// True when the credit pays one more bet.
        /// </summary>
        public bool CheckUserMoney()
        {
            return Credit >= Bet;
        }

        public void CostUserCredit()
        {
            Credit -= Bet;
            SyncUserCredit();
        }

        public void SyncUserCredit()
        {
            WelbeBex_UISystem ui = WelbeBex_UISystem.Instance;
            if (ui != null)
            {
                ui.SetUIPlayer_Credit(ID, Credit);
                ui.SetUIPlayer_Bet(ID, Bet);
            }
        }

        public void OnEvent(ENUM_EVENT_ID evt, object sender, object param)
        {
            if (evt != ENUM_EVENT_ID.EVENT_LOCAL_PLAYER_CREDIT_CHANGED)
                return;
            Credit += (int)param;
            SyncUserCredit();
            WelbeBex_UISystem ui = WelbeBex_UISystem.Instance;
            if (ui != null && ui.GetUIPlayer(ID) != null)
                ui.GetUIPlayer(ID).CreditBeat();
        }
    }
}
