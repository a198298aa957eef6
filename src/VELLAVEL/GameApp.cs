// The files that name GameApp without its namespace see it through this alias.
global using GameApp = VELLAVEL.GameApp;

namespace VELLAVEL
{
    /// <summary>
    /// Flags shared by the whole client. GameEngine acts on m_bCheckNetwork and m_bEnableEscapeKey
    /// each frame; the others are set and read by the lobby, the loading screen and the games.
    /// </summary>
    public static class GameApp
    {
        public static bool m_bInGame = false;
        public static bool m_bGameDownloading = false;
        public static bool m_bGameInLoading = false;
        public static bool m_bGameInProcessingByHomeBtn = false;
        public static bool m_bEnableEscapeKey = true;
        public static bool m_bCheckNetwork = false;
        public static bool m_bDoAskUserRealIP = false;
    }
}
