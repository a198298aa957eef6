/*
 * Runs the client's game flow as a state machine. It owns the fish, fort and UI subsystems and the
 * local user, builds one instance per game state in Initialize, and passes each incoming server
 * command to whichever state is active. Initialize must run before SetState, because the state
 * table is empty until then; it also wires fort events to fish hits and to the UI player slots. A
 * transition releases the old state at once but defers the new state's StateInitialize to the next
 * Update, so initialization always runs inside the frame loop.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeBex.Network;
using WelbeBex.Data;
using WelbeBex.UI;


namespace WelbeBex.FSM
{
    public class WelbeBex_FSM
    {
        /// <summary>
        /// Set by a successful SetState and cleared by Update right before StateInitialize, so each
        /// transition initializes its state exactly once.
        /// </summary>
        private bool m_InitState;
        private StateBase m_ActiveState;
        private ENUM_GAME_STATE m_CurStateID;
        /// <summary>
        /// Filled with one entry per game state in Initialize; Dictionary.Add throws on a duplicate
        /// key, so calling Initialize twice fails.
        /// </summary>
        private Dictionary<ENUM_GAME_STATE, StateBase> m_StateList;
        private WelbeBex_FishSystem m_FishSystem;
        private WelbeBex_FortSystem m_FortSystem;
        private WelbeBex_UISystem m_UISystem;
        private WelbeBex_LocalUser m_User;

        public WelbeBex_FSM()
        {
            m_ActiveState = null;
            m_InitState = false;
            m_StateList = new Dictionary<ENUM_GAME_STATE, StateBase>();
            m_FishSystem = new WelbeBex_FishSystem();
            m_FortSystem = new WelbeBex_FortSystem();
            m_UISystem = new WelbeBex_UISystem();
            m_User = new WelbeBex_LocalUser();
        }

        /// <summary>
        /// Until the first successful SetState this holds the enum's default value.
        /// </summary>
        public ENUM_GAME_STATE CurrentStateID
        {
            get { return m_CurStateID; }
        }

        public void Initialize()
        {
            m_FishSystem.Initialize();
            m_FortSystem.Initialize();
            m_UISystem.Initialize();

            // state list创建
            m_StateList.Add(ENUM_GAME_STATE.JOIN, new JoinState(ENUM_GAME_STATE.JOIN, this, m_FishSystem, m_FortSystem, m_UISystem, m_User));
            m_StateList.Add(ENUM_GAME_STATE.CREATE, new CreateState(ENUM_GAME_STATE.CREATE, this, m_FishSystem, m_FortSystem, m_UISystem, m_User));
            m_StateList.Add(ENUM_GAME_STATE.GAMEPLAY, new GameplayState(ENUM_GAME_STATE.GAMEPLAY, this, m_FishSystem, m_FortSystem, m_UISystem, m_User));
            m_StateList.Add(ENUM_GAME_STATE.NEXTLEVEL, new NextLevelState(ENUM_GAME_STATE.NEXTLEVEL, this, m_FishSystem, m_FortSystem, m_UISystem, m_User));
            m_StateList.Add(ENUM_GAME_STATE.LEAVEROOM, new LeaveState(ENUM_GAME_STATE.LEAVEROOM, this, m_FishSystem, m_FortSystem, m_UISystem, m_User));

            // connect with sub-system
            m_FortSystem.onHit += m_FishSystem.HitFish;
            m_FortSystem.onJoin += m_UISystem.ActiveUIPlayer;
            m_FortSystem.onLeave += m_UISystem.InactiveUIPlayer;
        }

        /// <summary>
        /// Only the active state receives StateRelease; the other cached states do not. The FSM's
        /// own subsystem references become null afterwards, while the state instances keep the
        /// references given to their constructors.
        /// </summary>
        public void Release()
        {
            if (m_ActiveState != null)
                m_ActiveState.StateRelease();

            m_FishSystem.Release();
            m_FortSystem.Release();
            m_UISystem.Release();

            m_FishSystem = null;
            m_FortSystem = null;
            m_UISystem = null;
            m_User = null;
        }

        /// <summary>
        /// Initialization comes before the update in the same call. For example, SetState(GAMEPLAY)
        /// during frame N leads, on frame N+1, to GameplayState.StateInitialize followed by its
        /// first StateUpdate.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (m_ActiveState != null && m_InitState)
            {
                m_InitState = false;
                m_ActiveState.StateInitialize();
            }

            if (m_ActiveState != null)
                m_ActiveState.StateUpdate(deltaTime);
        }

        /// <summary>
        /// Calling this with the current state's ID releases that state and initializes it again on
        /// the next Update.
        /// </summary>
        public void SetState(ENUM_GAME_STATE stateID)
        {
            if (m_ActiveState != null)
            {
                m_ActiveState.StateRelease();
                m_ActiveState = null;
            }

            // TryGetValue writes straight into m_ActiveState. For an ID missing from the table it
            // leaves null there, so the FSM ends with no active state and m_CurStateID keeps its
            // previous value.
            if (m_StateList.TryGetValue(stateID, out m_ActiveState))
            {
                m_CurStateID = stateID;
                m_InitState = true;

                Utility.Debug.Log("FSM - transit to " + stateID.ToString());
            }
        }

        /// <summary>
        /// Each protocol maps to one handler on the active state. The payload is cast with "as", so
        /// a payload of the wrong type arrives as null. Protocols not listed are ignored, as is
        /// every command while no state is active.
        /// </summary>
        public void OnCmdReceived(ENUM_S2C_PROTOCOL protocol, IGameData data)
        {
            switch (protocol)
            {
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_JOIN_LOBBY_COMPLETE:
                    {
                        // The switch to JOIN happens first so that JoinState itself receives
                        // Cmd_join_game. Its StateInitialize has not run yet at this point; that
                        // waits for the next Update.
                        SetState(ENUM_GAME_STATE.JOIN);
                        if (m_ActiveState != null)
                            m_ActiveState.Cmd_join_game(data as ThemeSetting);
                    }
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_ROOM_LIST_ACK:
                    if (m_ActiveState != null)
                        m_ActiveState.Cmd_room_list(data as BroadcastData<RoomData>);
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_GAME_INFO_ACK:
                    if (m_ActiveState != null)
                        m_ActiveState.Cmd_create_game(data as GameInfo);
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_BLAST_ACK:
                    if (m_ActiveState != null)
                        m_ActiveState.Cmd_blast(data as BlastResultInfo);
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_SCRIPT_UPDATE:
                    if (m_ActiveState != null)
                        m_ActiveState.Cmd_broadcast_script(data as BroadcastData<MainScriptInfo>);
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_PLAYER_UPDATE:
                    if (m_ActiveState != null)
                        m_ActiveState.Cmd_broadcast_players(data as BroadcastData<PlayerInfo>);
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_BULLET_UPDATE:
                    if (m_ActiveState != null)
                        m_ActiveState.Cmd_broadcast_bullets(data as BroadcastData<BulletInfo>);
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_BLAST_UPDATE:
                    if (m_ActiveState != null)
                        m_ActiveState.Cmd_broadcast_blasts(data as BroadcastData<BlastResultInfo>);
                    break;
                case ENUM_S2C_PROTOCOL.WELBEBEX_S2C_SUPPLY_FISH:
                    if (m_ActiveState != null)
                        m_ActiveState.Cmd_supply_fish(data as SupplyFishInfo);
                    break;
            }
        }
    }
}
