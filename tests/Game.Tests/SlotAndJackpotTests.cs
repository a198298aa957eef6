// The controls made for slot games and a game's password dialog, run on the
// example's slot screen (examples/Slot) through the player's input lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Slot;
using Player;
using static EngineReset;

/// <summary>
/// Same collection as ShellTests, so the two never run at once over the shared engine state.
/// </summary>
[Collection("Engine")]
public class SlotAndJackpotTests : IDisposable, IClassFixture<ServerFixture>
{
    /// <summary>
    /// Every error or exception Unity logs during a test is gathered here; Dispose fails the test
    /// if any were logged.
    /// </summary>
    readonly List<string> m_errors = new List<string>();
    readonly SlotGame m_game;
    readonly Server.StandIn m_server;

    public SlotAndJackpotTests(ServerFixture fixture)
    {
        m_server = fixture.Server;
        EngineReset.Clean();
        // Subscribed before Start so errors logged while the slot screen starts are caught too.
        Application.logMessageReceived += OnLog;
        Slot.Program.Start();
        // Two frames let the scene's objects come up before FindObjectOfType looks for the game.
        Run("frames 2");
        m_game = UnityEngine.Object.FindObjectOfType<SlotGame>();
    }

    public void Dispose()
    {
        // Unsubscribed before the assertion so the handler does not stay attached to the static
        // event when the assertion throws.
        Application.logMessageReceived -= OnLog;
        Assert.Empty(m_errors);
    }

