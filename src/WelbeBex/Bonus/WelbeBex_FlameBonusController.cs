using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;
using WelbeBex.Award;
using WelbeBex.Data;
using WelbeBex.Effect;
using WelbeBex.UI;

namespace WelbeBex
{
    /// <summary>
    /// The flame cannon bonus of each seat, started by a blast with the flame state, which gives the
    /// flame's time (ms) and its odds so far. The flame icon flies to the seat's fort; then the local
    /// fort fires the flame cannon by itself, free, until the flame menu's countdown ends. Each flame
    /// blast's reply gives the fish burnt (their odds fly to the menu), the flame's odds now and any
    /// time won (ms). The notice pays bet times the flame's odds. While it runs the seat's flame shots
    /// carry its bullet codes: seat, flame, flame, a serial from 1.
    /// </summary>
    public class WelbeBex_FlameBonusController : WelbeBex_BonusControllerBase
    {
        /// <summary>
        /// The icon's flight to the fort, before the flame cannon takes over.
        /// </summary>
        private const float START_TIME = 5f;
        private const float LAND_TIME = 2f;

        public WelbeBex_FlameBonusController(WelbeBex_FortSystem fortSystem)
            : base(fortSystem, BonusNotification.ENUM_NOTIFICATION.FLAME, Fort.ENUM_LOCK_STATUS.LOCK_NONE)
        {
        }

        public void CreateFlame(int playerID, int bet, int bulletCode, int time, int odds)
        {
            Bonus bonus = Start(Begin(playerID, bet, bet * odds, true, null), odds);
            FlameMenu menu = WelbeBex_UISystem.Instance.GetFlameMenu();
            menu.gameObject.SetActive(true);
            menu.SetInitTime(time / 1000);
            menu.SetOdds(odds);
            menu.SetWin(bonus.Win);
            menu.PlayAnimation();
            DoTweenExtension.DelayCall(START_TIME, () =>
            {
                if (Find(playerID) != bonus)
                    return;
                Fort fort = m_FortSystem.GetFort(playerID);
                fort.ChangeCannon(ENUM_CANNON_TYPE.CANNON_FLAME);
                fort.ToggleFlameShoot(true);
                bonus.Busy = true;
                menu.PlayGoAnim();
                menu.StartFlame(playerID, OnTimeUp);
            });
        }

        /// <summary>
        /// Another seat's flame: its shots come as that seat's bullets; it ends after its time.
        /// </summary>
        public void CreateSyncFlame(int playerID, int bet, int bulletCode, int time, int odds)
        {
            Bonus bonus = Start(Begin(playerID, bet, bet * odds, false, null), odds);
            bonus.EndTime = Time.time + START_TIME + time * 0.001f;
            bonus.Task = new UTask(SyncEnd(bonus));
        }

        private Bonus Start(Bonus bonus, int odds)
        {
            bonus.Total = odds;
            m_FortSystem.GetFort(bonus.Player).ToggleFlameIcon(true);
            SingletonMono<WelbeBex_EffectManager>.Instance.CreateFlameIcon(bonus.Player);
            return bonus;
        }

        private IEnumerator SyncEnd(Bonus bonus)
        {
            while (Time.time < bonus.EndTime)
                yield return null;
            Finish(bonus, END_DELAY);
        }

        /// <summary>
        /// The countdown is over: the cannon stops at once, and flame shots still flying get
        /// LAND_TIME to land before the bonus ends.
        /// </summary>
        private void OnTimeUp(int playerID)
        {
            Bonus bonus = Find(playerID);
            if (bonus == null)
                return;
            StopCannon(bonus);
            DoTweenExtension.DelayCall(LAND_TIME, () => Finish(bonus, END_DELAY));
        }

        /// <summary>
        /// The serial for the seat's next flame shot, or -1 when no flame cannon fires for it.
        /// </summary>
        public int GetBulletCode(int playerID)
        {
            Bonus bonus = Find(playerID);
            if (bonus == null || !bonus.Busy)
                return -1;
            bonus.Count = bonus.Count % 9999 + 1;
            return bonus.Count;
        }

        public void UpdateState(int bulletCode, int playerID, List<DieResult> dieResults, sbyte playerState, short rushOdds, int rushTime)
        {
            Bonus bonus = Find(playerID);
            if (bonus == null)
                return;
            Vector3 position = m_FortSystem.GetFort(playerID).transform.position;
            for (int i = 0; dieResults != null && i < dieResults.Count; i++)
            {
                FishBase fish = WelbeBex_FishSystem.Instance.GetFishInScene(dieResults[i].m_FishSID, false, false);
                if (fish == null)
                    continue;
                position = fish.transform.position;
                fish.ApplyEffect(ENUM_FISH_EFFECT_TYPE.FIRE);
                if (bonus.IsLocal)
                    SingletonMono<WelbeBex_AwardManager>.Instance.CreateFlameOdds(playerID, dieResults[i].m_FishNowOdds, position);
            }
            if (rushTime > 0)
            {
                if (bonus.IsLocal)
                    SingletonMono<WelbeBex_AwardManager>.Instance.CreateFlameTime(playerID, rushTime, position);
                else
                    bonus.EndTime += rushTime * 0.001f;
            }
            if (rushOdds > bonus.Total)
                bonus.Total = rushOdds;
            bonus.Win = bonus.Bet * bonus.Total;
            if (bonus.IsLocal)
                WelbeBex_UISystem.Instance.GetFlameMenu().SetWin(bonus.Win);
            if (playerState != (int)ENUM_BONUS_STATE.BONUS_FLAME)
                Finish(bonus, END_DELAY);
        }

        /// <summary>
        /// The local fort goes back to its fast cannon and the menu closes.
        /// </summary>
        protected override void OnFinished(Bonus bonus)
        {
            Fort fort = m_FortSystem.GetFort(bonus.Player);
            fort.ToggleFlameIcon(false);
            bonus.Win = bonus.Bet * bonus.Total;
            if (bonus.IsLocal)
            {
                StopCannon(bonus);
                WelbeBex_UISystem.Instance.GetFlameMenu().gameObject.SetActive(false);
            }
        }

        private void StopCannon(Bonus bonus)
        {
            if (!bonus.Busy)
                return;
            bonus.Busy = false;
            Fort fort = m_FortSystem.GetFort(bonus.Player);
            fort.ToggleFlameShoot(false);
            if (fort.ActiveCannon == ENUM_CANNON_TYPE.CANNON_FLAME)
                fort.ChangeCannon(ENUM_CANNON_TYPE.CANNON_FAST);
            WelbeBex_UISystem.Instance.GetFlameMenu().StopFlame();
        }
    }
}
