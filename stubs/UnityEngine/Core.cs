// Stands in for UnityEngine's Debug, Application, Screen, ScreenCapture, QualitySettings, Resources, ScriptableObject, the inspector attributes and small enums.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Debug
    {
        /// <summary>False as in a shipped (non-development) player; the host may set it.</summary>
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) => Write(LogType.Log, Str(message), "");
        /// <summary>
        /// The context is ignored; Unity uses it to link the console message to that object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, Str(message), "");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, Str(message), "");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        public static void LogException(Exception exception, Object context) => LogException(exception);

        static string Str(object m) => m == null ? "Null" : m.ToString();
        static void Write(LogType type, string condition, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            Console.WriteLine(prefix + condition + (type == LogType.Exception && stackTrace != "" ? "\n" + stackTrace : ""));
            Application.RaiseLog(condition, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        [ThreadStatic] static bool s_inLogHandler;

        static string s_dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
        static string s_persistentPath = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
        public static string dataPath => s_dataPath;
        /// <summary>
        /// Unity builds this path from the company and product names; here it is a temp-folder path
        /// unless SetPaths replaced it.
        /// </summary>
        public static string persistentDataPath { get { try { Directory.CreateDirectory(s_persistentPath); } catch (Exception) { } return s_persistentPath; } }
        /// <summary>Host side: sets dataPath and persistentDataPath.</summary>
        public static void SetPaths(string data, string persistent) { s_dataPath = data; s_persistentPath = persistent; }

        /// <summary>
        /// Read-only in Unity; settable here, starting as WindowsPlayer.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Set by Quit(); the host ends its loop when it sees it.</summary>
        public static bool QuitRequested { get; set; }
        public static void Quit() { QuitRequested = true; }
        /// <summary>
        /// Only logs the URL; Unity opens it with the system's default handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var h = logMessageReceived;
            if (h == null || s_inLogHandler) return;
            s_inLogHandler = true;
            try { h(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception in logMessageReceived handler: " + e); }
            finally { s_inLogHandler = false; }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// Takes effect at once; Unity applies a resolution change when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Only logs the file name; Unity saves a PNG of the screen there.
        /// </summary>
        public static void CaptureScreenshot(string filename) => Debug.Log("CaptureScreenshot: " + filename);
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Resources
    {
        /// <summary>Art is missing: a blank placeholder named after the path.</summary>
        public static T Load<T>(string path) where T : Object => (T)Serialization.Placeholder(typeof(T), path);
        /// <summary>
        /// Unity returns every asset of type T in that folder; this returns at most the one object
        /// Load gives.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var o = Load<T>(path);
            return o == null ? new T[0] : new[] { o };
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Serialization.NewInstance(type);
            so.name = "";
            if (Serialization.IsProjectType(type)) Serialization.FillDefaults(so, false);
            var info = ScriptInfo.Get(type);
            if (info.Awake != null) EngineHost.Invoke(so, info.Awake, null);
            if (info.OnEnable != null) EngineHost.Invoke(so, info.OnEnable, null);
            return so;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
}
