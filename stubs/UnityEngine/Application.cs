// Part of the stand-in for the engine (UnityEngine): Debug, Application, PlayerPrefs, SystemInfo, Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7,
        IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Debug
    {
        static void Write(LogType type, object message, Object context, string stack = "")
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
            // Writes to standard output instead of the engine console, and the context argument
            // goes unused here.
            Console.Out.WriteLine(prefix + text);
            Application.Raise(text, stack, type);
        }
        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogException(Exception e) { LogException(e, null); }
        public static void LogException(Exception e, Object context)
        {
            string stack = e.StackTrace ?? "";
            int nl = stack.IndexOf('\n');
            string top = (nl >= 0 ? stack.Substring(0, nl) : stack).Trim();
            Write(LogType.Exception, e.GetType().Name + ": " + e.Message + (context is Component c ? " (in " + c.GetType().Name + " on '" + c.name + "')" : "") + (top.Length > 0 ? "\n  " + top : ""), context, stack);
        }
    }

    public static class Application
    {
        internal static string s_dataPath = ".", s_streamingAssetsPath = "StreamingAssets", s_persistentDataPath = "persistent";
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        [ThreadStatic] static bool s_inCallback;
        /// <summary>
        /// Unity raises logMessageReceived only for messages logged on the main thread, but this
        /// stub invokes both events on whatever thread logged.
        /// </summary>
        internal static void Raise(string condition, string stack, LogType type)
        {
            if (s_inCallback) return;
            s_inCallback = true;
            try { logMessageReceived?.Invoke(condition, stack, type); logMessageReceivedThreaded?.Invoke(condition, stack, type); }
            catch (Exception e) { Console.Out.WriteLine("[Exception] in log callback: " + e.Message); }
            finally { s_inCallback = false; }
        }

        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        public static bool isWebPlayer { get { return platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer; } }
        public static string dataPath { get { return s_dataPath; } }
        public static string streamingAssetsPath { get { return s_streamingAssetsPath; } }
        public static string persistentDataPath { get { return s_persistentDataPath; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This stub lets the value be set and gives it a fixed default, while Unity's
        /// internetReachability is read-only and reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Quit() { Debug.Log("Application.Quit"); PlayerPrefs.Save(); EngineHost.s_quit = true; }
        /// <summary>
        /// Only logs the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void LoadLevel(string name) { SceneManager.LoadScene(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static bool s_fileBacked;
        /// <summary>
        /// Keeps prefs as tab-separated lines with Base64 values in a file under
        /// persistentDataPath, not in the platform store Unity uses, and Save writes nothing until
        /// this has been called.
        /// </summary>
        internal static void LoadFile()
        {
            s_values.Clear();
            s_fileBacked = true;
            try
            {
                if (!File.Exists(FilePath)) return;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string v = Encoding.UTF8.GetString(Convert.FromBase64String(p[2]));
                    s_values[p[1]] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
                }
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
        }
        public static void Save()
        {
            if (!s_fileBacked) return;
            try
            {
                var sb = new StringBuilder();
                foreach (var kv in s_values)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                    sb.Append(type).Append('\t').Append(kv.Key.Replace('\t', ' ')).Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(v))).Append('\n');
                }
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, sb.ToString());
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
        }
        public static void SetString(string key, string value) { s_values[key] = value ?? ""; }
        public static string GetString(string key, string def) { return s_values.TryGetValue(key, out object v) && v is string s ? s : def; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] h = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
        /// <summary>
        /// A fixed value, where Unity reports the actual device model.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, unlike Unity, which reports the current screen resolution.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
