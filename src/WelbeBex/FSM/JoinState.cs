/*
 * Brings the client from the lobby into a game, then hands control to GAMEPLAY. Cmd_join_game
 * stores the theme and raises _joinGame; the next StateUpdate then either opens room matching,
 * when the theme enables it, or sends a game-info request directly. Cmd_create_game applies the
 * reply as CreateState does, but also shows or hides the room password, sets each player's bet,
 * and blocks fish listed as already dead. A first script of exactly "PASS" defers creation to
 * Cmd_broadcast_script. The loading bar is marked ready once, by whichever comes first: a room
 * list or game creation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeBex.Data;
using WelbeBex.Effect;
using WelbeBex.UI;
using WelbeBex.Network;
using WelbeBex.PathScript;

namespace WelbeBex.FSM
{
    /// <summary>
    /// State for joining game.
    /// </summary>
    public class JoinState : StateBase
    {
        public JoinState( 
            ENUM_GAME_STATE state, 
            WelbeBex_FSM fsm, 
            WelbeBex_FishSystem fishSystem,
            WelbeBex_FortSystem fortSystem,
            UI.WelbeBex_UISystem uiSystem,
            WelbeBex_LocalUser user )
            : base( state, fsm, fishSystem, fortSystem, uiSystem, user )
        {
			// _gameReady and _joinGame are set only here, so after a first join they stay true
			// when LeaveState returns to this state; on re-entry StateUpdate acts on the next
			// frame without waiting for Cmd_join_game.
			_gameReady = false;
			_joinGame = false;
            m_SceneMgr = GameObject.Find("Game/SceneManager").GetComponent<WelbeBex_SceneManager>();
		}

        public override void StateInitialize()
        {
			// Only the per-entry flags are reset, so a delayed creation or finished update from an
			// earlier visit does not carry over.
			delayCreateGame = false;
            _gameCreated = false;

            m_UiSystem.ToggleGameMenu( false );
            // Game packet handling is switched on here and switched off again by LeaveState.
            Utility.SingletonMono<WelbeBex_MainGame>.Instance.HandleGamePackets( true );
        }

        public override void StateRelease()
        {
            m_UiSystem.ToggleRoomMatch( false );
            m_UiSystem.ToggleGameMenu( true );

            m_FortSystem.LockAllForts();
        }

        public override void StateUpdate(float deltaTime)
        {            
            // Runs once per entry: _gameCreated is set after the branch, so the room UI or request
            // is not repeated every frame.
            if ( _joinGame == true && _gameCreated == false )
            {                
                // A positive m_cRoomMatch in the theme means the player picks a room through the
                // room match UI instead of an immediate game-info request.
                if (Utility.SingletonMono<WelbeBex_GameData>.Instance.ThemeData.m_cRoomMatch > 0)
                {
                    m_RoomMatch = m_UiSystem.ToggleRoomMatch(true);
                    m_RoomMatch.ChooseRoom();
                }
                else
                    CreateGame();

                _gameCreated = true;
            }
        }

        public override void Cmd_join_game(ThemeSetting data)
        {
            Utility.SingletonMono<WelbeBex_GameData>.Instance.ThemeData = data;
            // The theme must be stored first, because the odds info and the next StateUpdate both
            // read ThemeData.
            Utility.SingletonMono<UIInfoOdds>.Instance.SetInfoOdds();

            _joinGame = true;
        }

        private void CreateGame()
        {
            Utility.SingletonMono<WelbeBex_MainGame>.Instance.Send_game_info(-1, -1);
        }

        public override void Cmd_room_list(BroadcastData<RoomData> data)
        {
            // The room list only reaches the UI once the room match panel has been opened by
            // StateUpdate.
            if(m_RoomMatch != null)
                m_RoomMatch.UpdateRoomList( data.m_Datas );

            if (!_gameReady)
            {
                _gameReady = true;
                WelbeBex_Client.Instance.SetLoadingBarReady();
            }
        }

        public override void Cmd_create_game(GameInfo data)
        {
            m_LocalUser.ID = data.m_iPlayerID;

            ThemeSetting theme = Utility.SingletonMono<WelbeBex_GameData>.Instance.ThemeData;
            m_LocalUser.AssignBetTable(theme.m_vecBetTable.ToArray(), theme.m_iMinGate, theme.m_iMaxGate);

            initPlayers(data);

            Utility.SingletonMono<WelbeBex_GameData>.Instance.LocalPlayerID = data.m_iPlayerID;
            // The global flag keeps the reversed-camera choice for other code: true for player IDs
            // above 1, such as 2 or 3.
            WelbeBexGlobal.CAMERA_REVERSE = (data.m_iPlayerID > 1);
            Utility.SingletonMono<WelbeBex_CameraManager>.Instance.ReverseGameCamera(WelbeBexGlobal.CAMERA_REVERSE);

            MainScriptInfo levelScript = data.m_vecMainScript[0];
            if (levelScript.m_MainScriptName != "PASS")
            {
                createGame(levelScript, data.m_vecDeathFishSID);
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

            if (Utility.SingletonMono<WelbeBex_GameData>.Instance.ThemeData.m_cRoomMatch > 0)
            {
                // Room ID and password are zero-padded for display: room 7 shows "07" and password
                // 42 shows "0042".
                m_UiSystem.ShowPassword(Convert.ToString(gameInfo.m_iRoomID).PadLeft(2, '0'),
                    Convert.ToString(gameInfo.m_iGamePassword).PadLeft(4, '0'));
            }
            else
            {
                m_UiSystem.ClosePassword();
            }

            List<PlayerInfo> listTotalInfo = gameInfo.m_vecPlayerInfo;
            int total = listTotalInfo.Count;
            for (int i = 0; i < total; i++)
            {
                int playerId = listTotalInfo[i].m_PlayerID;
                ENUM_CANNON_TYPE cannonType = ENUM_CANNON_TYPE.CANNON_FAST;

				m_FortSystem.ActiveFort(playerId, cannonType < ENUM_CANNON_TYPE.CANNON_FAST ? ENUM_CANNON_TYPE.CANNON_FAST : cannonType);
				m_UiSystem.ActiveUIPlayer(playerId);
				m_UiSystem.SetUIPlayer_UserName(playerId, listTotalInfo[i].m_UserName);
                m_UiSystem.SetUIPlayer_Credit(playerId, listTotalInfo[i].m_Credit);
                // A bet of zero or less shows the first entry of the theme's bet table instead,
                // e.g. bet 0 with table 10, 20, 50 shows 10.
                m_UiSystem.SetUIPlayer_Bet(playerId, (listTotalInfo[i].m_Bet <= 0) ? Utility.SingletonMono<WelbeBex_GameData>.Instance.ThemeData.m_vecBetTable[0] : listTotalInfo[i].m_Bet);
                
                if (m_LocalUser.ID == playerId)
                {
                    m_LocalUser.Credit = listTotalInfo[i].m_Credit;
                }
            }
        }

        private void createGame( MainScriptInfo levelScript, List<short> vecDeathFishes )
        {            
            Utility.SingletonMono<WelbeBex_GameData>.Instance.CurLevel = levelScript.m_MainScriptName;
            List<PathData> vecScript = Utility.SingletonMono<WelbeBex_AssetsLoader>.Instance.LoadScript(levelScript.m_MainScriptName);
            if (vecScript == null)            
                throw new System.NullReferenceException("failed to load script - " + levelScript.m_MainScriptName);            

            m_FishSystem.CreateFishToPlay(vecScript);
            
            // Dead fish are blocked after the script's fish are created; a null list, as on the
            // delayed path, blocks nothing.
            if (vecDeathFishes != null)
            {
                int total = vecDeathFishes.Count;
                for (int i = 0; i < total; i++)                
                     m_FishSystem.BlockFish(vecDeathFishes[i]);                
            }
            
            m_FishSystem.SetServerTime(levelScript.m_MainScriptFrame * 0.001f, true);
            Utility.SingletonMono<WelbeBex_SoundManager>.Instance.PlayBGM((ENUM_BGM_ID)UnityEngine.Random.Range(0, 6));

            if (levelScript.m_MainScriptName.Contains("MBKJ"))
            {
                Utility.SingletonMono<WelbeBex_EffectManager>.Instance.ToggleLightMask(true);
                m_SceneMgr.LoadScene(2);   // special case - use first scene
            }
            else
                m_SceneMgr.LoadScene(levelScript.m_MainScriptSceneID);            

            // Also marks the loading bar ready when a game starts before any room list arrived, so
            // this happens only once.
            if (!_gameReady)
            {
                _gameReady = true;
                WelbeBex_Client.Instance.SetLoadingBarReady();
            }

            m_FSM.SetState(ENUM_GAME_STATE.GAMEPLAY);
        }

        public override void Cmd_broadcast_script(BroadcastData<MainScriptInfo> data)
        {
            if (delayCreateGame)
            {
                MainScriptInfo levelScript = data.m_Datas[0];
                if (!levelScript.m_MainScriptName.Contains("PASS") || levelScript.m_MainScriptName.Contains("NEXT"))
                {
                    // The delayed path passes null, so no dead-fish list is applied to a game
                    // built from a broadcast.
                    createGame(levelScript, null);
                }
            }
        }        

        private WelbeBex_SceneManager m_SceneMgr;

		private bool delayCreateGame = false;
		private bool _joinGame;
		private bool _gameCreated;
		private bool _gameReady;
        /// <summary>
        /// Set only when room matching is enabled; otherwise it stays null and room lists are
        /// ignored.
        /// </summary>
        private RoomMatch m_RoomMatch;
    }
}
