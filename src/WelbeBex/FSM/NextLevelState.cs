/*
 * Moves between levels: on entry all fish are told to leave, and a level switch is then driven by
 * script broadcasts. When GameplayState has already stored the next script, a coroutine fades to
 * the next scene after about 3 seconds; otherwise the fade happens when the new script arrives.
 * Cmd_broadcast_script loads the next path script, rebuilds the fish, posts a boss notice and
 * light mask by script name, picks music from the scene ID, clears ReceivedNextScriptData and
 * returns to GAMEPLAY. Meanwhile blasts only clear synced bullets, and no fish are killed or paid
 * out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeBex.Data;
using WelbeBex.Effect;
using Utility;
using WelbeBex.PathScript;

namespace WelbeBex.FSM
{
    /// <summary>
    /// State for switching to next level.
    /// </summary>
    public class NextLevelState : StateBase
    {
        private const string BOSS_NOTIFY_PATTERN = "MBK";
        public NextLevelState(
            ENUM_GAME_STATE state,
            WelbeBex_FSM fsm,
            WelbeBex_FishSystem fishSystem,
            WelbeBex_FortSystem fortSystem,
            UI.WelbeBex_UISystem uiSystem,
            WelbeBex_LocalUser user)
            : base(state, fsm, fishSystem, fortSystem, uiSystem, user)
        {
            // Both objects are found by hierarchy path when the state is built, so
            // Game/SceneManager and UI/bubbleEmitter must exist then.
            m_SceneMgr = GameObject.Find("Game/SceneManager").GetComponent<WelbeBex_SceneManager>();
            m_BubbleEmitter = GameObject.Find("UI/bubbleEmitter").GetComponent<BubbleEmitter>();
        }

        public override void StateInitialize()
        {
            m_FishSystem.CallFishesLeave();

            // The transition coroutine starts only when the next script was stored during
            // gameplay; otherwise Cmd_broadcast_script fades the scene itself.
            if (Utility.SingletonMono<WelbeBex_GameData>.Instance.ReceivedNextScriptData)
            {
                new Utility.UTask(SwitchScene(), true);
            }
        }

        private IEnumerator SwitchScene()
        {
            // The scene change takes two 1.5 second waits: bubbles and sound after the first, the
            // fade after the second, 3 seconds in all.
            yield return new WaitForSeconds(1.5f);                      
            m_BubbleEmitter.Play();                      
            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SCENE_SWITCH, 0, false);

            yield return new WaitForSeconds(1.5f);            
            // A stored NextLevel containing "MBKJ" fades to scene 2; otherwise the stored
            // NextSceneID is used.
            if (!string.IsNullOrEmpty(Utility.SingletonMono<WelbeBex_GameData>.Instance.NextLevel) && Utility.SingletonMono<WelbeBex_GameData>.Instance.NextLevel.Contains("MBKJ"))
                m_SceneMgr.FadeScene(2);
            else
                m_SceneMgr.FadeScene(Utility.SingletonMono<WelbeBex_GameData>.Instance.NextSceneID);
        }

        public override void StateRelease()
        {
            // Bonus state is cleared when leaving, so bonuses do not carry into the new level.
            m_FortSystem.CleanupBonusState();
        }

        public override void StateUpdate(float deltaTime)
        {
            // Only fish are updated here, so their leave movement plays while the forts are not
            // updated.
            m_FishSystem.Update(deltaTime);
        }

        public override void Cmd_broadcast_script(BroadcastData<MainScriptInfo> data)
        {
            MainScriptInfo levelScript = data.m_Datas[0];
            Utility.SingletonMono<SystemWatcher>.Instance.UpdateScriptID(levelScript.m_MainScriptName + "/ " + levelScript.m_MainScriptSceneID);

            // Only the exact name "PASS" is ignored; any other first script starts the new level.
            if (levelScript.m_MainScriptName != "PASS")
            {
                Utility.SingletonMono<WelbeBex_GameData>.Instance.CurLevel = levelScript.m_MainScriptName;
                List<PathData> vecScript = Utility.SingletonMono<WelbeBex_AssetsLoader>.Instance.LoadScript(levelScript.m_MainScriptName);
                if (vecScript == null)                
                    throw new System.NullReferenceException("failed to load script - " + levelScript.m_MainScriptName);                

                // Old fish are cleaned up before the new script's fish are created.
                m_FishSystem.Cleanup();
                m_FishSystem.CreateFishToPlay(vecScript);
                m_FishSystem.SetServerTime(levelScript.m_MainScriptFrame * 0.001f, false);

                // Names are checked in order, so a name matching several patterns takes the first
                // branch; only "MBKJ" turns the light mask on.
                if (levelScript.m_MainScriptName.Contains("MBKL"))
                {
                    Utility.SingletonMono<GameNotifier>.Instance.BossNotify(FishBase.enumFishKind.FISH_KRAKEN_LOBSTERGENERAL);
                    Utility.SingletonMono<WelbeBex_EffectManager>.Instance.ToggleLightMask(false);
                }
                else if (levelScript.m_MainScriptName.Contains("MBKT"))
                {
                    Utility.SingletonMono<GameNotifier>.Instance.BossNotify(FishBase.enumFishKind.FISH_KRAKEN_TIGERSHARK);
                    Utility.SingletonMono<WelbeBex_EffectManager>.Instance.ToggleLightMask(false);
                }
                else if (levelScript.m_MainScriptName.Contains("MBKJ"))
                {
                    Utility.SingletonMono<GameNotifier>.Instance.BossNotify(FishBase.enumFishKind.FISH_KRAKEN_LASERJELLYFISH);
                    Utility.SingletonMono<WelbeBex_EffectManager>.Instance.ToggleLightMask(true);
                }
                else
                {
                    Utility.SingletonMono<WelbeBex_EffectManager>.Instance.ToggleLightMask(false);
                }

                // Music is the scene ID modulo 6: scene 8 plays BGM 2.
                Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlayBGM((ENUM_BGM_ID)(levelScript.m_MainScriptSceneID % 6));

                // If SwitchScene was started on entry, it handles the fade; only otherwise is the
                // scene faded here.
                if (!Utility.SingletonMono<WelbeBex_GameData>.Instance.ReceivedNextScriptData)
                {
                    if (levelScript.m_MainScriptName.Contains("MBKJ"))
                        m_SceneMgr.FadeScene(2);
                    else
                        m_SceneMgr.FadeScene(levelScript.m_MainScriptSceneID);                    
                }
                // The flag is cleared on both paths, so the next level starts with no stored next
                // script.
                Utility.SingletonMono<WelbeBex_GameData>.Instance.ReceivedNextScriptData = false; // switch now!

                m_FSM.SetState(ENUM_GAME_STATE.GAMEPLAY);
            }
        }

        public override void Cmd_blast(BlastResultInfo blast)
        {
            // Synced bullets are dropped without killing fish or posting credit.
            if (m_FortSystem.FindSyncBullet(blast.m_BulletCode))
            {
                m_FortSystem.RemoveSyncBullet(blast.m_BulletCode);
            }
        }

        public override void Cmd_broadcast_blasts(BroadcastData<BlastResultInfo> data)
        {
            int total = data.m_Datas.Count;
            for (int i = 0; i < total; i++)
            {
                BlastResultInfo blast = data.m_Datas[i];
                if (BulletHelper.Decode(blast.m_BulletCode)[0] == m_LocalUser.ID) // ignore local player again
                    continue;

                // Remote blast bullets are removed even if they were never synced.
                m_FortSystem.RemoveSyncBullet(blast.m_BulletCode);
            }
        }

        public override void Cmd_broadcast_bullets(BroadcastData<BulletInfo> data)
        {
            int total = data.m_Datas.Count;
            for (int i = 0; i < total; i++)
            {
                BulletInfo bullet = data.m_Datas[i];
                // Unlike GameplayState, bullets are not filtered by player, so the local player's
                // bullets are also passed to Cmd_SyncPlayerShoot.
                m_FortSystem.Cmd_SyncPlayerShoot(bullet);
            }
        }

        private WelbeBex_SceneManager m_SceneMgr;        
        private BubbleEmitter m_BubbleEmitter;
    }
}
