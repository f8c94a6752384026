// Stand-in of Unity's runtime services: Time (simulated by the host), Input (set by the host's
// commands), Application (paths from the host or environment), Screen, Debug (standard output),
// PlayerPrefs (a file under persistentDataPath) and Resources (host prefabs and a resources folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, nothing here reads a device or the wall clock: the clock moves only by the
    /// steps passed to Advance, and input holds only what was pressed or set through the host.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        /// <summary>Simulated too, so that unpaced tests see the same clock as the code.</summary>
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; private set; }
        static float levelLoadTime;

        internal static void Reset() { time = deltaTime = levelLoadTime = 0; frameCount = 0; }
        internal static void Advance(float step) { deltaTime = step; time += step; frameCount++; }
        internal static void LevelLoaded() { levelLoadTime = time; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 acceleration { get; set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// Unity throws an ArgumentException for an axis name that is not set up; this stub returns
        /// 0.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>Host: the key is down for the next frame, then up.</summary>
        public static void PressKey(KeyCode key) { down.Add(key); }

        internal static void EndFrame() { down.Clear(); }
        internal static void Reset() { down.Clear(); axes.Clear(); acceleration = Vector3.zero; }
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum SystemLanguage { English = 10, ChineseSimplified = 40 }

    public static class Application
    {
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string productName { get; set; } = "App";
        public static string dataPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static string streamingAssetsPath { get; set; }

        static string Env(string name) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }

        /// <summary>Paths come from the environment (STANDIN_DATA_PATH, STANDIN_PERSISTENT_DATA_PATH,
        /// STANDIN_STREAMING_ASSETS_PATH) or a folder under the system's temp folder.</summary>
        internal static void ResetState()
        {
            string baseDir = Path.Combine(Path.GetTempPath(), "standin", productName);
            dataPath = Env("STANDIN_DATA_PATH") ?? Path.Combine(baseDir, "data");
            persistentDataPath = Env("STANDIN_PERSISTENT_DATA_PATH") ?? Path.Combine(baseDir, "persistent");
            streamingAssetsPath = Env("STANDIN_STREAMING_ASSETS_PATH") ?? Path.Combine(baseDir, "streaming");
            backgroundLoadingPriority = ThreadPriority.Normal;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        static Application() { ResetState(); }

        public static void Quit() { Host.Quit(); }
        public static bool HasUserAuthorization(UserAuthorization mode) => true;
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class QualitySettings
    {
        static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log(Str(message)); }
        public static void LogWarning(object message) { Host.Log("Warning: " + Str(message)); }
        public static void LogError(object message) { Host.Log("Error: " + Str(message)); }
        public static void LogException(Exception exception) { Host.Log("Exception: " + exception); }
        static string Str(object o) => o == null ? "Null" : o.ToString();
    }

    /// <summary>Kept in a plain "key=type:value" file under persistentDataPath, written on each change.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Reload()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, values.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value)));
        }

        static void Set(string key, string value) { values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        /// <summary>
        /// Unity keeps each key's type and gives the default when an int is read from a string key;
        /// this stub parses any stored text, so SetString("k", "5") then GetInt("k") gives 5.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type) => Host.LoadResource(path, type);
        /// <summary>
        /// Unity unloads assets that are no longer referenced; this stub frees nothing and returns
        /// an operation that has already finished.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }
}
