using System.Collections.Generic;
using WelbeBex.Data;

namespace WelbeBex
{
    /// <summary>
    /// The bomb crab bonus of each seat, started when a blast with the bomb state kills the crab.
    /// The crab swims to a spot and bursts: its bomb (bullet code: seat, bomb, bomb, burst number
    /// from 1) catches the fish around it. While the server's reply keeps the bomb state the crab
    /// bursts again at the next spot; then it goes and the notice pays the crab and every burst.
    /// Another seat's bursts are shown the same way, their blasts coming from the server, in
    /// whichever order the burst and its reply arrive.
    /// </summary>
    public class WelbeBex_BombBonusController : WelbeBex_BonusControllerBase
    {
        public WelbeBex_BombBonusController(WelbeBex_FortSystem fortSystem)
            : base(fortSystem, BonusNotification.ENUM_NOTIFICATION.BOMB, Fort.ENUM_LOCK_STATUS.LOCK_BOMB)
        {
        }

        public static int BulletCode(int playerID, int burst)
        {
            return BulletHelper.Code(playerID, (int)ENUM_CANNON_TYPE.CANNON_BOMB, (int)ENUM_BULLET_TYPE.BULLET_BOMB, burst);
        }

        public void CreateBomb(BombFish fish, int playerID, int bet, int initWin)
        {
            Start(Begin(playerID, bet, initWin, true, fish));
        }

        public void CreateSyncBomb(BombFish fish, int playerID, int bet, int initWin)
        {
            Start(Begin(playerID, bet, initWin, false, fish));
        }

        private void Start(Bonus bonus)
        {
            BombFish fish = bonus.Fish as BombFish;
            if (fish == null || fish.transform == null)
            {
                Finish(bonus, END_DELAY);
                return;
            }
            bonus.State = (int)ENUM_BONUS_STATE.BONUS_BOMB_CRAB;
            fish.onAttack = crab => Burst(bonus, crab);
            fish.ToggleBombRange(true);
            Next(bonus);
        }

        /// <summary>
        /// The crab swims to its next spot, or the bonus ends when the server says so.
        /// </summary>
        private void Next(Bonus bonus)
        {
            BombFish fish = bonus.Fish as BombFish;
            if (bonus.State != (int)ENUM_BONUS_STATE.BONUS_BOMB_CRAB || fish.transform == null)
            {
                Finish(bonus, END_DELAY);
                return;
            }
            bonus.Busy = true;
            if (!bonus.IsLocal)
                m_FortSystem.OnCreateBullet(BulletCode(bonus.Player, bonus.Count + 1));
            fish.BombMove(bonus.Count);
        }

        private void Burst(Bonus bonus, BombFish fish)
        {
            if (Find(bonus.Player) != bonus)
                return;
            bonus.Busy = false;
            bonus.Count++;
            int code = BulletCode(bonus.Player, bonus.Count);
            Bomb bomb = bonus.IsLocal ? m_FortSystem.SpawnLocalBomb(code) : m_FortSystem.SpawnRemoteBomb(code);
            bomb.transform.position = fish.transform.position;
            bomb.Move();
            if (bonus.Replies >= bonus.Count)
                Next(bonus);
        }

        public void UpdateState(int bulletCode, List<DieResult> dieResults, sbyte playerState, int bet)
        {
            Bonus bonus = Find(BulletHelper.Decode(bulletCode)[0]);
            if (bonus == null)
                return;
            bonus.Replies++;
            bonus.State = playerState;
            Catch(bonus, dieResults, bet);
            if (!bonus.Busy && bonus.Replies >= bonus.Count)
                Next(bonus);
        }

        protected override void OnFinished(Bonus bonus)
        {
            BombFish fish = bonus.Fish as BombFish;
            if (fish != null && fish.transform != null)
            {
                fish.onAttack = null;
                fish.BombEnd();
            }
        }
    }
}
