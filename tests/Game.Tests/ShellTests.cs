// The shell: boot, version check, login, free play, sound, logout and
// exit, lost connection and the debug-console taps, through the player's scenes against the server
// stand-in started in this process on free ports.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml;
using lannelio;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static EngineReset;

[Collection("Engine")]
public class ShellTests : IClassFixture<ServerFixture>
{
    /// <summary>
    /// The fixture is kept rather than its server because LostConnectionLogsInAgain replaces
    /// fixture.Server, and later tests must reach the new one through it.
    /// </summary>
    readonly ServerFixture m_fixture;

    /// <summary>
    /// Boots from a clean engine (Boot is the first scene, it opens Login), points config.xml's
    /// ports at the stand-in, then opens Login afresh and waits for its version check.
    /// </summary>
    public ShellTests(ServerFixture fixture)
    {
        m_fixture = fixture;
        // xUnit builds a new instance for each test, so every test starts by clearing the static
        // engine state the previous test left behind.
        EngineReset.Clean();
        Player.Program.Start("Boot");
        WaitFor(() => EngineHost.ActiveScene == "Login");
        PointConfigAt(fixture.Server);
        OpenLogin();
    }

    static string Denied(Bralefen.Types.AccessDenyReason reason)
    {
        // The deny reason is cast to its byte code, which is the key GameErrorCode looks its
        // message up by.
        return GameErrorCode.instance.GetMsg((byte)reason);
    }

