// The tests share one process, so each test class calls EngineReset.Clean() at its start: the engine
// stand-in and the game's singletons go back to how the program finds them when it starts.
// Also the helpers that several test classes share, and their server stand-in fixture.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Bralefen.Serialization;
using Bralefen.Types;
using DG.Tweening;
using PathologicalGames;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using VELLAVEL;

/// <summary>The server stand-in on free ports for one test class, its log kept quietly.</summary>
public sealed class ServerFixture : System.IDisposable
{
    public StandIn Server;
    public readonly List<string> Log = new List<string>();

    public ServerFixture()
    {
        StandIn.Log = (text) => { lock (Log) Log.Add(text); };
        Server = StandIn.Start(0, 0);
    }

    public bool Logged(string text)
    {
        lock (Log) return Log.Any(line => line.Contains(text));
    }

    /// <summary>Also takes away what the downloads left under the data folder.</summary>
    public void Dispose()
    {
        Server.Stop();
        StandIn.Log = null;
        string downloads = Application.dataPath + "/Downloads";
        if (Directory.Exists(downloads + "/WelbeBex"))
            Directory.Delete(downloads + "/WelbeBex", true);
        if (Directory.Exists(downloads) && !Directory.EnumerateFileSystemEntries(downloads).Any())
            Directory.Delete(downloads);
    }
}

static class EngineReset
{
    const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;

    /// <summary>
    /// Paths and platform as the player sets them, before any test runs: GameConfig_IG reads
    /// config.xml once, by the platform, when it is first used.
    /// </summary>
    [ModuleInitializer]
    internal static void SetPaths()
    {
        string src = Path.Combine(Player.Program.FindRoot(), "src");
        EngineHost.SetPaths(src, Path.Combine(src, "StreamingAssets"), Path.Combine(src, "Resources"), Path.Combine(Path.GetTempPath(), "game-player"));
        EngineHost.Platform = RuntimePlatform.LinuxEditor;
    }

    /// <summary>A test class's own work after each frame (a client that no scene drives).</summary>
    public static System.Action AfterFrame;

    public static void Clean()
    {
        SetPaths();
        AfterFrame = null;

        // Logged out and disconnected; the Login scene that this asks for builds nothing.
        EngineHost.SceneBuilder = null;
        if (ClientNetwork.IsInstanceExist())
            ClientNetwork.Instance.OnReturnLogin();

        // Every root goes, kept ones too; what an OnDestroy makes on the way goes in the next round.
        PoolManager.Pools.DestroyAll();
        for (int i = 0; i < 10 && EngineHost.Roots.Count > 0; i++)
            foreach (GameObject root in EngineHost.Roots)
                Object.DestroyImmediate(root);
        DOTween.KillAll();
        EngineHost.ClearInput();
        Time.timeScale = 1f;
        EngineHost.RunFrame();
        // No scene and no quit request, as at the start.
        EngineHost.LoadFirstScene("");

        // Flags and settings that outlive the objects, as they are at the start.
        GameStateManager.Instance.NextState = GameState.GS_LOGIN;
        GameStateManager.Instance.Update();
        GameApp.m_bCheckNetwork = false;
        GameApp.m_bGameDownloading = false;
        GameApp.m_bGameInLoading = false;
        CheckVersion.m_bCheckVersionSuccess = false;
        LoginStage.m_bFreePlayLogin = false;
        IG_NTopBar.m_bS4R_OnRolling = false;
        Serializer.stringEncoding = SerializationStringEncoding.UNSPECIFIED;
        iG_cmdSender.Instance.isLocalMode = false;
        iG_cmdSender.Instance.onServerCommand = null;
        iG_cmdSender.Instance.onClientCommand = null;

        // Never reset by the program at all: the network singleton (DestroyInstance keeps it) and
        // the boot object's flag that destroys a second boot object.
        typeof(ClientNetwork).GetField("_Instance", Static).SetValue(null, null);
        typeof(DontDestroy_Fix).GetField("isCreate", Static).SetValue(null, false);
    }

    /// <summary>Runs frames until the condition holds; network replies come in real time.</summary>
    public static void WaitFor(System.Func<bool> condition, double seconds = 20)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition())
        {
            Xunit.Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
            System.Threading.Thread.Sleep(2);
            Frames(1);
        }
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineHost.RunFrame();
            AfterFrame?.Invoke();
        }
    }

    /// <summary>A tap at a world point; frames runs the frames between (Frames if null).</summary>
    public static void Touch(Vector2 world, System.Action<int> frames = null)
    {
        frames = frames ?? Frames;
        Vector3 screen = new Vector3(world.x + 640f, world.y + 360f, 0f);
        EngineHost.SetMouse(screen, true);
        frames(1);
        EngineHost.SetMouse(screen, false);
        frames(1);
        EngineHost.ClearInput();
    }

    /// <summary>Points config.xml's login, download, trace-log and password-change addresses at the stand-in.</summary>
    public static void PointConfigAt(StandIn server)
    {
        System.Xml.XmlDocument config = lannelio.GameConfig_IG.instance.GetData();
        config.SelectSingleNode("/GameConfig/Server[@Name='Login']/Port").InnerText = server.TcpPort.ToString();
        config.SelectSingleNode("/GameConfig/Assetbundle/Port").InnerText = server.HttpPort.ToString();
        config.SelectSingleNode("/GameConfig/TraceLog/Port").InnerText = server.HttpPort.ToString();
        config.SelectSingleNode("/GameConfig/ChangePW/AsmxURL").InnerText = "http://127.0.0.1:" + server.HttpPort + "/ChangePW.asmx";
    }

    /// <summary>What the login scene hands the network to log in at the stand-in.</summary>
    public static ConnectParameters Connect(StandIn server, string user, string password)
    {
        return new ConnectParameters { userName = user, password = password, ipEndpoint = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, server.TcpPort) };
    }

    /// <summary>Opens Login afresh, in the lobby's first category, and waits for its version check.</summary>
    public static void OpenLogin()
    {
        EngineHost.SceneBuilder = Player.Program.Build;
        TopViewModel.Instance().ShowHideMessageUI(false);
        DontDestroy.LobbyMode = -1;
        CheckVersion.m_bCheckVersionSuccess = false;
        SceneManager.LoadScene("Login");
        WaitFor(() => EngineHost.ActiveScene == "Login" && CheckVersion.m_bCheckVersionSuccess);
    }

    public static void Login(string user, string password)
    {
        Find("Login/UserID").GetComponent<UIInput>().value = user;
        Find("Login/Password").GetComponent<UIInput>().value = password;
        Click("LoginBtn");
    }

    /// <summary>The log lines written while run runs.</summary>
    public static List<string> LogLines(System.Action run)
    {
        List<string> lines = new List<string>();
        Application.LogCallback keep = (text, stack, type) => lines.Add(text);
        Application.logMessageReceived += keep;
        try { run(); }
        finally { Application.logMessageReceived -= keep; }
        return lines;
    }

    public static GameObject Find(string name) { return Player.Program.Find(name); }
    public static bool Shown(string name) { return EngineHost.AllObjects(false).Any(o => o.name == name); }
    public static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }
    public static string Message() { return Shown("MessageUI") ? Text("MessageUI/Message") : null; }

    public static void Click(string name)
    {
        Find(name).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Frames(1);
    }
}
