/*
 * Tears down a finished game and returns to JOIN. Entering stops game packet handling; the first
 * update then runs ReleaseGame, which switches off scene effects, kills all tweens, cleans up the
 * fish, fort and UI systems, and despawns every pooled object, before switching state.
 */
using DG.Tweening;
using WelbeBex.Effect;
using Utility;

namespace WelbeBex.FSM
{
    /// <summary>
    /// State for leaving - release datas, return to join state.
    /// </summary>
    public class LeaveState : StateBase
    {
        public LeaveState( 
            ENUM_GAME_STATE state, 
            WelbeBex_FSM fsm, 
            WelbeBex_FishSystem fishSystem,
            WelbeBex_FortSystem fortSystem,
            UI.WelbeBex_UISystem uiSystem,
            WelbeBex_LocalUser user )
            : base( state, fsm, fishSystem, fortSystem, uiSystem, user )
        {

        }

        public override void StateInitialize()
        {            
            _released = false;

            Utility.SingletonMono<WelbeBex_MainGame>.Instance.HandleGamePackets(false);
        }

        public override void StateRelease()
        {

        }

        public override void StateUpdate(float deltaTime)
        {
            if ( _released == false )
            {                
                // The flag is set before the release work, so a repeated update cannot release
                // twice.
                _released = true;
                ReleaseGame();                

                m_FSM.SetState( ENUM_GAME_STATE.JOIN );
            }
        }

        private void ReleaseGame()
        {
            Utility.SingletonMono<WelbeBex_EffectManager>.Instance.ToggleLightMask(false);
            Utility.SingletonMono<WelbeBex_CameraManager>.Instance.InitCameraEffects();
            Utility.SingletonMono<GameNotifier>.Instance.Cleanup();

            // DOTween.KillAll(false) stops every tween without completing it, before the systems
            // and pools are cleared.
            DOTween.KillAll(false);

            m_FishSystem.Cleanup();
            m_FortSystem.Cleanup();
            m_UiSystem.Cleanup();
                        
            // Every pool held by the PoolManager is despawned, so no pooled fish, bullet or effect
            // stays in the scene.
            foreach (var pools in PathologicalGames.PoolManager.Pools.Values)
            {
                pools.DespawnAll();                
            }
        }

        private bool _released;
    }
}
