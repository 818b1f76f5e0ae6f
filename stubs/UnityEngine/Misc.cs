// Stand-in for Unity: Debug, Application, SystemInfo, enums, attributes, WWW and the SocialPlatforms namespace
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }
        /// <summary>
        /// Writes to standard output and then raises the Application log events, where Unity writes
        /// to its own log; the context-taking overloads below drop their context.
        /// </summary>
        static void Write(string msg, string stack, LogType type)
        {
            Console.Out.WriteLine(type == LogType.Exception && stack != "" ? msg + "\n" + stack : msg);
            Application.RaiseLog(msg, stack, type);
        }
        public static void Log(object message) => Write(message?.ToString() ?? "Null", "", LogType.Log);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(message?.ToString() ?? "Null", "", LogType.Warning);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(message?.ToString() ?? "Null", "", LogType.Error);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception)
        {
            // the game's frames only: cut where the stand-in's reflective call begins
            string stack = exception.StackTrace ?? "";
            int cut = stack.IndexOf("   at InvokeStub_");
            if (cut < 0) cut = stack.IndexOf("   at System.Reflection.");
            if (cut > 0) stack = stack.Substring(0, cut).TrimEnd();
            Write(exception.GetType().Name + ": " + exception.Message, stack, LogType.Exception);
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", "", LogType.Assert); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        internal static void RaiseLog(string c, string s, LogType t) { logMessageReceived?.Invoke(c, s, t); logMessageReceivedThreaded?.Invoke(c, s, t); }

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string lastOpenedURL;
        /// <summary>
        /// Settable here and Android by default, while Unity's platform is read-only and reports
        /// the running platform.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string identifier { get; set; } = "com.example.game";
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        /// <summary>
        /// Fixed here, while Unity reports whether the game runs in the editor or in play.
        /// </summary>
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Taken as the folder of the PlayerPrefs file, not Unity's per-platform data folder.
        /// </summary>
        public static string persistentDataPath => System.IO.Path.GetDirectoryName(PlayerPrefs.Path);
        public static string dataPath => AppContext.BaseDirectory;

        /// <summary>
        /// Only records and logs the URL, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
        }
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Loop.QuitRequested = true;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed device values, where Unity reports the running device.
        /// </summary>
        public static string deviceModel => "StandIn Device";
        public static string deviceName => "standin";
        public static string deviceUniqueIdentifier => "standin-device-0001";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => 4096;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai,
        Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hugarian = 18
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
        PageUp = 280, PageDown = 281, LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305,
        Menu = 319, Mouse0 = 323, Mouse1 = 324
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } public RequireComponent(Type t, Type t2) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public class WWW
    {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);
        public static string EscapeURL(string s, System.Text.Encoding e) => Uri.EscapeDataString(s);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { string userName { get; } string id { get; } bool authenticated { get; } }
}
