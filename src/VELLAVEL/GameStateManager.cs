namespace VELLAVEL
{
    /// <summary>
    /// Holds the client's state. NextState is asked for by ClientNetwork; GameEngine calls Update
    /// each frame, which moves to it. Reaching GS_EXIT ends the program through ClientNetwork.OnQuit.
    /// </summary>
    public class GameStateManager
    {
        private static readonly GameStateManager s_instance = new GameStateManager();
        private GameState m_eState = GameState.GS_LOGIN;

        public static GameStateManager Instance
        {
            get { return s_instance; }
        }

        public GameState NextState { get; set; }

        public void Update()
        {
            if (NextState == m_eState)
            {
                return;
            }
            m_eState = NextState;
            if (m_eState == GameState.GS_EXIT)
            {
                ClientNetwork.Instance.OnQuit();
            }
        }
    }
}
