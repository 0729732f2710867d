// Stand-in for UnityEngine's services: Input (set by the host), PlayerPrefs (a file in PLAYERPREFS_DIR),
// Application, Resources, Debug, SystemInfo, Screen and Random.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Input returns whatever the host last set through its Set methods, PlayerPrefs keeps a
    /// tab-separated text file that is loaded on first use and written only by Save, and the other
    /// classes return fixed values or record calls.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] _touches = new Touch[0];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] buttons = new bool[3];
        static readonly int[] changedAt = new int[3];
        public static Vector3 mousePosition;

        internal static void Reset()
        {
            _touches = new Touch[0]; axes.Clear(); mousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++) { buttons[i] = false; changedAt[i] = -1; }
        }

        /// <summary>Host: the touches of the frames to come, until set again.</summary>
        public static void SetTouches(params Touch[] touches) { _touches = touches ?? new Touch[0]; }
        /// <summary>Host: an axis value (e.g. "Horizontal", "Vertical", "Mouse ScrollWheel"), until set again.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        /// <summary>Host: a mouse button pressed or released; down and up are true for the next frame.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (buttons[button] == pressed) return;
            buttons[button] = pressed;
            changedAt[button] = Time.frameCount + 1;
        }

        public static Touch[] touches { get { return _touches.ToArray(); } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        /// <summary>
        /// An axis that was never set gives 0 here, where Unity throws for an axis not defined in
        /// its input settings; GetAxisRaw returns the same stored value.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttons[button] && changedAt[button] == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return !buttons[button] && changedAt[button] == Time.frameCount; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-playerprefs");
                return Path.Combine(dir, "playerprefs.txt");
            }
        }

        internal static void Reload() { values = null; }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        /// <summary>
        /// Values are stored as strings, so GetInt parses whatever was stored under the key, even
        /// by SetString, where Unity keeps the types apart and gives the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v; float f;
            return Values.TryGetValue(key, out v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, OSXEditor }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        /// <summary>
        /// Gives the level index as text, while Unity gives the scene's name.
        /// </summary>
        public static string loadedLevelName { get { return loadedLevel.ToString(); } }
        public static bool isLoadingLevel { get { return EngineLoop.pendingLevel >= 0; } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>The last url that OpenURL was asked to open.</summary>
        public static string OpenedURL { get; private set; }
        public static int targetFrameRate = -1;

        internal static void Reset() { loadedLevel = 0; OpenedURL = null; }
        public static void LoadLevel(int index) { EngineLoop.pendingLevel = index; }
        public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return new AsyncOperation { isDone = true }; }
        public static void OpenURL(string url) { OpenedURL = url; Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Does nothing, while Unity closes the running player.
        /// </summary>
        public static void Quit() { }
    }

    public static class Resources
    {
        /// <summary>The host's assets by path; missing art is a blank placeholder the host may register.</summary>
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        public static Object Load(string path) { Object o; return Assets.TryGetValue(path, out o) ? o : null; }
        public static Object Load(string path, Type type) { var o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message, Object context) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void LogError(object message, Object context) { Console.WriteLine(message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        /// <summary>Handheld unless the host sets it.</summary>
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 640;
        public static bool fullScreen = true;
        public static bool lockCursor;
        public static bool showCursor = true;
        public static float dpi { get { return 160f; } }
        public static int sleepTimeout;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    public static class Random
    {
        /// <summary>
        /// A fixed starting seed makes every run repeat the same sequence, unlike Unity, which
        /// seeds itself differently each launch.
        /// </summary>
        static System.Random rng = new System.Random(12345);
        static int _seed = 12345;
        public static int seed { get { return _seed; } set { _seed = value; rng = new System.Random(value); } }
        public static float value { get { return (float)rng.NextDouble(); } }
        /// <summary>
        /// NextDouble stays below 1, so max is never returned, while Unity's float Range can return
        /// max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float RandomRange(float min, float max) { return Range(min, max); }
        public static int RandomRange(int min, int max) { return Range(min, max); }
        public static Vector2 insideUnitCircle
        {
            get { var a = value * 2f * (float)Math.PI; var r = (float)Math.Sqrt(value); return new Vector2(r * (float)Math.Cos(a), r * (float)Math.Sin(a)); }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = value * 2f * (float)Math.PI, r = (float)Math.Sqrt(1f - z * z);
                return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); } }
        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
