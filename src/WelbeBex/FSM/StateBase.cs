/*
 * Abstract base for the game states that the FSM swaps between. Each subclass gets the owning FSM
 * and the shared fish, fort, UI and local-user objects through its constructor, and implements the
 * three lifecycle hooks. It overrides only the network command handlers it needs; any handler left
 * alone ignores its message.
 */
using WelbeBex.UI;
using WelbeBex.Data;

namespace WelbeBex.FSM
{
    /// <summary>
    /// Each state instance is created once in WelbeBex_FSM.Initialize and reused on every visit.
    /// Per-visit data must therefore be reset in StateInitialize or StateRelease.
    /// </summary>
    public abstract class StateBase
    {
        protected WelbeBex_FSM m_FSM;
        protected WelbeBex_FishSystem m_FishSystem;
        protected WelbeBex_FortSystem m_FortSystem;
        protected WelbeBex_UISystem m_UiSystem;
        protected WelbeBex_LocalUser m_LocalUser;

        private ENUM_GAME_STATE m_GameState;

        /// <summary>
        /// The FSM calls StateInitialize on the first Update after SetState picks this state, then
        /// StateUpdate every frame. It calls StateRelease when another SetState replaces this state
        /// or when the FSM itself is released.
        /// </summary>
        public abstract void StateInitialize();
        public abstract void StateRelease();
        public abstract void StateUpdate(float deltaTime);

        public StateBase(ENUM_GAME_STATE state, WelbeBex_FSM fsm, WelbeBex_FishSystem fishSystem, WelbeBex_FortSystem fortSystem, WelbeBex_UISystem uiSystem, WelbeBex_LocalUser user)
        {
            m_GameState = state;
            m_FSM = fsm;

            m_FishSystem = fishSystem;
            m_FortSystem = fortSystem;
            m_UiSystem = uiSystem;
            m_LocalUser = user;
        }

        public ENUM_GAME_STATE GameState { get { return m_GameState; } }

        #region NetworkingCmdFunc
        public virtual void Cmd_join_game(ThemeSetting data) { }
        public virtual void Cmd_room_list(BroadcastData<RoomData> data) { }
        public virtual void Cmd_create_game(GameInfo data) { }
        public virtual void Cmd_blast(BlastResultInfo data) { }
        public virtual void Cmd_broadcast_script(BroadcastData<MainScriptInfo> data) { }
        public virtual void Cmd_broadcast_players(BroadcastData<PlayerInfo> data) { }
        public virtual void Cmd_broadcast_bullets(BroadcastData<BulletInfo> data) { }
        public virtual void Cmd_broadcast_blasts(BroadcastData<BlastResultInfo> data) { }
        public virtual void Cmd_supply_fish(SupplyFishInfo data) { }
        #endregion
    }
}