    [Fact]
    public void BootOpensLoginOnceConfigAndAgreementAreLoaded()
    {
        Assert.Equal("Login", EngineHost.ActiveScene);
        Assert.Contains("%AgentName", AgreementMsg.instance.GetAgreementMsgContent());
        Assert.True(Shown("GameEngine"));
        // The config's ratio is read with its point on a device whose locale writes a comma.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // In de-DE the decimal separator is a comma; the finally puts the old culture back so
        // later tests on this thread format and parse as before.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        // Exact equality is sound here because 0.25 is exactly representable as a double.
        try { Assert.Equal(0.25, GameConfig_IG.instance.GetRatio()); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void AnotherVersionAsksToUpdateAndKeepsLoginClosed()
    {
        Assert.StartsWith("v" + lannelio.Version.MB_VERSION, Text("version_text"));
        m_fixture.Server.Version = "9.0.0";
        try
        {
            // The message box and the success flag are static and survive a scene load; without
            // clearing them, the waits below would end at once on the previous check's result.
            TopViewModel.Instance().ShowHideMessageUI(false);
            CheckVersion.m_bCheckVersionSuccess = false;
            SceneManager.LoadScene("Login");
            WaitFor(() => Message() != null);
            Assert.Equal(GameErrorCode.instance.GetMsg(GameErrorCode.LOBBY_NEW_VERSION_DETECTED), Message());
            // Neither button is clicked, so the update path is not started here.
            Assert.True(Shown("YesBtn") && Shown("NoBtn"));
            Login("demo", "demo1234");
            // Thirty frames give a login attempt time to start; the lock flag staying false and
            // there being no user client show that the login did nothing.
            Frames(30);
            Assert.False(LobbyLoginBtn.m_bLoginBtnClick);
            Assert.Null(ClientNetwork.Instance.m_userClient);

            // Free play compares part by part; a missing part counts as 0.
            foreach (string version in new[] { "3.40", "3.40.757.1" })
            {
                m_fixture.Server.Version = version;
                TopViewModel.Instance().ShowHideMessageUI(false);
                CheckVersion.m_bCheckVersionSuccess = false;
                SceneManager.LoadScene("Login");
                // The wait ends on either outcome, so the assertion decides which one happened:
                // only "3.40" may pass.
                WaitFor(() => CheckVersion.m_bCheckVersionSuccess || Message() != null);
                Assert.Equal(version == "3.40", CheckVersion.m_bCheckVersionSuccess);
            }
        }
        finally
        {
            // The server is shared through the fixture, so its version is restored even when an
            // assertion fails.
            m_fixture.Server.Version = lannelio.Version.MB_VERSION;
        }
    }

    /// <summary>
    /// Boots as on the device (streaming assets read through WWW by plain paths) with another version
    /// on the server and a build that isn't free-play, lets <paramref name="before"/> see the APK's
    /// download folder, confirms the update and waits for the installer's answer. Returns the APK
    /// written and what the server serves: the pieces that its CRC list names, each stored reversed.
    /// </summary>
    byte[][] UpdateOnAndroid(Action<string> before)
    {
        // This second clean boot replaces the desktop boot from the constructor, because the
        // Android platform has to be set from the start.
        EngineReset.Clean();
        // It is cleared so the wait sees the loading XML from this boot and not a value left from
        // an earlier one.
        DownloadLabel.m_LoadingXml = null;
        Player.Program.Start("Boot", RuntimePlatform.Android);
        WaitFor(() => EngineHost.ActiveScene == "Login" && DownloadLabel.m_LoadingXml != null);
        StandIn server = m_fixture.Server;
        // With an ApkName of "x", the pieces go to ".../Downloads/x_9.0.0" and the joined file to
        // ".../x_Update.apk".
        string name = server.ApkName + "_9.0.0", apk = Application.persistentDataPath + "/" + server.ApkName + "_Update.apk";
        string pieces = Application.persistentDataPath + "/Downloads/" + name;
        // The node is changed in the config document held in memory, so the finally sets it back
        // to "1".
        XmlNode freePlayer = GameConfig_IG.instance.GetData().SelectSingleNode("/GameConfig/FreePlayer");
        server.Version = "9.0.0";
        freePlayer.InnerText = "0";
        try
        {
            // Deleting first means the File.Exists wait can only succeed on a file written by this
            // run.
            File.Delete(apk);
            // The callback runs after the Android boot and before the update starts, so whatever
            // it places in the piece folder is there when the updater looks.
            before?.Invoke(pieces);
            PointConfigAt(server);
            EngineHost.SceneBuilder = Player.Program.Build;
            SceneManager.LoadScene("Login");
            WaitFor(() => Message() != null);
            Click("YesBtn");
            WaitFor(() => File.Exists(apk) && Message() != null);
            Console.WriteLine("Android update: " + apk + " " + new FileInfo(apk).Length + " bytes, " + Text("ProgressPanel/Percent") + ", installer: " + Message());
            Assert.Equal("100%", Text("ProgressPanel/Percent"));

            using HttpClient http = new HttpClient();
            string url = "http://127.0.0.1:" + server.HttpPort + "/" + GameConfig_IG.instance.GetAssetbundleFolder() + "/9.0.0/" + name + "/";
            XmlDocument list = new XmlDocument();
            // The list is decompressed with CLZF2 and read as text; its SplitFile nodes name the
            // pieces in the order they are joined.
            list.LoadXml(IG_StringConvert.GetString(CLZF2.Decompress(http.GetByteArrayAsync(url + "apk_version.bin").Result)));
            // Each piece is reversed back and the pieces are joined in list order; for example, a
            // piece served as 3,2,1 adds 1,2,3.
            byte[] served = list.SelectNodes("//SplitFile").Cast<XmlNode>()
                .SelectMany(piece => http.GetByteArrayAsync(url + piece.Attributes["file"].Value).Result.Reverse()).ToArray();
            return new[] { File.ReadAllBytes(apk), served };
        }
        finally
        {
            // The cleanup restores the shared server and config and removes the APK and the piece
            // folder, so a later boot finds none of them.
            server.Version = lannelio.Version.MB_VERSION;
            freePlayer.InnerText = "1";
            File.Delete(apk);
            if (Directory.Exists(pieces))
                Directory.Delete(pieces, true);
        }
    }

    [Fact]
    public void AnApkPieceLeftOnTheDeviceThatFailsItsCrcIsFetchedAgain()
    {
        byte[][] apk = UpdateOnAndroid(pieces =>
        {
            Directory.CreateDirectory(pieces);
            // A three-byte "_1.bin" piece is planted; it cannot match its CRC, so equal arrays
            // show that the piece was downloaded again rather than used as found.
            File.WriteAllBytes(pieces + "/" + Path.GetFileName(pieces) + "_1.bin", new byte[] { 1, 2, 3 });
        });
        Assert.Equal(apk[1], apk[0]);
    }

    [Fact]
    public void LoginReachesTheLobbyWithTheServersMoney()
    {
        m_fixture.Server.FindAccount("player1").Money = 43210;
        Login("player1", "pass1");
        WaitFor(() => EngineHost.ActiveScene == "Lobby");
        Frames(2);
        Assert.Equal("43210", Text("Credit/Number"));
        Assert.Equal("ID : player1", Text("Panel/UserName"));
        Assert.True(LobbyGameDef.Instance.IsGameOpenedByGameName("IG_OceanKing2"));
        Assert.Equal("OceanKing2", LobbyGameDef.Instance.GetSceneNameByGameName("IG_OceanKing2"));
    }

    [Fact]
    public void WrongPasswordTellsAccessDeniedAndUnlocksTheButtons()
    {
        Login("demo", "wrong");
        WaitFor(() => Message() != null);
        Assert.Equal(Denied(Bralefen.Types.AccessDenyReason.PASSWORD_INCORRECT), Message());
        Assert.False(LobbyLoginBtn.m_bLoginBtnClick);
        // Confirming closes the error; the retry waits for a new version check and the login
        // button, which shows nothing stayed locked.
        Click("ConfirmBtn");
        WaitFor(() => CheckVersion.m_bCheckVersionSuccess && Shown("LoginBtn"));
        Login("demo", "demo1234");
        WaitFor(() => EngineHost.ActiveScene == "Lobby");
    }

    [Fact]
    public void FailedConnectionUnlocksTheButtons()
    {
        // Port 1 on the local host gives the login no server to connect to.
        GameConfig_IG.instance.GetData().SelectSingleNode("/GameConfig/Server[@Name='Login']/Port").InnerText = "1";
        Login("demo", "demo1234");
        // The failed connect has to release the click lock, or the login buttons would stay
        // blocked.
        WaitFor(() => !LobbyLoginBtn.m_bLoginBtnClick);
        Assert.Equal("Login", EngineHost.ActiveScene);
    }

    [Fact]
    public void FreePlayGetsAnAccountOverHttpAndLogsIn()
    {
        Assert.True(Shown("FreePlay Button"));
        Click("FreePlay Button");
        WaitFor(() => EngineHost.ActiveScene == "Lobby");
        Frames(2);
        Assert.True(LoginStage.m_bFreePlayLogin);
        Assert.StartsWith("FP", ClientNetwork.Instance.m_userClient.userName);
        Assert.Equal(StandIn.FREE_PLAY_MONEY.ToString(), Text("Credit/Number"));
        Assert.False(Shown("UserName"));
    }

    [Fact]
    public void FreePlayWithoutAnAccountUnlocksTheButtons()
    {
        GameConfig_IG.instance.m_sFreePlayUrl = "http://127.0.0.1:1";
        Click("FreePlay Button");
        // The click itself sets the lock, so seeing it drop afterwards proves that the failed
        // request released it.
        Assert.True(LobbyLoginBtn.m_bLoginBtnClick);
        WaitFor(() => !LobbyLoginBtn.m_bLoginBtnClick);
        Assert.Equal("Login", EngineHost.ActiveScene);
    }

    [Fact]
    public void SoundPlaysOnChannelsWithVolumeAndMute()
    {
        // As at boot: the channels go to the boot object's listener (the lobby's went with its scene).
        AudioListener listener = Find("GameEngine").GetComponent<AudioListener>();
        GameEngine.Instance().SetSoundListener(listener);
        SoundManager sound = SoundManager.Instance();
        AudioClip loop = Resources.Load("Sounds/TestLoop") as AudioClip;
        AudioClip click = sound.GetSoundFromDic(IG_ResourceLoad.SOUND_SYSTEM_DEF_BTN_CLICKED);
        Assert.NotNull(click);
        // Each play returns its own order number, and the ByOrder calls below use it to address
        // that sound.
        int first = sound.PlaySoundByOrder(loop, 0f, true);
        int second = sound.PlaySoundByOrder(click);
        Assert.NotEqual(first, second);
        Assert.True(sound.GetSoundIsPlayingByOrder(first));

        sound.SetSoundVolume(0.5f);
        sound.SetSoundVolumeByOrder(first, 0.2f);
        // Volumes are floats, so the comparison uses three decimal places.
        Assert.Equal(0.2f, sound.GetSoundVolumeByOrder(first), 3);
        sound.SetSoundMute(true);
        Assert.True(sound.GetSoundIsMute());
        // Mute is checked on the AudioSource itself, picked out by its clip from the sources on
        // the listener's object.
        Assert.True(listener.gameObject.GetComponents<AudioSource>().Single(s => s.clip == loop).mute);
        sound.SetPause(true);
        Assert.False(sound.GetSoundIsPlayingByOrder(first));
        sound.SetPause(false);
        sound.StopSoundbyOrder(first);
        Assert.False(sound.GetSoundIsPlayingByOrder(first));
        // Mute and volume go back to normal before the lobby part, so the speaker buttons start
        // from unmuted sound.
        sound.SetSoundMute(false);
        sound.SetSoundVolume(1f);

        // The lobby's speaker mutes sound and music, and unmutes them.
        Login("demo", "demo1234");
        WaitFor(() => EngineHost.ActiveScene == "Lobby");
        Frames(2);
        Click("TopBar/Setting");
        Click("Speaker/OnBtn");
        Assert.True(sound.GetSoundIsMute() && sound.GetMusicIsMute());
        Click("Speaker/OffBtn");
        Assert.False(sound.GetSoundIsMute() || sound.GetMusicIsMute());
    }

    [Fact]
    public void LogoutReturnsToLoginAndExitQuits()
    {
        Login("demo", "demo1234");
        WaitFor(() => EngineHost.ActiveScene == "Lobby");
        Click("Logout");
        WaitFor(() => EngineHost.ActiveScene == "Login");
        // Logging out drops the user client.
        Assert.Null(ClientNetwork.Instance.m_userClient);

        // What the exit box's Yes does: the state manager moves to GS_EXIT, which quits (the next
        // test's start takes the quit request back).
        ClientNetwork.Instance.OnCloseExitBox();
        // The exit box's Yes is bypassed by calling its handler directly.
        WaitFor(() => EngineHost.QuitRequested);
        Assert.Equal("LobbyExit", EngineHost.ActiveScene);
    }

    [Fact]
    public void LostConnectionLogsInAgain()
    {
        Login("player2", "pass2");
        WaitFor(() => EngineHost.ActiveScene == "Lobby");
        StandIn server = m_fixture.Server;
        server.Stop();
        m_fixture.Server = StandIn.Start(server.TcpPort, server.HttpPort);
        WaitFor(() => Shown("ErrorMessageUI"));
        // The error box must show first, then the client reconnects on its own and the box closes
        // while the lobby stays open.
        WaitFor(() => !Shown("ErrorMessageUI") && ClientNetwork.Instance.m_userClient.IsConnected() && EngineHost.ActiveScene == "Lobby");
        Assert.Equal("player2", ClientNetwork.Instance.m_userClient.userName);
    }

    [Fact]
    public void TapSequenceOpensTheLogConsole()
    {
        // IsOpen is static, so it is reset in case an earlier test left the console open.
        DebugConsole.IsOpen = false;
        foreach (int i in new[] { 1, 2, 3, 4, 1, 2, 3 })
            Click("DebugBtn" + i);
        Assert.False(DebugConsole.IsOpen);
        // The eighth tap completes 1,2,3,4,1,2,3,4 and opens the console; one more tap on 4 closes
        // it.
        Click("DebugBtn4");
        Assert.True(DebugConsole.IsOpen);
        Click("DebugBtn4");
        Assert.False(DebugConsole.IsOpen);

        // Because of the doubled 2, no eight taps in a row spell the sequence, so the console
        // stays closed even though the last seven taps match its end.
        foreach (int i in new[] { 1, 2, 2, 3, 4, 1, 2, 3, 4 })
            Click("DebugBtn" + i);
        Assert.False(DebugConsole.IsOpen);
    }
}
