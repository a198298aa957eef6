// The Login scene: version check and label, user and password inputs, login and free-play buttons,
// the login spinner and the APK download panel.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the login screen under Scene1. CheckVersion sits on the camera, and its progress
        /// panel carries the downloader, the bar and the labels.
        /// </summary>
        public static void Login()
        {
            const string panel = "Scene1/Camera/Anchor/Panel";
            // The MainCamera tag lets Unity's Camera.main find this camera.
            Kit.Go("Scene1/Camera", typeof(Camera)).tag = "MainCamera";
            Kit.Add<UILabel>(panel + "/version_text");

            CheckVersion checkVersion = Kit.Add<CheckVersion>("Scene1/Camera");
            checkVersion.m_progressPanel = Kit.Go(panel + "/ProgressPanel", typeof(LobbyProgressBar), typeof(LobbyDownloader));
            Kit.Add<UILabel>(panel + "/ProgressPanel/Title");
            Kit.Add<UILabel>(panel + "/ProgressPanel/Percent");
            Kit.Add<UISprite>(panel + "/ProgressPanel/LoadingBar");
            Kit.Go(panel + "/ProgressPanel/LoadingStar");

            const string login = panel + "/Login";
            // Each UIInput is tied to its own Label child.
            Kit.Add<UIInput>(login + "/UserID").label = Kit.Add<UILabel>(login + "/UserID/Label");
            Kit.Add<UIInput>(login + "/Password").label = Kit.Add<UILabel>(login + "/Password/Label");
            LobbyLoginBtn loginBtn = Kit.Add<LobbyLoginBtn>(login + "/LoginBtn");
            // The login button is given the user ID label object and the password input object,
            // not their components.
            loginBtn.m_UserIDLabel = Kit.Go(login + "/UserID/Label");
            loginBtn.m_PasswdIDInput = Kit.Go(login + "/Password");
            Kit.Go(login, typeof(LobbyChkFreePlay));
            // Free play has its own button script, alongside the LobbyChkFreePlay on the login
            // group.
            Kit.Go(login + "/FreePlay Button", typeof(LobbyFreePlayBtn));
            Kit.Go(login + "/Image Button");

            Kit.Go(panel + "/LobbyLoading", typeof(LobbyLoading));
            Kit.Go(panel + "/LobbyLoading/LoadingPic", typeof(UISprite), typeof(UISpriteAnimation));
        }
    }
}
