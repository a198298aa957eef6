using System.Collections.Generic;
using Utility;
using WelbeBex.Data;

namespace WelbeBex
{
    /// <summary>
    /// What the five bonus controllers share: one running bonus per seat, shown by a bonus notice
    /// at the seat (the full notice for the local player, the pinned one for others). The notice
    /// adds up the bonus's win, and ending it pays the local player. A seat's fort stays locked
    /// while its bonus runs.
    /// </summary>
    public abstract class WelbeBex_BonusControllerBase
    {
        /// <summary>
        /// Seconds the notice shows the final win before it ends and pays.
        /// </summary>
        protected const float END_DELAY = 2.5f;

        protected class Bonus
        {
            public int Player;
            public int Bet;
            public int Win;
            /// <summary>
            /// The whole win when the server gives it in advance.
            /// </summary>
            public int Total;
            /// <summary>
            /// Shots made, their replies come, and the state the last reply carried.
            /// </summary>
            public int Count;
            public int Replies;
            public int State;
            public bool Busy;
            public bool IsLocal;
            public float EndTime;
            public FishBase Fish;
            public BonusNotification Notice;
            public UTask Task;
        }

        protected WelbeBex_FortSystem m_FortSystem;
        protected Bonus[] m_Bonus = new Bonus[4];

        private readonly BonusNotification.ENUM_NOTIFICATION m_Notification;
        private readonly Fort.ENUM_LOCK_STATUS m_Lock;

        protected WelbeBex_BonusControllerBase(WelbeBex_FortSystem fortSystem, BonusNotification.ENUM_NOTIFICATION notification, Fort.ENUM_LOCK_STATUS lockStatus)
        {
            m_FortSystem = fortSystem;
            m_Notification = notification;
            m_Lock = lockStatus;
        }

        /// <summary>
        /// Starts the seat's bonus with the win it already has; a bonus still running there ends
        /// first.
        /// </summary>
        protected Bonus Begin(int playerID, int bet, int initWin, bool isLocal, FishBase fish)
        {
            if (Find(playerID) != null)
                Finish(m_Bonus[playerID], 0f);

            Bonus bonus = new Bonus();
            bonus.Player = playerID;
            bonus.Bet = bet;
            bonus.Win = initWin;
            bonus.IsLocal = isLocal;
            bonus.Fish = fish;
            bonus.Notice = isLocal ? SingletonMono<GameNotifier>.Instance.CreateBonusNotification(playerID, m_Notification)
                : SingletonMono<GameNotifier>.Instance.CreateSyncBonusNotification(playerID, m_Notification);
            m_Bonus[playerID] = bonus;
            if (m_Lock != Fort.ENUM_LOCK_STATUS.LOCK_NONE)
                m_FortSystem.GetFort(playerID).Lock(m_Lock);
            return bonus;
        }

        /// <summary>
        /// The seat's running bonus, or null.
        /// </summary>
        protected Bonus Find(int playerID)
        {
            return (playerID >= 0 && playerID < m_Bonus.Length) ? m_Bonus[playerID] : null;
        }

        /// <summary>
        /// The fish a bonus shot killed (held by the kill) are caught now, and their win is added.
        /// </summary>
        protected List<FishBase> Catch(Bonus bonus, List<DieResult> dieResults, int bet)
        {
            List<FishBase> caught = new List<FishBase>();
            if (dieResults == null)
                return caught;
            for (int i = 0; i < dieResults.Count; i++)
            {
                bonus.Win += bet * dieResults[i].m_FishNowOdds;
                FishBase fish = WelbeBex_FishSystem.Instance.GetFishInScene(dieResults[i].m_FishSID, false, false);
                if (fish != null)
                {
                    fish.OnGet();
                    caught.Add(fish);
                }
            }
            if (bonus.Win > 0 && IsShown(bonus.Notice))
                bonus.Notice.SetValue(bonus.Win);
            return caught;
        }

        /// <summary>
        /// The bonus is over: the fort unlocks, the notice shows the win and after the delay ends,
        /// which pays it to the local player.
        /// </summary>
        protected void Finish(Bonus bonus, float delay)
        {
            if (bonus == null || m_Bonus[bonus.Player] != bonus)
                return;
            m_Bonus[bonus.Player] = null;
            if (bonus.Task != null && bonus.Task.Running)
                bonus.Task.Stop();
            if (m_Lock != Fort.ENUM_LOCK_STATUS.LOCK_NONE)
                m_FortSystem.GetFort(bonus.Player).Unlock(m_Lock);
            OnFinished(bonus);

            BonusNotification notice = bonus.Notice;
            if (!IsShown(notice))
                return;
            notice.SetValue(bonus.Win);
            if (delay <= 0f)
                notice.End();
            else
                DoTweenExtension.DelayCall(delay, () => { if (IsShown(notice)) notice.End(); });
        }

        /// <summary>
        /// A subclass puts its own things back (fish, cannon, menus) when a bonus ends.
        /// </summary>
        protected virtual void OnFinished(Bonus bonus)
        {
        }

        /// <summary>
        /// Every running bonus ends now and pays what it has won.
        /// </summary>
        public void Cleanup()
        {
            for (int i = 0; i < m_Bonus.Length; i++)
                Finish(m_Bonus[i], 0f);
        }

        /// <summary>
        /// The seat is gone: its bonus is dropped (its notice goes with the seat's panel).
        /// </summary>
        public void Cleanup(int playerID)
        {
            Bonus bonus = Find(playerID);
            if (bonus == null)
                return;
            bonus.Notice = null;
            Finish(bonus, 0f);
        }

        private static bool IsShown(BonusNotification notice)
        {
            return notice != null && notice.gameObject.activeInHierarchy;
        }
    }
}
