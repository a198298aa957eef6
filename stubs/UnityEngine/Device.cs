// Part of the stand-in for the engine (UnityEngine): the Java bridge (the device helpers that do real work, such as
// unzip, are done with the framework) and the immediate-mode GUI (never drawn, so its buttons never fire).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_className;
        /// <summary>
        /// The constructor arguments are ignored and no Java object is created, whereas Unity's
        /// constructor builds the Java object.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { m_className = className; }
        public void Dispose() { }

        protected object Dispatch(string member, object[] args, Type returnType)
        {
            switch (m_className + "." + member)
            {
                case "android.os.Build.SERIAL":
                    return SystemInfo.deviceUniqueIdentifier.Substring(0, 16);
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject("android.app.Activity");
                case "com.tsw.zipper.unzip":
                    Directory.CreateDirectory((string)args[1]);
                    ZipFile.ExtractToDirectory((string)args[0], (string)args[1], true);
                    return null;
                case "com.calculator.numberincreasing.InstallAPK.Installer3":
                    Debug.Log("Java " + m_className + "." + member + ": installing " + (args.Length > 0 ? args[0] : null));
                    return "Installing an APK is not available on this device";
            }
            // A class or member not listed above only logs and yields the return type's default
            // here; Unity's bridge throws when the Java member is not found.
            Debug.Log("Java call " + m_className + "." + member + " (not available on this device)");
            return returnType != null && returnType.IsValueType ? Activator.CreateInstance(returnType) : null;
        }

        public T Call<T>(string methodName, params object[] args) { return (T)Dispatch(methodName, args, typeof(T)); }
        public void CallStatic(string methodName, params object[] args) { Dispatch(methodName, args, null); }
        public T GetStatic<T>(string fieldName) { return (T)Dispatch(fieldName, new object[0], typeof(T)); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class GUIStyle { }
    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Space(float pixels) { }
    }
}
