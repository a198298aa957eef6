// The lobby: category tabs and icons, launching a game, change password, news
// and the live casino, through the player's scenes against the server stand-in started in this
// process on free ports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using lannelio;
using Server;
using UnityEngine;
using Xunit;
using static EngineReset;

/// <summary>
/// Sharing the Engine collection keeps xUnit from running these tests in parallel with the other
/// classes that drive the same engine host and ClientNetwork instance.
/// </summary>
[Collection("Engine")]
public class LobbyTests : IClassFixture<ServerFixture>
{
    /// <summary>
    /// IClassFixture creates the fixture once for the class and shares it across all its tests. Its
    /// Server holds the accounts and jackpots, and its Log records the requests that Logged and
    /// LogLines look at.
    /// </summary>
    readonly ServerFixture m_fixture;

    public LobbyTests(ServerFixture fixture)
    {
        m_fixture = fixture;
    }

    /// <summary>
    /// Logs in from a fresh Login scene (booting once) and waits until the lobby has laid out its
    /// icons from the server's XML.
    /// </summary>
    void EnterLobby(string user, string password)
    {
        // Clearing the shared log under its lock lets each test's Logged checks see only what
        // happened after this login, and keeps out other threads that add to it.
        lock (m_fixture.Log) m_fixture.Log.Clear();
        // A client still logged in from an earlier test is sent back to login first, so the new
        // credentials take effect.
        if (ClientNetwork.Instance.m_userClient != null)
            ClientNetwork.Instance.OnReturnLogin();
        EngineHost.Platform = RuntimePlatform.LinuxEditor;
        // Boot runs only when no GameEngine exists yet; later entries reuse it and only reopen the
        // login.
        if (GameEngine.Instance() == null)
        {
            Player.Program.Start("Boot");
            WaitFor(() => EngineHost.ActiveScene == "Login");
        }
        PointConfigAt(m_fixture.Server);
        OpenLogin();
        Login(user, password);
        WaitFor(() => EngineHost.ActiveScene == "Lobby");
        // The OceanKing2 tile's name shows once the lobby has laid out its icons; the two extra
        // frames come before the test starts clicking.
        WaitFor(() => Shown("Grid/OceanKing2/Name"));
        Frames(2);
    }

    /// <summary>
    /// Matches an exact object name or a path suffix that starts at a slash. So
    /// "Large/Label_Fishing" only matches a Label_Fishing whose parent is named Large.
    /// </summary>
    static bool Shown(string name) { return EngineHost.AllObjects(false).Any(o => o.name == name || Path(o).EndsWith("/" + name)); }

