using System.Collections.Generic;
using UnityEngine;
using Utility;
using WelbeBex.Data;
using WelbeBex.Effect;

namespace WelbeBex
{
    /// <summary>
    /// The frozen scene bonus of each seat, started when a blast with the frozen state kills a
    /// frozen fish. The blast gives how many fish the freeze may catch and the bonus's whole odds
    /// (the frozen fish's own included). The sea shakes, up to that many ordinary fish on screen are
    /// iced and sent in one frozen blast (bullet code: seat, frozen, frozen, 1); the reply's fish are
    /// caught once their ice breaks, and the notice pays bet times the whole odds.
    /// </summary>
    public class WelbeBex_FrozenBonusController : WelbeBex_BonusControllerBase
    {
        private const float FREEZE_TIME = 1f;
        private const float ICED_TIME = 3.5f;

        public WelbeBex_FrozenBonusController(WelbeBex_FortSystem fortSystem)
            : base(fortSystem, BonusNotification.ENUM_NOTIFICATION.FROZEN, Fort.ENUM_LOCK_STATUS.LOCK_FROZEN)
        {
        }

        public static int BulletCode(int playerID)
        {
            return BulletHelper.Code(playerID, (int)ENUM_CANNON_TYPE.CANNON_FROZEN, (int)ENUM_BULLET_TYPE.BULLET_FROZEN, 1);
        }

        public void CreateFrozen(FrozenFish fish, int playerID, int bet, int totalKillFishes, int totalOdds)
        {
            Bonus bonus = Begin(playerID, bet, 0, true, fish);
            bonus.Count = totalKillFishes;
            bonus.Total = bet * totalOdds;
            SingletonMono<WelbeBex_CameraManager>.Instance.Shake(WelbeBex_CameraManager.ENUM_SHAKE_TYPE.SHAKE_BONUS_FROZEN);
            SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BONUS_FROZEN_BEGIN);
            DoTweenExtension.DelayCall(FREEZE_TIME, () => Freeze(bonus));
        }

        public void CreateSyncFrozen(FrozenFish fish, int playerID, int bet, int totalKillFishes, int totalOdds)
        {
            Bonus bonus = Begin(playerID, bet, 0, false, fish);
            bonus.Total = bet * totalOdds;
            m_FortSystem.SpawnRemoteFrozen(BulletCode(playerID));
        }

        /// <summary>
        /// Up to Count swimming ordinary fish on screen, nearest the centre first.
        /// </summary>
        private void Freeze(Bonus bonus)
        {
            if (Find(bonus.Player) != bonus)
                return;
            List<FishIdentifier> found = new List<FishIdentifier>();
            RaycastHit2D[] hits = Physics2D.CircleCastAll(Vector2.zero, 800f, Vector2.right, 0f, 1 << BulletBase.FISH_LAYER);
            for (int i = 0; i < hits.Length; i++)
            {
                Transform t = hits[i].transform;
                FishIdentifier fish = (t.parent != null && t.parent.parent != null) ? t.parent.parent.GetComponent<FishIdentifier>() : null;
                if (fish != null && !fish.isBonus && fish.fishState == FishBase.enumFishState.MOVING
                    && FishBase.IsInsideScreen(fish.transform.position) && !found.Contains(fish))
                    found.Add(fish);
            }
            found.Sort((a, b) => a.transform.position.sqrMagnitude.CompareTo(b.transform.position.sqrMagnitude));
            List<short> fishes = new List<short>();
            for (int i = 0; i < found.Count && fishes.Count < bonus.Count; i++)
                fishes.Add((short)found[i].SID);
            m_FortSystem.SpawnLocalFrozen(BulletCode(bonus.Player), fishes.ToArray());
        }

        /// <summary>
        /// The frozen fish are iced now and caught when the ice breaks.
        /// </summary>
        public void UpdateState(int bulletCode, List<DieResult> dieResults, int bet)
        {
            Bonus bonus = Find(BulletHelper.Decode(bulletCode)[0]);
            if (bonus == null)
                return;
            List<FishBase> iced = new List<FishBase>();
            for (int i = 0; dieResults != null && i < dieResults.Count; i++)
            {
                FishBase fish = WelbeBex_FishSystem.Instance.GetFishInScene(dieResults[i].m_FishSID, false, false);
                if (fish != null)
                {
                    fish.ApplyEffect(ENUM_FISH_EFFECT_TYPE.ICED);
                    iced.Add(fish);
                }
            }
            DoTweenExtension.DelayCall(ICED_TIME, () =>
            {
                if (Find(bonus.Player) != bonus)
                    return;
                SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_BONUS_FROZEN_BROKEN, bonus.IsLocal ? 0f : -0.25f);
                Catch(bonus, dieResults, bet);
                Finish(bonus, END_DELAY);
            });
        }

        /// <summary>
        /// The win is the bonus's whole odds, whatever the frozen fish were.
        /// </summary>
        protected override void OnFinished(Bonus bonus)
        {
            bonus.Win = bonus.Total;
        }
    }
}
