// The start: points the engine stand-in at src/, builds each scene that the code loads out of the
// project's own components (Scenes/*.cs), runs the frame loop and reads typed lines in place of a touch screen.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        /// <summary>
        /// Printed when input starts and again for any command that is not known.
        /// </summary>
        const string Help = "click NAME | press NAME | release NAME | type NAME TEXT | touch X Y | key KEY | frames N | wait SECONDS | dump | labels | scene | quit";

        public static int Main(string[] args)
        {
            // The first argument names the scene (Boot by default). The second is a platform name
            // matched without regard to case, and an unknown name throws before anything starts.
            Start(args.Length > 0 ? args[0] : "Boot", args.Length > 1 ? Enum.Parse<RuntimePlatform>(args[1], true) : RuntimePlatform.LinuxEditor);
            RunInput(Console.In, Console.Out);
            return 0;
        }

        /// <summary>Sets the engine's paths, platform and scene hook, then builds the first scene.</summary>
        public static void Start(string scene, RuntimePlatform platform = RuntimePlatform.LinuxEditor)
        {
            string root = FindRoot();
            string src = Path.Combine(root, "src");
            // Persistent data goes under the system temp folder; CreateDirectory also succeeds
            // when the folder already exists.
            string persistent = Path.Combine(Path.GetTempPath(), "game-player");
            Directory.CreateDirectory(persistent);
            EngineHost.SetPaths(src, Path.Combine(src, "StreamingAssets"), Path.Combine(src, "Resources"), persistent);
            // The hook is set before the first load, so the first scene is built through Build
            // like every later one.
            EngineHost.SceneBuilder = Build;
            // src/ is the project's asset folder, read in place as the editor reads it (on a device platform too).
            EngineHost.Platform = platform;
            EngineHost.LoadFirstScene(scene);
        }

        public static string FindRoot()
        {
            // Each start folder is walked up to the drive root, the working folder before the
            // app's base folder; the first folder holding Game.sln wins.
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
            throw new DirectoryNotFoundException("Game.sln not found above the working folder");
        }

        /// <summary>The engine's scene hook: runs Scenes.NAME, then wakes the objects it made.</summary>
        public static void Build(string name)
        {
            // Spaces become underscores, so a scene named "Main Menu" runs Scenes.Main_Menu.
            MethodInfo m = typeof(Scenes).GetMethod(name.Replace(' ', '_'), BindingFlags.Public | BindingFlags.Static);
            if (m == null) Console.WriteLine("[player] no scene named " + name);
            else m.Invoke(null, null);
            // Kit.Done runs even when no method was found, so roots made before still wake.
            Kit.Done();
        }

        public static void RunInput(TextReader input, TextWriter output)
        {
            output.WriteLine("[player] " + Help);
            string line;
            // The loop ends on quit, at the end of the input, or when the engine asks to quit.
            // Blank lines and lines starting with # are skipped.
            while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
            {
                // At most three parts: "type A/Current old pass" gives "type", "A/Current" and
                // "old pass".
                string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0 || w[0].StartsWith("#")) continue;
                try
                {
                    if (w[0] == "quit") break;
                    Do(w, output);
                }
                catch (Exception e)
                {
                    // A failing command prints its exception and the loop goes on with the next
                    // line.
                    output.WriteLine("[player] " + e.GetType().Name + ": " + e.Message);
                }
            }
            output.WriteLine("[player] bye");
        }

        static void Do(string[] w, TextWriter output)
        {
            string arg = w.Length > 1 ? w[1] : "";
            // For every command but type, the name takes in the third part too, so "click Spin
            // Btn" looks up "Spin Btn". For type, that part is the text instead.
            string rest = w[0] == "type" || w.Length < 3 ? arg : arg + " " + w[2];
            switch (w[0])
            {
                case "click":
                    // A tap clicks a uGUI button once, through the button; NGUI objects get their messages.
                    UnityEngine.UI.Button button = Find(rest).GetComponent<UnityEngine.UI.Button>();
                    // An object without a uGUI button gets a press, a release and a click message
                    // with no argument, the order a tap makes.
                    if (button == null) { Send(rest, "OnPress", true); Send(rest, "OnPress", false); Send(rest, "OnClick", null); }
                    else if (button.IsActive() && button.IsInteractable()) button.onClick.Invoke();
                    Frames(1);
                    break;
                case "press": Send(rest, "OnPress", true); Frames(1); break;
                case "release": Send(rest, "OnPress", false); Frames(1); break;
                case "key":
                    KeyCode key = Enum.Parse<KeyCode>(arg, true);
                    EngineHost.SetKey(key, true); Frames(1);
                    EngineHost.SetKey(key, false); Frames(1);
                    break;
                case "type":
                    // && binds before ||, so any component with a value property qualifies, and a
                    // text property counts only on a type whose name contains Input. First throws
                    // when nothing matches.
                    Component input = Find(arg).GetComponents<Component>().First(c => c.GetType().GetProperty("value") != null || c.GetType().GetProperty("text") != null && c.GetType().Name.Contains("Input"));
                    PropertyInfo p = input.GetType().GetProperty("value") ?? input.GetType().GetProperty("text");
                    // With no text after the name, the field is set to an empty string.
                    p.SetValue(input, w.Length > 2 ? w[2] : "");
                    Frames(1);
                    break;
                case "touch":
                    // The two numbers come from the name and the third part, so "touch 10 20"
                    // gives (10, 20, 0).
                    string[] xy = (arg + " " + (w.Length > 2 ? w[2] : "")).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Vector3 pos = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0f);
                    EngineHost.SetMouse(pos, true); Frames(1);
                    EngineHost.SetMouse(pos, false); Frames(1);
                    // Input is cleared after the release frame so no touch state carries into
                    // later frames.
                    EngineHost.ClearInput();
                    break;
                case "frames": Frames(int.Parse(arg)); break;
                case "wait": Wait(double.Parse(arg)); break;
                case "dump": Dump(output, false); break;
                case "labels": Dump(output, true); break;
                case "scene": output.WriteLine("[player] scene " + EngineHost.ActiveScene); break;
                default: output.WriteLine("[player] " + Help); break;
            }
        }

        public static void Frames(int n)
        {
            // Stops early once quit is requested.
            for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.RunFrame();
        }

        /// <summary>Runs frames for a span of real time, so that replies from the network come in.</summary>
        public static void Wait(double seconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            double last = 0;
            while (sw.Elapsed.TotalSeconds < seconds && !EngineHost.QuitRequested)
            {
                // Each pass sleeps at least 15 ms and runs one frame with the real time since the
                // last pass, so "wait 0.3" runs at most about 20 frames.
                System.Threading.Thread.Sleep(15);
                double now = sw.Elapsed.TotalSeconds;
                EngineHost.RunFrame((float)(now - last));
                last = now;
            }
        }

        /// <summary>An active object by name or by the end of its path.</summary>
        public static GameObject Find(string name)
        {
            // The first match wins, by the whole name or the end of the path; "Current" matches
            // ".../MainView/Current". No match throws.
            GameObject go = EngineHost.AllObjects(false).FirstOrDefault(o => o.name == name || PathOf(o).EndsWith("/" + name));
            if (go == null) throw new ArgumentException("no active object " + name);
            return go;
        }

        static void Send(string name, string message, object value)
        {
            GameObject go = Find(name);
            // A null value sends the message with no argument.
            if (value == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            else go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }

        static string PathOf(GameObject go)
        {
            StringBuilder sb = new StringBuilder(go.name);
            // Parent names go in front, giving a root-first path such as "SlotBar/Play/Negative".
            for (Transform t = go.transform.parent; t != null; t = t.parent) sb.Insert(0, t.name + "/");
            return sb.ToString();
        }

        /// <summary>Prints what would be on screen: active objects, label texts and sprite names.</summary>
        public static void Dump(TextWriter output, bool labelsOnly)
        {
            foreach (GameObject go in EngineHost.AllObjects(false))
            {
                StringBuilder sb = new StringBuilder();
                foreach (Component c in go.GetComponents<Component>())
                {
                    // A component entry can be null, and it is skipped.
                    if (c == null) continue;
                    foreach (string member in new[] { "text", "value", "spriteName" })
                    {
                        MemberInfo m = c.GetType().GetMember(member, BindingFlags.Public | BindingFlags.Instance).FirstOrDefault();
                        // Only string values are printed, and indexer properties are left out. A
                        // sprite name goes in angle brackets, and other text goes in quotes with
                        // newlines written as \n.
                        string s = m is PropertyInfo p && p.GetIndexParameters().Length == 0 ? p.GetValue(c) as string : m is FieldInfo f ? f.GetValue(c) as string : null;
                        if (!string.IsNullOrEmpty(s)) sb.Append(member == "spriteName" ? " <" + s + ">" : " \"" + s.Replace("\n", "\\n") + "\"");
                    }
                    foreach (string member in new[] { "sprite" })
                    {
                        PropertyInfo p = c.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.Instance);
                        // The sprite property is printed by its object's name; the != null check
                        // also drops objects that were destroyed.
                        if (p != null && p.GetValue(c) is UnityEngine.Object o && o != null) sb.Append(" <" + o.name + ">");
                    }
                }
                // In labels mode, objects with nothing to show are left out; dump prints them all.
                if (labelsOnly && sb.Length == 0) continue;
                output.WriteLine(PathOf(go) + sb);
            }
        }
    }
}
