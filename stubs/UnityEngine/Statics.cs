// Stand-in for the Unity engine: Time, Input, Debug, Application, Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Time holds simulated clocks, and Input serves key sets that Latch rebuilds once per frame
    /// from queued holds and presses. Debug prints to the console and also records errors in
    /// EngineLoop.Errors. Application returns fixed values or paths on the local machine. Resources
    /// serves registered objects or text files from EngineLoop.ResourcesFolder, and PlayerPrefs
    /// keeps typed strings in a JSON file.
    /// </summary>
    public static class Time
    {
        internal static double s_time, s_unscaled;
        public static float time => (float)s_time;
        public static float deltaTime { get; internal set; } = EngineLoop.FrameStep;
        public static float unscaledTime => (float)s_unscaled;
        public static float unscaledDeltaTime { get; internal set; } = EngineLoop.FrameStep;
        /// <summary>
        /// This is the simulated unscaled time rather than wall-clock time since startup as in
        /// Unity, so it does not advance between frames.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_unscaled;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static void Reset() { s_time = s_unscaled = 0; deltaTime = unscaledDeltaTime = EngineLoop.FrameStep; timeScale = 1f; frameCount = 0; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_held = new(), s_down = new(), s_up = new();
        internal static readonly Dictionary<KeyCode, bool> s_nextHold = new();
        internal static readonly HashSet<KeyCode> s_nextPress = new(), s_releaseNext = new();
        internal static readonly Dictionary<string, float> s_axes = new();
        internal static string s_nextText = "";

        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>
        /// Unity smooths GetAxis and leaves GetAxisRaw unsmoothed; here both return the same stored
        /// value with no smoothing.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool anyKey => s_held.Count > 0;
        public static bool anyKeyDown => s_down.Count > 0;
        public static Vector3 mousePosition { get; internal set; }
        public static string inputString { get; internal set; } = "";

        static KeyCode Parse(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
            if (n.StartsWith("[") && n.EndsWith("]") && n.Length == 3 && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            if (n == "enter") return KeyCode.Return;
            n = n.Replace(" ", "").Replace("ctrl", "control");
            if (n.EndsWith("arrow") == false && (n == "up" || n == "down" || n == "left" || n == "right")) n += "arrow";
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (k.ToString().ToLowerInvariant() == n) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void Latch()
        {
            var prev = new HashSet<KeyCode>(s_held);
            foreach (var k in s_releaseNext) if (!s_nextHold.ContainsKey(k)) s_held.Remove(k);
            s_releaseNext.Clear();
            foreach (var kv in s_nextHold) if (kv.Value) s_held.Add(kv.Key); else s_held.Remove(kv.Key);
            s_nextHold.Clear();
            foreach (var k in s_nextPress) { s_held.Add(k); s_releaseNext.Add(k); }
            s_down.Clear(); s_up.Clear();
            foreach (var k in s_held) if (!prev.Contains(k)) s_down.Add(k);
            foreach (var k in s_nextPress) s_down.Add(k);
            s_nextPress.Clear();
            foreach (var k in prev) if (!s_held.Contains(k)) s_up.Add(k);
            inputString = s_nextText;
            s_nextText = "";
        }
        internal static void Reset()
        {
            s_held.Clear(); s_down.Clear(); s_up.Clear(); s_nextHold.Clear(); s_nextPress.Clear(); s_releaseNext.Clear(); s_axes.Clear();
            s_nextText = ""; inputString = ""; mousePosition = default;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Error(message);
        public static void LogError(object message, Object context) => Error(message);
        public static void LogErrorFormat(string format, params object[] args) => Error(string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Error(string.Format(format, args));
        public static void LogException(Exception exception) => Error(exception);
        public static void LogException(Exception exception, Object context) => Error(exception);
        public static void Assert(bool condition) { if (!condition) Error("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Error("Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void Break() { }

        static void Write(string prefix, object message) => Console.WriteLine(prefix + (message ?? "Null"));
        static void Error(object message)
        {
            string text = (message ?? "Null").ToString();
            EngineLoop.Errors.Add(text);
            Console.WriteLine("Error: " + text);
        }
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// This is a fixed string, not the project's version setting as in Unity.
        /// </summary>
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// This is the directory of the running program, not Unity's player data folder.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "UnityStandIn");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static void Quit() => EngineLoop.QuitRequested = true;
        /// <summary>
        /// The URL is only printed; no browser or handler is opened.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void ExternalEval(string script) { }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_registered = new(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, TextAsset> s_files = new(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path) => Load<Object>(path);
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (s_registered.TryGetValue(path, out var o) && o)
            {
                if (type.IsInstanceOfType(o)) return o;
                if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
                return null;
            }
            // Unity loads any asset type from Resources. Here, anything not registered can only
            // come back as a TextAsset read from a file, and other requested types give null.
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            if (s_files.TryGetValue(path, out var cached) && cached) return cached;
            string file = FindFile(path);
            if (file == null) return null;
            var ta = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            s_files[path] = ta;
            return ta;
        }
        static Dictionary<string, string> s_index;
        static string s_indexFolder;
        static string FindFile(string path)
        {
            string folder = EngineLoop.ResourcesFolder;
            if (folder == null || !Directory.Exists(folder)) return null;
            if (s_index == null || s_indexFolder != folder)
            {
                s_index = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                s_indexFolder = folder;
                foreach (var f in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
                {
                    if (f.EndsWith(".meta")) continue;
                    string rel = Path.GetRelativePath(folder, f).Replace('\\', '/');
                    s_index.TryAdd(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), f);
                }
            }
            return s_index.TryGetValue(path, out var p) ? p : null;
        }
        internal static void Reset() { s_registered.Clear(); s_files.Clear(); s_index = null; }
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Nothing is freed, and the operation is already complete when returned.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> s_values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string[]> Values
        {
            get
            {
                if (s_values == null)
                {
                    try { s_values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : null; }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
                    s_values ??= new Dictionary<string, string[]>();
                }
                return s_values;
            }
        }
        internal static void Reload() => s_values = null;

        static string Get(string key, string type) => Values.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;
        /// <summary>
        /// Each Set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, string type, string value) { Values[key] = new[] { type, value }; Save(); }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, "i") is string s ? int.Parse(s) : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, "f") is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "s") ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i", value.ToString());
        public static void SetFloat(string key, float value) => Set(key, "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }
}
