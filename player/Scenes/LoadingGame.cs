// The LoadingGame scene: the loading screen that the lobby opens for a game (bar, star and text,
// the game's ad and labels, the home button) with the three theme buttons that it shows when the
// server has more than one theme; it loads the game's scene on top of itself.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        public static void LoadingGame()
        {
            const string screen = "UIRoot_GameLoadingScreen";
            const string panel = screen + "/Camera/Anchor/Panel";
            Kit.Go(screen + "/Camera", typeof(Camera));
            LoadingBar loading = Kit.Add<LoadingBar>(panel);
            loading.deleteNode = Kit.Go(panel + "/Background", typeof(UITexture));
            loading.m_org_loadingBar = Kit.Off(panel + "/LoadingBar");
            Kit.Add<UISprite>(panel + "/LoadingBar").width = 800;
            loading.m_org_loadingStar = Kit.Go(panel + "/LoadingStar", typeof(UISprite));
            loading.m_org_loadingText = Kit.Go(panel + "/LoadingText", typeof(UILabel));
            loading.m_GameDescription = Kit.Go(panel + "/Description");
            loading.m_Homebtn = Kit.Off(panel + "/HomeBtn");
            Kit.Add<UIButton>(panel + "/HomeBtn").onClick.Add(new EventDelegate(loading, "OnReturnLobby"));

            string[] themes = { "Classic", "High", "Super" };
            GameObject[] buttons = new GameObject[themes.Length];
            for (int i = 0; i < themes.Length; i++)
            {
                buttons[i] = Kit.Off(panel + "/Themes/" + themes[i]);
                Kit.Go(panel + "/Themes/" + themes[i], typeof(UIButton), typeof(BoxCollider2D), typeof(LobbyThemeSelectedBtn));
                Kit.Add<UILabel>(panel + "/Themes/" + themes[i] + "/Label");
            }
            loading.m_Classic = buttons[0];
            loading.m_HighRoller = buttons[1];
            loading.m_SuperRoller = buttons[2];

            string[] games = { "OceanKing2", "WelbeBex" };
            loading.IconAd = new GameObject[games.Length];
            for (int i = 0; i < games.Length; i++)
            {
                loading.IconAd[i] = Kit.Off(panel + "/Ads/" + games[i]);
            }
            loading.GameLabel = new GameObject[4];
            loading.GameStart = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                loading.GameLabel[i] = Kit.Go(panel + "/Labels/M" + i);
                Kit.Add<UILabel>(panel + "/Labels/M" + i + "/Text");
                loading.GameStart[i] = Kit.Off(panel + "/Labels/M" + i + "/Start");
            }
        }
    }
}
