// The ExitGame scene: the screen shown on the way from a game back to the lobby (background, bar,
// star and loading text); it checks the version and loads the Lobby on top of itself, then goes
// once the lobby's icons are laid out.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        public static void ExitGame()
        {
            const string screen = "UIRoot_ExitGame";
            const string panel = screen + "/Camera/Anchor/Panel";
            Kit.Go(screen + "/Camera", typeof(Camera));
            ExitGame exit = Kit.Add<ExitGame>(panel);
            exit.m_screen = Kit.Go(screen);
            exit.m_loadingBg = Kit.Go(panel + "/LoadingBg", typeof(UITexture));
            exit.m_loadingBar = Kit.Go(panel + "/LoadingBar");
            Kit.Add<UISprite>(panel + "/LoadingBar").width = 800;
            exit.m_loadingBar_star = Kit.Go(panel + "/LoadingStar", typeof(UISprite));
            Kit.Add<UILabel>(panel + "/LoadingText");
        }
    }
}
