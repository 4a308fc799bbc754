// Stand-in for Unity's application services (engine not rebuilt): Application, scenes, Debug and its
// logger, PlayerPrefs (kept in GAME_DATA/prefs.json), Input fed by the host, SystemInfo, Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Application services with fixed or host-fed values: paths resolve under FrameLoop.DataPath,
    /// and scene loads become FrameLoop.RequestScene calls. Each Debug message is added to Lines,
    /// then, unless Quiet holds back a non-error, goes to the console handler, which also raises
    /// Application.logMessageReceived. PlayerPrefs reads prefs.json once on first use and stores
    /// each value with a type prefix such as "i:" or "s:". Keys and mouse buttons pressed by the
    /// host move into the current frame in BeginFrame and are dropped in EndFrame, so a press reads
    /// as down only between those calls.
    /// </summary>
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer in this stub, whereas Unity reports the platform actually
            // running.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isPlaying
        {
            // Always true here; Unity returns false in the editor outside play mode.
            get { return true; }
        }

        public static string version { get; set; } = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0";

        public static string productName
        {
            get { return "Game"; }
        }

        public static string persistentDataPath
        {
            get { return FrameLoop.DataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(FrameLoop.DataPath, "StreamingAssets"); }
        }

        public static string dataPath
        {
            // Same folder as persistentDataPath in this stub, unlike Unity, where the two paths
            // differ.
            get { return FrameLoop.DataPath; }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static int QuitCount { get; private set; }

        public static void Quit()
        {
            QuitCount++;
            Debug.Log("Application.Quit");
            if (FrameLoop.QuitHandler != null)
            {
                FrameLoop.QuitHandler("quit");
            }
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL; Unity opens it with the system's handler.
            Debug.Log("Application.OpenURL " + url);
        }

        public static void LoadLevel(int index)
        {
            SceneManagement.SceneManager.LoadScene(index);
        }

        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return SceneManagement.SceneManager.LoadSceneAsync(name);
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return SceneManagement.SceneManager.LoadSceneAsync(index);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null)
            {
                cb(condition, stackTrace, type);
            }
        }
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);

        void LogException(Exception exception, Object context);
    }

    public class Logger
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
        }

        public ILogHandler logHandler { get; set; }

        public bool logEnabled { get; set; } = true;
    }

    sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            string prefix = logType == LogType.Log ? "" : logType == LogType.Warning ? "Warning: " : logType + ": ";
            Console.WriteLine(prefix + text);
            Application.RaiseLog(text, "", logType);
        }

        public void LogException(Exception exception, Object context)
        {
            Console.WriteLine("Exception: " + exception);
            Application.RaiseLog(exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public static class Debug
    {
        static readonly Logger s_logger = new Logger(new ConsoleLogHandler());

        // Every line written through Debug, for tests to read.
        public static readonly List<string> Lines = new List<string>();

        public static bool Quiet { get; set; } = Environment.GetEnvironmentVariable("GAME_QUIET") == "1";

        public static Logger logger
        {
            get { return s_logger; }
        }

        static void Write(LogType type, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (Lines)
            {
                Lines.Add(text);
                if (Lines.Count > 20000)
                {
                    Lines.RemoveRange(0, 10000);
                }
            }
            if (Quiet && type != LogType.Error && type != LogType.Exception)
            {
                Application.RaiseLog(text, "", type);
                return;
            }
            if (s_logger.logEnabled)
            {
                s_logger.logHandler.LogFormat(type, context, "{0}", text);
            }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message, null);
        }

        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message, context);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args), null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, null);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message, context);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, null);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message, context);
        }

        public static void LogException(Exception exception)
        {
            lock (Lines)
            {
                Lines.Add("Exception: " + exception.Message);
            }
            s_logger.logHandler.LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed", null);
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, message, null);
            }
        }

        /// <summary>
        /// Does nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;

        static string FilePath
        {
            get { return Path.Combine(FrameLoop.DataPath, "prefs.json"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        internal static void Reload()
        {
            s_values = null;
        }

        static void Put(string key, string value)
        {
            Values[key] = value;
            // Each set writes the whole file at once, while Unity keeps changes in memory until
            // Save or quit.
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Put(key, "i:" + value);
        }

        public static void SetString(string key, string value)
        {
            Put(key, "s:" + value);
        }

        static string Raw(string key, char kind)
        {
            string v;
            if (Values.TryGetValue(key, out v) && v.Length >= 2 && v[0] == kind)
            {
                return v.Substring(2);
            }
            return null;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Raw(key, 'i');
            return v == null ? defaultValue : int.Parse(v);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Raw(key, 'f');
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Raw(key, 's') ?? defaultValue;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static readonly HashSet<int> s_pendingButtons = new HashSet<int>();
        static readonly HashSet<int> s_buttons = new HashSet<int>();
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        // The host presses a key for the next frame.
        public static void PressKey(KeyCode key)
        {
            s_pendingKeys.Add(key);
        }

        // The host holds a key down (GetKey) until it lets it go.
        public static void HoldKey(KeyCode key, bool held)
        {
            if (held)
            {
                s_held.Add(key);
            }
            else
            {
                s_held.Remove(key);
            }
        }

        public static void PressMouse(int button)
        {
            s_pendingButtons.Add(button);
        }

        internal static void BeginFrame()
        {
            s_keys.UnionWith(s_pendingKeys);
            s_pendingKeys.Clear();
            s_buttons.UnionWith(s_pendingButtons);
            s_pendingButtons.Clear();
        }

        internal static void EndFrame()
        {
            s_keys.Clear();
            s_buttons.Clear();
        }

        internal static void Reset()
        {
            s_pendingKeys.Clear();
            s_keys.Clear();
            s_held.Clear();
            s_pendingButtons.Clear();
            s_buttons.Clear();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keys.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_keys.Contains(key) || s_held.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_buttons.Contains(button);
        }

        public static bool GetMouseButton(int button)
        {
            // Same as GetMouseButtonDown in this stub, so it is true only in the frame of a press;
            // Unity returns true for as long as the button is held.
            return s_buttons.Contains(button);
        }

    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
                // A fixed fallback when GAME_DEVICE_ID is unset, unlike Unity's per-device
                // identifier.
                return string.IsNullOrEmpty(id) ? "device-1" : id;
            }
        }

    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;

        public string name
        {
            get { return m_name; }
        }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(m_name);
        }
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { m_name = FrameLoop.ActiveScene };
        }

        public static void LoadScene(string name)
        {
            FrameLoop.RequestScene(name);
        }

        public static void LoadScene(int index)
        {
            FrameLoop.RequestScene(FrameLoop.SceneName(index) ?? ("#" + index));
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            return FrameLoop.RequestScene(name);
        }

        public static AsyncOperation LoadSceneAsync(int index)
        {
            return FrameLoop.RequestScene(FrameLoop.SceneName(index) ?? ("#" + index));
        }
    }
}
