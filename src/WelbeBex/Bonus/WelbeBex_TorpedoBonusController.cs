using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;
using WelbeBex.Data;
using WelbeBex.Effect;

namespace WelbeBex
{
    /// <summary>
    /// The torpedo crab bonus of each seat, started when a blast with the torpedo state kills the
    /// crab. The crab swims to its seat's fort and raises its launcher; the local player then aims
    /// TORPEDO_COUNT torpedoes with touches (those not aimed within AIM_TIME seconds go by
    /// themselves). Each torpedo (bullet code: seat, torpedo, torpedo, its number from 1) is shown
    /// to the other seats as a shot, falls and blows up the fish around where it fell. When every
    /// torpedo's reply is in, the crab goes and the notice pays it and the torpedoes' fish.
    /// </summary>
    public class WelbeBex_TorpedoBonusController : WelbeBex_BonusControllerBase
    {
        public const int TORPEDO_COUNT = 3;
        private const int AIM_TIME = 10;
        private const float READY_TIME = 2f;
        private const float EXPLODE_TIME = 1.5f;
        private const float FORT_DISTANCE = 150f;

        private readonly Vector2[] AUTO_TARGETS = { new Vector2(0f, 0f), new Vector2(-300f, 100f), new Vector2(300f, -100f) };

        public WelbeBex_TorpedoBonusController(WelbeBex_FortSystem fortSystem)
            : base(fortSystem, BonusNotification.ENUM_NOTIFICATION.TORPIDO, Fort.ENUM_LOCK_STATUS.LOCK_TORPEDO)
        {
        }

        public static int BulletCode(int playerID, int torpedo)
        {
            return BulletHelper.Code(playerID, (int)ENUM_CANNON_TYPE.CANNON_TORPEDO, (int)ENUM_BULLET_TYPE.BULLET_TORPEDO, torpedo);
        }

        public void CreateTorpedo(TorpedoFish fish, int playerID, int bet, int initWin)
        {
            Bonus bonus = Begin(playerID, bet, initWin, true, fish);
            if (Ready(bonus))
            {
                bonus.Task = new UTask(Aim(bonus));
                m_FortSystem.GetFort(playerID).StartTimer(AIM_TIME, OnAimTimeout);
            }
        }

        public void CreateSyncTorpedo(TorpedoFish fish, int playerID, int bet, int initWin)
        {
            Ready(Begin(playerID, bet, initWin, false, fish));
        }

        /// <summary>
        /// The crab goes in front of its seat's fort, facing the sea.
        /// </summary>
        private bool Ready(Bonus bonus)
        {
            TorpedoFish fish = bonus.Fish as TorpedoFish;
            if (fish == null || fish.transform == null)
            {
                Finish(bonus, END_DELAY);
                return false;
            }
            Transform fort = m_FortSystem.GetFort(bonus.Player).transform;
            fish.Move(fort.position + fort.up * FORT_DISTANCE, fort.rotation);
            return true;
        }

        /// <summary>
        /// Each new touch once the launcher is up aims a torpedo.
        /// </summary>
        private IEnumerator Aim(Bonus bonus)
        {
            yield return new WaitForSeconds(READY_TIME);
            WelbeBex_InputManager input = SingletonMono<WelbeBex_InputManager>.Instance;
            bool wasTouch = input.isTouch;
            while (bonus.Count < TORPEDO_COUNT)
            {
                if (input.isTouch && !wasTouch)
                    m_FortSystem.PlayerShootTorpedo(input.touchPosition);
                wasTouch = input.isTouch;
                yield return null;
            }
        }

        private void OnAimTimeout(int playerID)
        {
            Bonus bonus = Find(playerID);
            while (bonus != null && bonus.IsLocal && bonus.Count < TORPEDO_COUNT)
                Shoot(AUTO_TARGETS[bonus.Count % AUTO_TARGETS.Length]);
        }

        /// <summary>
        /// The local player's next torpedo at a point of the sea (world units, the screen's centre
        /// at 0, 0).
        /// </summary>
        public void Shoot(Vector2 screenPos)
        {
            Bonus bonus = null;
            for (int i = 0; i < m_Bonus.Length && bonus == null; i++)
                if (m_Bonus[i] != null && m_Bonus[i].IsLocal)
                    bonus = m_Bonus[i];
            if (bonus == null || bonus.Count >= TORPEDO_COUNT)
                return;
            bonus.Count++;
            int code = BulletCode(bonus.Player, bonus.Count);
            SingletonMono<WelbeBex_MainGame>.Instance.Send_shoot_req(0, ENUM_CANNON_TYPE.CANNON_TORPEDO, ENUM_BULLET_TYPE.BULLET_TORPEDO, code, screenPos, -1);
            SingletonMono<WelbeBex_EffectManager>.Instance.CreateTorpedoDown(screenPos, true);
            DoTweenExtension.DelayCall(EXPLODE_TIME, () =>
            {
                if (Find(bonus.Player) == bonus)
                    m_FortSystem.SpawnLocalTorpedo(code, screenPos);
            });
        }

        /// <summary>
        /// Another seat's torpedo falls where it was aimed; its blast comes from the server.
        /// </summary>
        public void SyncShoot(int bulletCode, Vector2 position)
        {
            Bonus bonus = Find(BulletHelper.Decode(bulletCode)[0]);
            if (bonus == null)
                return;
            bonus.Count++;
            SingletonMono<WelbeBex_EffectManager>.Instance.CreateTorpedoDown(position, false);
        }

        public void UpdateState(int bulletCode, List<DieResult> dieResults, int bet)
        {
            Bonus bonus = Find(BulletHelper.Decode(bulletCode)[0]);
            if (bonus == null)
                return;
            bonus.Replies++;
            Catch(bonus, dieResults, bet);
            if (bonus.Replies >= TORPEDO_COUNT)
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
