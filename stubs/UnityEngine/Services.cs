// Stand-in for Unity's static services: Time, Input, Application, Screen, PlayerPrefs (file-backed), Resources, Debug, Random, Mathf.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's static services on in-process state: Time and Input are held in internal
    /// fields, PlayerPrefs keeps values in a dictionary mirrored to a tab-separated file under
    /// persistentDataPath, Resources looks paths up among registered assets, and Debug writes
    /// through EngineHost.Write.
    /// </summary>
    public static class Time
    {
        internal static double now, real;
        static float scale = 1;
        public static float time => (float)now;
        public static float unscaledTime => (float)real;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }
        public static int frameCount { get; internal set; }
        internal static void Reset() { now = real = 0; scale = 1; deltaTime = unscaledDeltaTime = 0; frameCount = 0; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static bool mouse0;
        internal static float mouseX, mouseY;
        internal static Touch[] touchList = new Touch[0];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouse0;
        /// <summary>
        /// Axes other than Mouse X and Mouse Y give 0 here, whereas Unity reads axes from its Input
        /// Manager and throws for an unknown name.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0;
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int index) => touchList[index];
        internal static void EndFrame() { down.Clear(); }
        internal static void Clear() { EndFrame(); mouse0 = false; mouseX = mouseY = 0; touchList = new Touch[0]; }
    }

    public static class Application
    {
        internal static RuntimePlatform plat = DesktopPlatform;
        internal static string dataDir = Path.Combine(Path.GetTempPath(), "enginehost-data");
        internal static bool quitRequested;
        internal static RuntimePlatform DesktopPlatform => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static RuntimePlatform platform => plat;
        public static bool isPlaying => true;
        public static string persistentDataPath => dataDir;
        /// <summary>
        /// Only sets quitRequested and logs; unlike Unity, the application keeps running.
        /// </summary>
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static string Esc(string s) => Uri.EscapeDataString(s);
        static string Unesc(string s) => Uri.UnescapeDataString(s);
        internal static void Load()
        {
            prefs.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string k = Unesc(p[0]), v = Unesc(p[2]);
                if (p[1] == "i") prefs[k] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (p[1] == "f") prefs[k] = float.Parse(v, CultureInfo.InvariantCulture);
                else prefs[k] = v;
            }
        }
        static void Write()
        {
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, object> p in prefs)
                b.Append(Esc(p.Key)).Append('\t').Append(p.Value is int ? "i" : p.Value is float ? "f" : "s").Append('\t')
                 .Append(Esc(p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture))).Append('\n');
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, b.ToString());
        }
        static T Get<T>(string key, T def) => prefs.TryGetValue(key, out object v) && v is T t ? t : def;
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        /// <summary>
        /// Every setter here rewrites the whole file at once, whereas Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { prefs[key] = value; Write(); }
        public static void SetFloat(string key, float value) { prefs[key] = value; Write(); }
        public static void SetString(string key, string value) { prefs[key] = value ?? ""; Write(); }
        public static void DeleteKey(string key) { prefs.Remove(key); Write(); }
        public static void Save() { Write(); }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always 1 here, unlike Unity, where progress rises from 0 as the operation runs.
        /// </summary>
        public float progress => 1;
    }

    public static class Resources
    {
        static string Norm(string p) => (p ?? "").Replace('\\', '/').Trim('/');
        internal static Object As(Object o, Type t)
        {
            if (Object.IsNull(o)) return null;
            if (t.IsInstanceOfType(o)) return o;
            GameObject g = EngineCore.GoOf(o);
            if (g == null) return null;
            if (t == typeof(GameObject)) return g;
            return typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : null;
        }
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            string p = Norm(path);
            foreach (KeyValuePair<string, Object> r in EngineCore.resources) if (r.Key == p) { Object o = As(r.Value, systemTypeInstance); if (o != null) return o; }
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object { List<T> l = new List<T>(); foreach (Object o in LoadAll(path, typeof(T))) l.Add((T)o); return l.ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string p = Norm(path); List<Object> l = new List<Object>();
            foreach (KeyValuePair<string, Object> r in EngineCore.resources)
                if (p.Length == 0 || r.Key.StartsWith(p + "/")) { Object o = As(r.Value, systemTypeInstance); if (o != null) l.Add(o); }
            return l.ToArray();
        }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        internal static void Register(string path, Object asset)
        {
            string p = Norm(path);
            EngineCore.resources.RemoveAll(r => r.Key == p);
            EngineCore.resources.Add(new KeyValuePair<string, Object>(p, asset));
            GameObject g = EngineCore.GoOf(asset);
            if (g != null) foreach (Transform t in g.GetComponentsInChildren<Transform>(true)) t.go.isAsset = true;
        }
    }

    public static class Debug
    {
        static string Str(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) { global::EngineHost.Write(Str(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message) { global::EngineHost.Write("Error: " + Str(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { global::EngineHost.Write("Exception: " + exception); }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1 and reset to the same seed, so sequences repeat from run to run, unlike
        /// Unity's varying seed.
        /// </summary>
        static System.Random rng = new System.Random(1);
        internal static void Reset() { rng = new System.Random(1); }
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        /// <summary>
        /// Never returns max, since NextDouble is below 1; Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static float value => (float)rng.NextDouble();
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI, Infinity = float.PositiveInfinity, NegativeInfinity = float.NegativeInfinity, Epsilon = float.Epsilon;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Abs(float v) => Math.Abs(v);
        public static int Abs(int v) => Math.Abs(v);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float MoveTowards(float cur, float target, float maxDelta) => Math.Abs(target - cur) <= maxDelta ? target : cur + Math.Sign(target - cur) * maxDelta;
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
    }
}
