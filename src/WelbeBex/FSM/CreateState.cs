/*
 * Sets up a new game once the server sends its GameInfo, then hands control to GAMEPLAY. Entering
 * the state sends a game-info request, and Cmd_create_game handles the reply: it sets the local
 * user's ID and bet table, activates a fort and UI slot for each listed player, and either builds
 * the level at once or, when the first script is exactly "PASS", sets delayCreateGame.
 * Cmd_broadcast_script then builds the level from a later script. createGame is the single path
 * that loads the path script, starts the fish, picks music and scene, and switches state.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeBex.Effect;
using WelbeBex.UI;
using WelbeBex.Data;
using WelbeBex.PathScript;

namespace WelbeBex.FSM
{
    /// <summary>
    /// State for creating game.
    /// </summary>
    public class CreateState : StateBase
    {
        public CreateState(
            ENUM_GAME_STATE state,
            WelbeBex_FSM fsm,
            WelbeBex_FishSystem fishSystem,
            WelbeBex_FortSystem fortSystem,
            UI.WelbeBex_UISystem uiSystem,
            WelbeBex_LocalUser user)
            : base(state, fsm, fishSystem, fortSystem, uiSystem, user)
        {
            // The scene manager is looked up once by hierarchy path, so an object at
            // Game/SceneManager with this component must exist when the state is constructed.
            m_SceneMgr = GameObject.Find("Game/SceneManager").GetComponent<WelbeBex_SceneManager>();
        }

        public override void StateInitialize()
        {
            // Entering the state sends a game-info request with both arguments set to -1.
            Utility.SingletonMono<WelbeBex_MainGame>.Instance.Send_game_info(-1, -1);
        }

        public override void StateRelease()
        {
            m_FortSystem.LockAllForts();
        }

        public override void StateUpdate(float deltaTime)
        {

        }

        public override void Cmd_create_game(GameInfo data)
        {
            // The ID must be set before initPlayers, which compares each listed player ID with
            // m_LocalUser.ID to copy the local credit.
            m_LocalUser.ID = data.m_iPlayerID;

            ThemeSetting theme = Utility.SingletonMono<WelbeBex_GameData>.Instance.ThemeData;
            m_LocalUser.AssignBetTable(theme.m_vecBetTable.ToArray(), theme.m_iMinGate, theme.m_iMaxGate);

            initPlayers(data);

            Utility.SingletonMono<WelbeBex_GameData>.Instance.LocalPlayerID = data.m_iPlayerID;
            // Players with an ID above 1 see a reversed camera: IDs 2 and 3 reverse it, IDs 0 and
            // 1 do not.
            Utility.SingletonMono<WelbeBex_CameraManager>.Instance.ReverseGameCamera(data.m_iPlayerID > 1);

            MainScriptInfo levelScript = data.m_vecMainScript[0];
            // Only the first script entry is used, and only an exact "PASS" delays creation; any
            // other name builds the level now.
            if(levelScript.m_MainScriptName != "PASS")
            {
                createGame(levelScript);
            }
            else
            {
                delayCreateGame = true;
            }
        }

        private void initPlayers(GameInfo gameInfo)
        {
            m_FortSystem.SetLocalPlayer(m_LocalUser);
            m_UiSystem.SetLocalPlayer(m_LocalUser);

            List<PlayerInfo> listTotalInfo = gameInfo.m_vecPlayerInfo;
            int total = listTotalInfo.Count;
            for (int i = 0; i < total; i++)
            {
                int playerId = listTotalInfo[i].m_PlayerID;
                ENUM_CANNON_TYPE cannonType = ENUM_CANNON_TYPE.CANNON_FAST;

				// The local cannonType is CANNON_FAST and the ternary only raises values below
				// CANNON_FAST, so each fort is activated with CANNON_FAST.
				m_FortSystem.ActiveFort(playerId, cannonType < ENUM_CANNON_TYPE.CANNON_FAST ? ENUM_CANNON_TYPE.CANNON_FAST : cannonType);
				m_UiSystem.ActiveUIPlayer(playerId);
				m_UiSystem.SetUIPlayer_UserName(playerId, listTotalInfo[i].m_UserName);
                m_UiSystem.SetUIPlayer_Credit(playerId, listTotalInfo[i].m_Credit);
                                
                if (m_LocalUser.ID == playerId)
                {
                    m_LocalUser.Credit = listTotalInfo[i].m_Credit;
                }
            }          
        }

        private void createGame(MainScriptInfo levelScript)
        {
            Utility.SingletonMono<WelbeBex_GameData>.Instance.CurLevel = levelScript.m_MainScriptName;
            List<PathData> vecScript = Utility.SingletonMono<WelbeBex_AssetsLoader>.Instance.LoadScript(levelScript.m_MainScriptName);
            // A missing script throws before any fish are created, so the state is never switched
            // to GAMEPLAY in that case.
            if (vecScript == null)
                throw new System.NullReferenceException("failed to load script - " + levelScript.m_MainScriptName);

            m_FishSystem.CreateFishToPlay(vecScript);
            m_FishSystem.SetServerTime(levelScript.m_MainScriptFrame * 0.001f, true);
            
            // The integer overload of Random.Range excludes its upper bound, so one of BGM IDs 0
            // to 5 is chosen.
            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlayBGM((ENUM_BGM_ID)UnityEngine.Random.Range(0, 6));
            if (levelScript.m_MainScriptName.Contains("MBKJ"))
            {
                Utility.SingletonMono<WelbeBex_EffectManager>.Instance.ToggleLightMask(true);
                // Any script name containing "MBKJ" turns the light mask on and loads scene 2,
                // whatever its own scene ID is.
                m_SceneMgr.LoadScene(2);
            }
            else
            {
                m_SceneMgr.LoadScene(levelScript.m_MainScriptSceneID);
            }

            // The state switch comes last, after fish, server time, music and scene are all set
            // up.
            m_FSM.SetState(ENUM_GAME_STATE.GAMEPLAY);
        }

        public override void Cmd_broadcast_script(BroadcastData<MainScriptInfo> data)
        {
            if (delayCreateGame)
            {
                MainScriptInfo levelScript = data.m_Datas[0];
                // A delayed game is built when the first broadcast name lacks "PASS" or contains
                // "NEXT": "PASS" keeps waiting, while "PASS_NEXT" or "LEVEL1" builds.
                if (!levelScript.m_MainScriptName.Contains("PASS") || levelScript.m_MainScriptName.Contains("NEXT"))
                {
                    createGame(levelScript);
                }
            }
        }

        private WelbeBex_SceneManager m_SceneMgr;

        /// <summary>
        /// Set when the create reply's first script is "PASS"; only then does Cmd_broadcast_script
        /// build the game.
        /// </summary>
        private bool delayCreateGame = false;
    }
}
