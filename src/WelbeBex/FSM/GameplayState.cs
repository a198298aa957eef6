/*
 * Runs the live round: each frame it advances the fish and fort systems, and it applies server
 * messages about scripts, bullets, blasts, players and supplied fish. A blast is matched against
 * the fort system's synced bullets through its bullet code; on a match, kill_fishes kills each
 * listed fish, pays rewards through events, and starts bonus effects chosen by the blast's player
 * state. Blasts and bullets whose decoded first field equals the local user ID are skipped in the
 * broadcast handlers. A script broadcast whose first name contains "PASS" moves to NEXTLEVEL,
 * after any following "NEXT" script has been stored in the game data. Forts are unlocked on entry
 * and locked again on release.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeBex.Event;
using WelbeBex.UI;
using WelbeBex.Effect;
using WelbeBex.Data;
using WelbeBex.PathScript;

namespace WelbeBex.FSM
{
    /// <summary>
    /// State for gameplay.
    /// </summary>
    public class GameplayState : StateBase
    {
        public GameplayState(
            ENUM_GAME_STATE state,
            WelbeBex_FSM fsm,
            WelbeBex_FishSystem fishSystem,
            WelbeBex_FortSystem fortSystem,
            UI.WelbeBex_UISystem uiSystem,
            WelbeBex_LocalUser user)
            : base(state, fsm, fishSystem, fortSystem, uiSystem, user)
        {

        }

        public override void StateInitialize()
        {
            // Input focus is cleared so no fish stays targeted from an earlier round; -1 and NONE
            // mark "no fish".
            Utility.SingletonMono<WelbeBex_InputManager>.Instance.focusFishSID = -1;
            Utility.SingletonMono<WelbeBex_InputManager>.Instance.focusFishKind = FishBase.enumFishKind.NONE;            
            WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_TOGGLE_AUTO_SHOOT, this, false);
            // The flame menu timer is unpaused here and paused again in StateRelease, so it only
            // runs while this state is active.
            WelbeBex_UISystem.Instance.GetFlameMenu().PauseTime(false);

            m_LocalUser.SyncUserCredit();
            m_FishSystem.InitFishNotification();
            // Forts are unlocked on entry; the create and join states lock them on release, so
            // shooting is only possible in this state.
            m_FortSystem.UnlockAllForts();
            m_FortSystem.Reset();
        }

        public override void StateRelease()
        {
            WelbeBex_UISystem.Instance.GetFlameMenu().PauseTime(true);
            m_FortSystem.LockAllForts();
        }

        public override void StateUpdate(float deltaTime)
        {
            m_FishSystem.Update(deltaTime);
            m_FortSystem.Update(deltaTime);
        }

        public override void Cmd_broadcast_script(BroadcastData<MainScriptInfo> data)
        {
            MainScriptInfo levelScript = data.m_Datas[0];
            // The watcher gets the script name and scene ID joined by "/ ", for example "LV1/ 3".
            Utility.SingletonMono<SystemWatcher>.Instance.UpdateScriptID(levelScript.m_MainScriptName + "/ " + levelScript.m_MainScriptSceneID);

            // A second entry is stored only when its name contains "NEXT"; the values are written
            // before any state change, so ReceivedNextScriptData is already true when
            // NextLevelState starts.
            if (data.m_Datas.Count > 1)
            {
                MainScriptInfo nextScript = (MainScriptInfo)data.m_Datas[1];
                if (nextScript.m_MainScriptName.Contains("NEXT"))
                {
                    Utility.Debug.Log("NEXT LEVEL - " + nextScript.m_MainScriptName, Utility.Debug.ENUM_LOG_MODE.LOG_3);
                    Utility.SingletonMono<WelbeBex_GameData>.Instance.NextSceneID = nextScript.m_MainScriptSceneID;
                    Utility.SingletonMono<WelbeBex_GameData>.Instance.NextLevel = nextScript.m_MainScriptName;
                    Utility.SingletonMono<WelbeBex_GameData>.Instance.ReceivedNextScriptData = true;
                }
            }

            if (levelScript.m_MainScriptName.Contains("PASS"))
            {
                Utility.Debug.Log("PASS LEVEL", Utility.Debug.ENUM_LOG_MODE.LOG_3);
                m_FSM.SetState(ENUM_GAME_STATE.NEXTLEVEL);
            }
            else
            {
                // The frame value is scaled by 0.001 (12500 becomes 12.5) and passed with false,
                // unlike level creation, which passes true.
                m_FishSystem.SetServerTime(levelScript.m_MainScriptFrame * 0.001f, false);
            }
        }

        public override void Cmd_blast(BlastResultInfo blast)
        {
            // Decoded field 0 is the player, field 1 is compared with bullet types, and field 2 is
            // cast to the bullet type of each kill.
            int[] arrData = BulletHelper.Decode(blast.m_BulletCode);
            // A synced bullet means the fort system created or synced this shot, so the fish are
            // killed on screen with isLocal true and the bullet is then dropped.
            if (m_FortSystem.FindSyncBullet(blast.m_BulletCode))
            {
                kill_fishes(arrData, blast, true);
                m_FortSystem.RemoveSyncBullet(blast.m_BulletCode);
            }
            else // someone is shooting bouns-types(cannon, bomb, flame) without falling pallet
            { 
                // Without a synced bullet only bullet types up to BULLET_TYPE_LARGE pay out here,
                // and only when the die list is non-empty.
                if (arrData[1] <= (int)ENUM_BULLET_TYPE.BULLET_TYPE_LARGE
                    && blast.m_DieResultList != null && blast.m_DieResultList.Count > 0)
                {
                    int totalCount = blast.m_DieResultList.Count;
                    int bet = blast.m_Bet;
                    
                    int totalRewardGet = 0;
                    for (int i = 0; i < totalCount; i++)
                        totalRewardGet += bet * (int)blast.m_DieResultList[i].m_FishNowOdds;

                    WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_LOCAL_PLAYER_CREDIT_CHANGED, this, totalRewardGet);
                }
            }

            // update fort bonus states
            m_FortSystem.UpdateBonusState(blast);
        }

        /// <summary>
        /// Each blast also updates the fort's bonus state, whether or not its bullet was found.
        /// </summary>
        public override void Cmd_broadcast_blasts(BroadcastData<BlastResultInfo> data)
        {
            int total = data.m_Datas.Count;
            for(int i = 0; i < total; i++)
            {
                BlastResultInfo blast = data.m_Datas[i];
                if (BulletHelper.Decode(blast.m_BulletCode)[0] == m_LocalUser.ID) // ignore local player again
                    continue;

                if ( m_FortSystem.FindSyncBullet(blast.m_BulletCode) )
                {
                    int[] arrData = BulletHelper.Decode(blast.m_BulletCode);
                    // Remote blasts are killed with isLocal false, so kill_fishes posts no credit
                    // event and plays no big-fish effect for them.
                    kill_fishes(arrData, blast, false);
                    m_FortSystem.RemoveSyncBullet(blast.m_BulletCode);
                }
                else
                {
                    Utility.Debug.Log("GamePlayState - not found the bullet code: " + blast.m_BulletCode, Utility.Debug.ENUM_LOG_MODE.WARNING);
                }
    
                // update fort bonus states
                m_FortSystem.UpdateBonusState(blast);

            }
        }

        public override void Cmd_broadcast_bullets(BroadcastData<BulletInfo> data)
        {
            int total = data.m_Datas.Count;
            for (int i = 0; i < total; i++)
            {
                BulletInfo bullet = data.m_Datas[i];
                // Bullets from the local player are skipped, so only other players' shots are
                // mirrored by Cmd_SyncPlayerShoot.
                if (BulletHelper.Decode(bullet.m_BulletCode)[0] == m_LocalUser.ID) // ignore local player again
                    continue;
                m_FortSystem.Cmd_SyncPlayerShoot(bullet);
            }
        }

        public override void Cmd_broadcast_players(BroadcastData<PlayerInfo> data)
        {
            // The same player list goes to forts and UI, keeping both in step.
            m_FortSystem.Cmd_SyncPlayers(data.m_Datas);
            m_UiSystem.Cmd_SyncPlayers(data.m_Datas);
        }

        /// <summary>
        /// A failed kill (the fish is not on screen) is paid at once and skipped; the later entries
        /// and the flame bonus check below still run.
        /// </summary>
        private void kill_fishes(int[] bulletDatas, BlastResultInfo blast, bool isLocal)
        {          
            List<DieResult> dieResultList = blast.m_DieResultList;
            int total = dieResultList.Count;
            for (int i = 0; i < total; i++)
            {
                BlastData blastData = new BlastData();
                blastData.IsLocal = isLocal;
                // Decoded field 0 is used as the player index for the kill and for every bonus
                // created below.
                blastData.Player = bulletDatas[0];
                blastData.Bet = blast.m_Bet;
                blastData.Odds = dieResultList[i].m_FishNowOdds;
                blastData.BulletType = (ENUM_BULLET_TYPE)bulletDatas[2];
                blastData.BulletDirection = new Vector2(blast.m_BulletX, blast.m_BulletY);

                // kill
                FishBase fish = m_FishSystem.KillFish(dieResultList[i].m_FishSID, blastData, (ENUM_BULLET_TYPE)bulletDatas[2]);

                if (fish == null)
                {
                    // generate rewards if killing fish is failed
                    if (isLocal && (int)blastData.BulletType <= (int)ENUM_BULLET_TYPE.BULLET_TYPE_LARGE)
                        WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_LOCAL_PLAYER_CREDIT_CHANGED, this, blastData.Bet * blastData.Odds);

                    Utility.Debug.Log("Failed to kill fish: " + dieResultList[i].m_FishSID,
                            Utility.Debug.ENUM_LOG_MODE.ERROR);
                    continue;
                }

                if (isLocal)
                {
                    // The effect test depends on enum order: kinds from ORG_BUFFALO_FISH inclusive
                    // up to TREE_BLUE_FISH exclusive get the sound and effect.
                    if (fish.Info.Kind >= FishBase.enumFishKind.ORG_BUFFALO_FISH && fish.Info.Kind < FishBase.enumFishKind.TREE_BLUE_FISH)
                    {
                        Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_CATCH_BIG_FISH, 0, false);
                        Utility.SingletonMono<WelbeBex_EffectManager>.Instance.CreateBigFishEffect(fish.transform.position);
                    }
                }
                
                // The blast's player state picks one bonus type, and the bonus starts only when
                // the killed fish is of the matching kind; for frozen it is any kind from
                // FISH_KRAKEN_LOBSTERGENERAL upward.
                if (blast.m_PlayerState == (int)ENUM_BONUS_STATE.BONUS_BOMB_CRAB)
                {
                    if (fish.Info.Kind == FishBase.enumFishKind.FISH_BONUS_BOMB_CRAB)
                    {
                        m_FortSystem.CreateBonusBomb(fish, bulletDatas[0], blast.m_Bet, blastData.Bet * blastData.Odds);
                    }
                }
                else if (blast.m_PlayerState == (int)ENUM_BONUS_STATE.BONUS_ELECTROJELLYFISH)
                {
                    if(fish.Info.Kind == FishBase.enumFishKind.FISH_BONUS_ELECTRO_JELLYFISH)
                    {
                        m_FortSystem.CreateBonusElectric(fish as ElectricJellyFish, bulletDatas[0], blast.m_Bet, blast.m_BulletCode, blastData.Odds * blastData.Bet);
                    }
                }
                else if (blast.m_PlayerState == (int)ENUM_BONUS_STATE.BONUS_FROZEN_SCENE)
                {
                    if(fish.Info.Kind >= FishBase.enumFishKind.FISH_KRAKEN_LOBSTERGENERAL)
                    {
                        m_FortSystem.CreateBonusFrozen(fish as FrozenFish, bulletDatas[0], blast.m_Bet, blast.m_RushTime, blast.m_RushOdds);
                    }
                }
                else if (blast.m_PlayerState == (int)ENUM_BONUS_STATE.BONUS_TORPEDO)
                {
                    if (fish.Info.Kind == FishBase.enumFishKind.FISH_BONUS_TORPEDO_CRAB)
                    {
                        m_FortSystem.CreateBonusTorpedo(fish as TorpedoFish, bulletDatas[0], blast.m_Bet, blastData.Bet * blastData.Odds);
                    }
                }
            }

            // The flame bonus is checked once per blast after the loop, so it can start even with
            // an empty die list, but never when field 1 or field 2 is the flame bullet type.
            if (blast.m_PlayerState == (int)ENUM_BONUS_STATE.BONUS_FLAME
                && bulletDatas[1] != (int)ENUM_BULLET_TYPE.BULLET_TYPE_FLAME
                && bulletDatas[2] != (int)ENUM_BULLET_TYPE.BULLET_TYPE_FLAME
                )
            {
                m_FortSystem.CreateBonusFlame(bulletDatas[0], blast.m_Bet, blast.m_BulletCode, blast.m_RushTime, blast.m_RushOdds);
            }
        }

        public override void Cmd_supply_fish(SupplyFishInfo data)
        {
            AIPath path = new AIPath();
            path.PathType = data.m_PathType;
            path.SpeedType = data.m_PathSpeed;
            path.FishKind = data.m_FishID;
            // The start time is scaled by 0.001, so 2500 gives a delay of 2.5.
            path.DelayTime = data.m_StartTime * 0.001f;
            path.FishCount = data.m_FishCount;
            path.FishIntervalTime = data.m_FishInterval;
            path.StartPoint = new Vector2( data.m_StartX, data.m_StartY );
            path.Direction = new Vector2(data.m_StartDirX, data.m_StartDirY);

            // The fish is created with the server's serial ID, which later blast results use to
            // find it.
            m_FishSystem.CreateFish(path, data.m_FishSID);
        }
    }
}