    /// <summary>
    /// Builds "Root/…/name" by walking the transform parents up to the root.
    /// </summary>
    static string Path(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    static void Type(string name, string text)
    {
        Find(name).GetComponent<UIInput>().value = text;
    }

    /// <summary>
    /// Find still locates a tile that is filtered out, so hidden is judged by its sprite and
    /// collider being disabled rather than by the tile being absent.
    /// </summary>
    static bool TileShown(string name)
    {
        GameObject tile = Find("Grid/" + name);
        return tile.GetComponent<UISprite>().enabled && tile.GetComponent<BoxCollider2D>().enabled;
    }

    static string Downloads(string scene)
    {
        return Application.dataPath + "/Downloads/" + scene;
    }

    [Fact]
    public void CategoryTabsAndIconsComeFromTheServersXml()
    {
        EnterLobby("demo", "demo1234");
        // Fishing 1 and Multi 2 are large, Single (Arcade) 3 and Live (Casino) 4 small; no slot game.
        Assert.True(Shown("Large/Label_Fishing") && Shown("Large/Label_Multi"));
        Assert.True(Shown("Small/Label_Single") && Shown("Small/Label_Live"));
        Assert.False(Shown("Label_Slot") || Shown("Large/Label_Live") || Shown("Small/Label_Fishing"));
        Assert.True(TileShown("OceanKing2") && TileShown("WelbeBex") && TileShown("99_EV"));
        Assert.Equal("OceanKing2", Text("Grid/OceanKing2/Name"));

        // The fishing tab filters the grid to fishing games and swaps the label board for a back
        // button.
        Click("Large/Label_Fishing");
        WaitFor(() => Shown("BackLobbyBtn"));
        Assert.True(TileShown("OceanKing2") && TileShown("WelbeBex"));
        Assert.False(TileShown("99_EV"));
        Assert.False(Shown("LabelBoard/Labels"));

        Click("BackLobbyBtn");
        WaitFor(() => Shown("LabelBoard/Labels"));
        Assert.True(TileShown("99_EV"));
        Assert.True(Shown("Tabs/SingleTab") && !Shown("Tabs/FishTab"));
        Assert.True(Shown("Laura/JP") && Shown("MagicPlus/S4R"));
    }

    [Fact]
    public void TheJackpotGamesTilesAndThePoolCounterRollToTheServersNewJackpots()
    {
        EnterLobby("demo", "demo1234");
        Jackpots jackpots = m_fixture.Server.Jackpots;
        // game is the jackpot of game 32010001 at index 0, and pool is entry 3 of the S4R pool.
        // Both are compared as displayed text.
        int game = jackpots.Game(32010001, 0), pool = jackpots.S4R[3];
        Assert.Equal(game.ToString(), Text("Laura/JP/Number"));
        Assert.True(Shown("Laura/Locked") && Text("MagicPlus/S4R/Number") == pool.ToString() && Text("Panel/S4RPool") == pool.ToString());

        // The waits below expect this contribution to raise both the game jackpot and the pool by
        // 2000.
        jackpots.Contribute(32010001, 200000);
        WaitFor(() => Text("Laura/JP/Number") != game.ToString() && Text("Panel/S4RPool") != pool.ToString());
        // A value strictly between the old and the final jackpot shows the number rolls there
        // rather than jumping.
        Assert.InRange(int.Parse(Text("Laura/JP/Number")), game + 1, game + 1999);
        WaitFor(() => Text("Laura/JP/Number") == (game + 2000).ToString() && Text("MagicPlus/S4R/Number") == (pool + 2000).ToString());
        // The pool counter takes 50 seconds to roll.
        Assert.InRange(int.Parse(Text("Panel/S4RPool")), pool + 1, pool + 1999);
    }

    [Fact]
    public void AGameIsDownloadedCheckedJoinedInTheChosenThemeAndBackLeadsToTheLobby()
    {
        // Removing any earlier copy forces a full download, so both files below must come from
        // this run.
        if (Directory.Exists(Downloads("WelbeBex")))
            Directory.Delete(Downloads("WelbeBex"), true);
        EnterLobby("demo", "demo1234");
        Click("Grid/WelbeBex");
        WaitFor(() => EngineHost.ActiveScene == "LoadingGame");
        Assert.True(File.Exists(Downloads("WelbeBex") + "/WelbeBex_0.bin") && File.Exists(Downloads("WelbeBex") + "/WelbeBex_info.bin"));
        Assert.NotNull(LobbyDownloader.m_bundle);

        // The server has two themes: two buttons, the third hidden.
        WaitFor(() => Shown("Themes/High"));
        Assert.Equal("Classic", Text("Themes/Classic/Label"));
        Assert.False(Shown("Themes/Super"));
        // Searching with true finds the game's main component wherever it sits in the loaded
        // scene.
        Assert.True(EngineHost.AllObjects(true).Any(o => o.GetComponent<WelbeBex.WelbeBex_MainGame>() != null));
        Click("Themes/High");
        WaitFor(() => WelbeBex.WelbeBex_Client.Instance.IsJoined);
        Assert.True(m_fixture.Logged("demo joins IG_WelbeBex_Room_01"));

        // The game's way back: leave the theme and go to game choice, which is the lobby again.
        ClientNetwork.Instance.LeaveCurrentGame();
        // The game's back path leaves the theme first and then asks for game choice, which passes
        // through the ExitGame scene to the lobby.
        ClientNetwork.Instance.OnReturnSelectGame();
        WaitFor(() => EngineHost.ActiveScene == "ExitGame");
        // The lobby is back once the ExitGame root is gone and the WelbeBex tile's name shows
        // again.
        WaitFor(() => !Shown("UIRoot_ExitGame") && Shown("Grid/WelbeBex/Name"));
        Assert.True(Shown("Panel/TopBar") && Shown("Large/Label_Fishing"));
        // The local copy now matches the server's CRC list: neither the download nor the update badge.
        Assert.False(Shown("Grid/WelbeBex/Download"), "download");
        Assert.False(Shown("Grid/WelbeBex/Update"), "update");
    }

    [Fact]
    public void ALocalSplitFileThatFailsItsCrcIsFetchedAgainAlone()
    {
        EnterLobby("demo", "demo1234");
        Click("Grid/WelbeBex");
        WaitFor(() => EngineHost.ActiveScene == "LoadingGame");
        // Three bytes cannot match the stored CRC of split file 1, while files 0 and 2 are left
        // intact.
        File.WriteAllBytes(Downloads("WelbeBex") + "/WelbeBex_1.bin", new byte[] { 1, 2, 3 });

        EnterLobby("demo", "demo1234");
        Click("Grid/WelbeBex");
        WaitFor(() => EngineHost.ActiveScene == "LoadingGame");
        // Only file 1 is requested again, and it is restored to its full 4096 bytes.
        Assert.True(m_fixture.Logged("WelbeBex/WelbeBex_1.bin -> 200"));
        Assert.False(m_fixture.Logged("WelbeBex_0.bin") || m_fixture.Logged("WelbeBex_2.bin"));
        Assert.Equal(4096, new FileInfo(Downloads("WelbeBex") + "/WelbeBex_1.bin").Length);

        // The fish game that keeps the other bundles opens again after a way back through login.
        for (int i = 0; i < 2; i++)
        {
            EnterLobby("demo", "demo1234");
            Click("Grid/OceanKing2");
            WaitFor(() => EngineHost.ActiveScene == "LoadingGame");
        }
    }

    [Fact]
    public void WithoutBundlesTheGameOpensAtOnceAndBackStillLeadsToTheLobby()
    {
        EnterLobby("demo", "demo1234");
        // The in-memory config is edited so the game skips bundles. The finally block restores it,
        // so later tests in this process still use bundles.
        XmlNode use = GameConfig_IG.instance.GetData().SelectSingleNode("/GameConfig/Assetbundle/IsUse");
        use.InnerText = "0";
        try
        {
            Click("Grid/WelbeBex");
            Frames(1);
            Assert.Equal("LoadingGame", EngineHost.ActiveScene);
            // With bundles off, no version file is requested, and a single frame reaches
            // LoadingGame.
            Assert.False(m_fixture.Logged("WelbeBex_version.bin"));
            ClientNetwork.Instance.OnReturnSelectGame();
            WaitFor(() => EngineHost.ActiveScene == "ExitGame");
            Frames(1);
            // The ExitGame scene shows the lobby loading text while it goes back.
            Assert.Equal(CommonStringTable.instance.GetMsg(CommonStringTable.LOBBY_LOADING_TEXT), Text("Panel/LoadingText"));
            WaitFor(() => !Shown("UIRoot_ExitGame") && Shown("Grid/WelbeBex/Name"));
        }
        finally
        {
            use.InnerText = "1";
        }
    }

    [Fact]
    public void OnlyOneGameDownloadsAtATime()
    {
        EnterLobby("demo", "demo1234");
        Click("Grid/WelbeBex");
        Click("Grid/OceanKing2");
        // A second click while the first game downloads is answered with the downloading message
        // and starts nothing.
        Assert.Equal(GameErrorCode.instance.GetMsg(GameErrorCode.LOBBY_GAME_DOWNLOADING), Message());
        WaitFor(() => EngineHost.ActiveScene == "LoadingGame");
        // The loading scene still belongs to the first game clicked.
        Assert.Equal("WelbeBex", LoadingBar.m_sLoadingSceneName);
    }

    [Fact]
    public void ThePasswordIsChangedAndAWrongOldPasswordIsToldAsSuch()
    {
        EnterLobby("player1", "pass1");
        Click("TopBar/Setting");
        Click("Speaker/Password");
        Assert.Equal("player1", Text("MainView/Account"));
        Type("MainView/Current", "wrong");
        Type("MainView/New", "fresh1");
        Type("MainView/NewConfirm", "fresh1");
        Click("MainView/SubmitBtn");
        WaitFor(() => Shown("MsgView"));
        Assert.True(Shown("MsgView/OriginalError") && Shown("MsgView/FailureSymbol"));
        // After the wrong old password, the server's stored password is unchanged.
        Assert.Equal("pass1", m_fixture.Server.FindAccount("player1").Password);

        // Closing the message keeps the fields: only the old password is typed again.
        Click("MsgView/ConfirmBtn");
        // The new password fields keep their values after the message closes.
        Assert.Equal("fresh1", Find("MainView/NewConfirm").GetComponent<UIInput>().value);
        Type("MainView/Current", "pass1");
        Click("MainView/SubmitBtn");
        WaitFor(() => Shown("MsgView"));
        try
        {
            Assert.True(Shown("MsgView/Success"));
            Assert.Equal("fresh1", m_fixture.Server.FindAccount("player1").Password);
            Click("MsgView/ConfirmBtn");
            Assert.False(Shown("PWPage/MainView"));
        }
        finally
        {
            // The password is restored even on failure, since other tests log in as player1 with
            // pass1.
            m_fixture.Server.FindAccount("player1").Password = "pass1";
        }
    }

    [Fact]
    public void AConfirmationThatDiffersIsRefusedWithoutARequest()
    {
        EnterLobby("player1", "pass1");
        Click("TopBar/Setting");
        Click("Speaker/Password");
        Type("MainView/Current", "pass1");
        Type("MainView/New", "fresh1");
        Type("MainView/NewConfirm", "fresh2");
        Click("MainView/SubmitBtn");
        // Thirty frames give any request time to be logged, so its absence shows the mismatch is
        // caught on the client.
        Frames(30);
        Assert.True(Shown("MsgView/InterDifferently"));
        Assert.False(m_fixture.Logged("change password of player1"));
    }

    [Fact]
    public void NewsFillsItsList()
    {
        EnterLobby("demo", "demo1234");
        // The agreement page is closed first, before the buttons below are used.
        Click("AgreementPage/ExitBtn");
        Assert.False(Shown("AgreementPage"));
        // LogLines captures the log output during the click; the history button opens the
        // transaction log page.
        Assert.Contains(LogLines(() => Click("BottomBar/HistoryBtn")), l => l.Contains("http://127.0.0.1:17080/IGTransLog"));
        Click("BottomBar/NewsBtn");
        Assert.True(Shown("NewsPage"));
        WaitFor(() => Find("NewsPage/CancelBtn").GetComponent<BoxCollider2D>().enabled);
        // The rows are the texts of the labels under the news grid, with empty labels dropped.
        string[] rows = EngineHost.AllObjects(false).Where(o => Path(o).Contains("NewsPage/Scroll View/Grid/")).Select(o => o.GetComponent<UILabel>().text).Where(t => t.Length > 0).ToArray();
        Assert.Equal(new[] { "Welcome to the lobby.", "Two fish games are open: catch the bonus fish for the big prizes." }, rows);
        Click("NewsPage/CancelBtn");
        Assert.False(Shown("NewsPage"));
    }

    [Fact]
    public void TheLiveCasinoButtonGoesThroughItsCalls()
    {
        // These static flags outlive a test, so they are reset before entering the lobby.
        CallWebview.inEV = CallWebview.getEvProvider = CallWebview.EVProvider = false;
        EnterLobby("demo", "demo1234");
        WaitFor(() => CallWebview.getEvProvider && m_fixture.Logged("POST /EV/cashier/balance -> 200"));
        Assert.True(m_fixture.Logged("POST /EV/cashier/create -> 200") && m_fixture.Logged("POST /Live/entity/config -> 200"));
        Assert.True(CallWebview.EVProvider);

        List<string> opened = LogLines(() =>
        {
            Click("Grid/99_EV");
            Assert.True(CallWebview.inEV && Shown("BtnMask") && Shown("EVGame/LoadingBg"));
            WaitFor(() => CallWebview.EVLobbyUrl.Contains("/EV/lobby?category=baccarat&player=demo"));
        });
        Assert.True(m_fixture.Logged("POST /EV/player/login -> 200"));
        Assert.Equal("[WebView] open " + CallWebview.EVLobbyUrl, opened.Last(text => text.StartsWith("[WebView]")));
        CallWebview.inEV = false;
        // A text value with a comma in it stays one value.
        JsonAnalysis json = null;
        // Running the parse on a task with a 3000 ms wait turns a parse that never returns into a
        // failed assertion rather than a stuck test run.
        Assert.True(System.Threading.Tasks.Task.Run(() => json = new JsonAnalysis("{\"msg\":\"a,b\",\"code\":1}")).Wait(3000));
        Assert.Equal("1", json.GetValue("code"));
    }

    [Fact]
    public void LabelsAreOrderedByTheirSortNumbers()
    {
        listMenu menu = new listMenu();
        menu.Add("Live", 3);
        menu.Add("Fishing", 1);
        menu.Add("Slot", 2);
        // getNameByPos returns names ordered by sort number, whatever the order of Add: 1, 2, then
        // 3.
        Assert.Equal(new[] { "Fishing", "Slot", "Live" }, Enumerable.Range(0, menu.lenght()).Select(menu.getNameByPos));
    }
}
