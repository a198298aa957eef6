using System.Collections.Generic;
using Utility;
using WelbeBex.Data;
using WelbeBex.Effect;

namespace WelbeBex
{
    /// <summary>
    /// The electric jellyfish bonus of each seat, started when a blast with the electric state kills
    /// the jellyfish. After DISCHARGE_TIME the jellyfish discharges once: its shot (bullet code: seat,
    /// electric, electric, and the serial of the bullet that killed it) strikes the fish around it.
    /// The struck fish light up and are caught when the reply comes, then the jellyfish goes and the
    /// notice pays it and the fish.
    /// </summary>
    public class WelbeBex_ElectricBonusController : WelbeBex_BonusControllerBase
    {
        private const float DISCHARGE_TIME = 1.5f;

        public WelbeBex_ElectricBonusController(WelbeBex_FortSystem fortSystem)
            : base(fortSystem, BonusNotification.ENUM_NOTIFICATION.ELECTRIC, Fort.ENUM_LOCK_STATUS.LOCK_ELECTRIC)
        {
        }

        public void CreateElectric(ElectricJellyFish fish, int playerID, int bet, int bulletCode, int initWin)
        {
            Start(Begin(playerID, bet, initWin, true, fish), bulletCode);
        }

        public void CreateSyncElectric(ElectricJellyFish fish, int playerID, int bet, int bulletCode, int initWin)
        {
            Start(Begin(playerID, bet, initWin, false, fish), bulletCode);
        }

        private void Start(Bonus bonus, int killCode)
        {
            if (bonus.Fish == null || bonus.Fish.transform == null)
            {
                Finish(bonus, END_DELAY);
                return;
            }
            int code = BulletHelper.Code(bonus.Player, (int)ENUM_CANNON_TYPE.CANNON_ELECTRIC, (int)ENUM_BULLET_TYPE.BULLET_ELECTRIC, BulletHelper.Decode(killCode)[3]);
            if (!bonus.IsLocal)
                m_FortSystem.OnCreateBullet(code);
            bonus.Fish.ApplyEffect(ENUM_FISH_EFFECT_TYPE.LIGHTING);
            DoTweenExtension.DelayCall(DISCHARGE_TIME, () => Discharge(bonus, code));
        }

        private void Discharge(Bonus bonus, int code)
        {
            if (Find(bonus.Player) != bonus || bonus.Fish.transform == null)
                return;
            SingletonMono<WelbeBex_EffectManager>.Instance.CreateElectricBall(bonus.Fish.transform.position);
            Electric electric = bonus.IsLocal ? m_FortSystem.SpawnLocalElectric(code) : m_FortSystem.SpawnRemoteElectric(code);
            electric.transform.position = bonus.Fish.transform.position;
            electric.Move();
        }

        public void UpdateState(int bulletCode, List<DieResult> dieResults, int bet)
        {
            Bonus bonus = Find(BulletHelper.Decode(bulletCode)[0]);
            if (bonus == null)
                return;
            List<FishBase> caught = Catch(bonus, dieResults, bet);
            for (int i = 0; i < caught.Count; i++)
            {
                caught[i].ApplyEffect(ENUM_FISH_EFFECT_TYPE.LIGHTING);
                SingletonMono<WelbeBex_EffectManager>.Instance.CreateFishLightingBall(caught[i].transform.position);
            }
            Finish(bonus, END_DELAY);
        }

        protected override void OnFinished(Bonus bonus)
        {
            BonusFishBase fish = bonus.Fish as BonusFishBase;
            if (fish != null && fish.transform != null)
                fish.Die();
        }
    }
}