    void OnLog(string condition, string stack, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error) m_errors.Add(condition);
    }

    static void Run(params string[] lines)
    {
        StringWriter output = new StringWriter();
        // Lines are joined with "\n" and run through the player's input loop; any output
        // containing "Exception" fails the step.
        Player.Program.RunInput(new StringReader(string.Join("\n", lines)), output);
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void BetStepsAndWrapsAndRefusesABetTheMoneyDoesNotCover()
    {
        // Levels 1, 2, 5, 10, 20 on 9 lines, money 2000.
        Run("click Play/Positive", "click Play/Positive");
        // Two steps up from 1 give 2 and then 5; the total bet is 5 × 9 lines = 45.
        Assert.Equal("5", Text("Play/Label"));
        Assert.Equal("45", Text("TotalPlay/Label"));
        // Three more steps go 10, 20 and then wrap to 1; stepping down from 1 wraps to 20.
        Run("click Play/Positive", "click Play/Positive", "click Play/Positive");
        Assert.Equal("1", Text("Play/Label"));
        Run("click Play/Negative");
        Assert.Equal("20", Text("Play/Label"));

        bool bEnough;
        // With money 100, a bet of 20 × 9 = 180 is not covered, so the bet drops to 10 (90 ≤ 100).
        m_game.m_bar.SetMoney(100, out bEnough);
        Assert.Equal("10", Text("Play/Label"));
        // Stepping up from 10 skips 20, which costs 180, and wraps to 1; stepping down from 1
        // lands on 10, the highest level the money covers.
        Run("click Play/Positive");
        Assert.Equal("1", Text("Play/Label"));
        Run("click Play/Negative");
        Assert.Equal("10", Text("Play/Label"));
    }

    [Fact]
    public void SpinCallsTheGameButNotWithoutTheMoney()
    {
        // A press followed by a click makes one spin.
        Run("press SpinBtn", "click SpinBtn");
        Assert.Equal(1, m_game.m_iSpins);
        Run("frames 60");
        Assert.Equal(m_game.m_server.m_iMoney.ToString(), Text("Credit/Number"));

        bool bEnough;
        // 5 is below the smallest total bet of 1 × 9 = 9, so bEnough is false and the spin count
        // stays at 1.
        m_game.m_bar.SetMoney(5, out bEnough);
        Assert.False(bEnough);
        Run("press SpinBtn", "click SpinBtn", "frames 30");
        Assert.Equal(1, m_game.m_iSpins);
    }

    [Fact]
    public void HoldingSpinOpensAutoSpinAndItCountsDown()
    {
        // Let go before the hold time without a click (dragged off): nothing happens.
        Run("press SpinBtn", "release SpinBtn", "frames 40");
        Assert.False(Shown("AutoSpinPanel"));
        Assert.Equal(0, m_game.m_iSpins);
        // Holding for 35 frames passes the hold time, so the release opens the auto-spin panel
        // instead of spinning.
        Run("press SpinBtn", "frames 35", "release SpinBtn");
        Assert.True(Shown("AutoSpinPanel"));
        Run("click Spin1Btn");
        Assert.Equal(1, m_game.m_iSpins);
        // Ten auto spins: the first has run and 9 remain on the label. After 400 frames all 10
        // have run, and the normal SpinBtn is back.
        Assert.Equal("9", Text("AutoSpinBtn/Label"));
        Run("frames 400");
        Assert.Equal(10, m_game.m_iSpins);
        Assert.True(Shown("SpinBtn"));
        Assert.False(Shown("AutoSpinBtn"));
    }

    [Fact]
    public void ChestGameStartPickTimeOutRevealSettleWinTake()
    {
        S4R_GameData data = S4R_GameData.Instance;
        S4R_TreasureMgr treasure = m_game.m_jp.m_TreasureMgr;
        // The cheat and JpItem make this spin start the chest game with 3 picks toward a goal of
        // 50.
        Run("click CheatBtn", "click JpItem", "press SpinBtn", "click SpinBtn", "frames 150");
        Assert.Equal("3", treasure.m_txtSelectCount.text);
        Assert.Equal("/50", Text("Goal/Goal"));

        // No pick in time, the level's first one too: the countdown (wall-clock seconds) picks a
        // closed chest; once it is shown the chests open for the next pick.
        Func<int> opened = () => treasure.m_vecSymbolHnd.Count(s => s.status == S4R_UISymbolHnd.Status.OPENED);
        // Player.Program.Wait is used because the countdown runs on wall-clock time; the loop
        // gives up after 100 × 0.1 s = 10 s. The frame loop below is capped at 300 frames.
        for (int i = 0; i < 100 && opened() < 1; i++) Player.Program.Wait(0.1);
        for (int i = 0; i < 300 && !treasure.m_vecSymbolHnd.Any(s => s.status == S4R_UISymbolHnd.Status.CAN_CLICK); i++) Run("frames 1");
        Assert.Equal(1, opened());
        Assert.Equal("2", treasure.m_txtSelectCount.text);
        // The chest the countdown opened shows this level's m_iThisJPScores.
        Assert.Equal(data.m_iThisJPScores.ToString(), Text(treasure.m_vecSymbolHnd.First(s => s.status == S4R_UISymbolHnd.Status.OPENED).name + "/Score"));

        // A click spends a pick (2 to 1), and 90 frames let the reveal finish before the chests
        // are waited on again.
        Run("click " + treasure.m_vecSymbolHnd.First(s => s.status == S4R_UISymbolHnd.Status.CAN_CLICK).name, "frames 90");
        Assert.Equal("1", treasure.m_txtSelectCount.text);
        for (int i = 0; i < 300 && !treasure.m_vecSymbolHnd.Any(s => s.status == S4R_UISymbolHnd.Status.CAN_CLICK); i++) Run("frames 1");

        // The level's last pick shows what every chest held.
        Run("click " + treasure.m_vecSymbolHnd.First(s => s.status == S4R_UISymbolHnd.Status.CAN_CLICK).name, "frames 90");
        // After the level's last pick, each ChestN shows its entry in m_vecCurLvJPScoresMap.
        for (int i = 0; i < SlotServer.CHESTS; i++)
            Assert.Equal(data.m_vecCurLvJPScoresMap[i].ToString(), Text("Chest" + i + "/Score"));

        int iMoney = m_game.m_server.m_iMoney;
        bool bTaken = false;
        // Each round either clicks a chest that can be opened or, once the win counter has rolled
        // up to m_iFinalJPWin, clicks TakeBtn. The 300-round cap ends the loop if the game never
        // finishes.
        for (int i = 0; i < 300 && !m_game.m_jp.IsJpGameFinish; i++)
        {
            S4R_UISymbolHnd closed = treasure.m_vecSymbolHnd.FirstOrDefault(s => s.status == S4R_UISymbolHnd.Status.CAN_CLICK);
            if (closed != null) Run("click " + closed.name);
            else if (data.m_iFinalJPWin > 0 && m_game.m_jp.m_JpTitleMgr.m_numAniWin.GetNumber() == data.m_iFinalJPWin)
            {
                Run("frames 2", "click TakeBtn");
                bTaken = true;
            }
            Run("frames 10");
        }
        Assert.True(bTaken);
        Assert.True(m_game.m_jp.IsJpGameFinish);
        // The money must rise by exactly the final JP win.
        Assert.Equal(iMoney + data.m_iFinalJPWin, m_game.m_server.m_iMoney);
        Run("frames 40");
        Assert.False(Shown("JpMain"));
        Assert.True(Shown("SpinBtn"));
        Assert.Equal(m_game.m_server.m_iMoney.ToString(), Text("Credit/Number"));
    }

    [Fact]
    public void BoardRollsToNewValuesByTheBet()
    {
        S4R_JpBoardMgr board = m_game.m_board;
        // Grand reads 0 before any bet step.
        Assert.Equal(0, board.Grand);
        Run("click Play/Positive", "click Play/Positive", "click Play/Positive", "frames 30");
        Assert.Equal("50000", board.m_labGrand.text);

        // Adding 20000 to pool entry 3 moves the shown Grand at bet 10 from 50000 to 60000. After
        // 10 frames it is still rolling strictly between them, and after 200 frames it has
        // arrived.
        m_game.m_server.m_vecPool[3] += 20000;
        board.SetJpValues(m_game.m_server.m_vecPool);
        Run("frames 10");
        Assert.InRange(board.Grand, 50001, 59999);
        Run("frames 200");
        Assert.Equal(60000, board.Grand);
    }

    [Fact]
    public void TopBarShowsCreditSwitchesCurrencyOpensSettingsHistoryAndTheGamesInfo()
    {
        Assert.Equal("2000", Text("Credit/Number"));
        // config.xml turns the switch on, at a ratio of 0.25.
        Run("click CreditBg");
        Assert.Equal("MYR", Text("Credit/Title"));
        // 2000 credits × 0.25 = 500, shown with two decimals.
        Assert.Equal("500.00", Text("Credit/Number"));
        Run("click CreditBg");
        Assert.Equal("Credit", Text("Credit/Title"));
        Assert.Equal("2000", Text("Credit/Number"));

        Run("click Setting");
        Assert.True(Shown("History") && Shown("Close") && Shown("OnBtn"));
        // The Setting button stays disabled while its panel is open and is enabled again after
        // Close.
        Assert.False(Player.Program.Find("Setting").GetComponent<UIButton>().isEnabled);

        // LogLines gathers what is logged during the action; History is expected to log a line
        // mentioning webview.
        Assert.Contains(LogLines(() => Run("click History")), l => l.IndexOf("webview", StringComparison.OrdinalIgnoreCase) >= 0);
        Run("click Close");
        Assert.False(Shown("History"));
        Assert.True(Player.Program.Find("Setting").GetComponent<UIButton>().isEnabled);

        Assert.Contains(LogLines(() => Run("click InfoBtn", "frames 1")), l => l.StartsWith("[slot] info: bets 1/2/5/10/20"));
    }

    [Fact]
    public void CheatButtonReachesBothPanelsAndAnItemTheGame()
    {
        Assert.False(Shown("JpItem") || Shown("JpScroll"));
        Run("click CheatBtn");
        Assert.Equal("JP game", Text("JpItem/Label"));
        Assert.Equal("JP game", Text("JpScroll/Label"));
        // Choosing JpScroll sends the cheat "JP" to the game's server and hides both panels.
        Run("click JpScroll");
        Assert.Equal("JP", m_game.m_server.m_sCheat);
        Assert.False(Shown("JpItem") || Shown("JpScroll"));
    }

    [Fact]
    public void InAGameTheDialogTellsAWrongOldPasswordAndChangesItForTheNextLogin()
    {
        PointConfigAt(m_server);
        Slot.Program.Login("player2", "pass2");
        WaitFor(() => EngineHost.ActiveScene == "Lobby");
        // Path prefix of the cloned change-password dialog; every field and button below is found
        // under it.
        const string pw = "ChangePW(Clone)/MainView/";
        Run("frames 2", "click ChpwBtn", "type " + pw + "Current wrong", "type " + pw + "New fresh2", "type " + pw + "Confirm fresh2", "click " + pw + "SubmitBtn");
        // A wrong current password is answered with the server's message and code 2100.
        WaitFor(() => Text(pw + "Msg") == "[b]Old password incorrect (2100)");
        Assert.Equal("Change password", Text(pw + "Label0"));
        // With no address the dialog says so and unlocks.
        lannelio.GameConfig_IG.instance.GetData().SelectSingleNode("/GameConfig/ChangePW/AsmxURL").InnerText = "";
        Run("frames 10", "click " + pw + "SubmitBtn", "frames 10");
        Assert.Equal("[b]Sorry, Change password URL/Host is not exist!", Text(pw + "Msg"));
        Assert.True(Find(pw + "CloseBtn").GetComponent<UIButton>().isEnabled);
        PointConfigAt(m_server);

        // Only Current is retyped; New and Confirm still hold fresh2 from the first attempt.
        Run("type " + pw + "Current pass2", "click " + pw + "SubmitBtn");
        try
        {
            WaitFor(() => Shown("SuccessView") && Find(pw + "CloseBtn").GetComponent<UIButton>().isEnabled);
            Run("click " + pw + "CloseBtn");
            // Closing after success returns to Login, where only the new password is tried.
            WaitFor(() => EngineHost.ActiveScene == "Login");
            Slot.Program.Login("player2", "fresh2");
            WaitFor(() => EngineHost.ActiveScene == "Lobby");
        }
        finally
        {
            // The shared fixture's account gets its old password back even if the test fails.
            m_server.FindAccount("player2").Password = "pass2";
        }
    }
}
