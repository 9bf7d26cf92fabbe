// Stand-in for UnityEngine's Time, Debug, Application, Screen, Input, PlayerPrefs (file-backed), Resources and small enums/attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public static class Caching { public static bool CleanCache() { return true; } }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Emit(message, LogType.Log); }
        public static void LogError(object message) { Emit(message, LogType.Error); }

        public static void LogException(Exception e)
        {
            Application.Emit(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        static void Emit(object m, LogType t)
        {
            Application.Emit(m == null ? "Null" : m.ToString(), new System.Diagnostics.StackTrace(2, false).ToString(), t);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return "file://" + dataPath + "/StreamingAssets"; } }
        /// <summary>
        /// Always LinuxPlayer here, where Unity reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static NetworkReachability internetReachability
        {
            get
            {
                return Engine.Reachability ?? (NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                    && n.NetworkInterfaceType != NetworkInterfaceType.Loopback) ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
            }
        }

        internal static void Emit(string m, string stack, LogType t)
        {
            string pre = t == LogType.Log ? "" : t == LogType.Warning ? "Warning: " : t == LogType.Exception ? "Exception: " : "Error: ";
            Console.WriteLine(pre + m + (t == LogType.Exception ? "\n" + stack : ""));
            logMessageReceived?.Invoke(m, stack, t);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1920 by 1080, unlike Unity, which reports the actual display.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class Gyroscope { public bool enabled { get; set; } }

    public static class Input
    {
        internal static int tapFrame = -1;
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Gyroscope gyro { get; } = new Gyroscope();
        /// <summary>
        /// Only button 0 on the frame set by a host tap counts here; unlike Unity, other buttons
        /// never report a press.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && tapFrame == Time.frameCount; }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> d;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> D
        {
            get
            {
                if (d != null) return d;
                d = new Dictionary<string, object>();
                if (!System.IO.File.Exists(File)) return d;
                foreach (string line in System.IO.File.ReadAllLines(File))
                {
                    string[] f = line.Split('\t');
                    if (f.Length != 3) continue;
                    string k = Uri.UnescapeDataString(f[1]), v = Uri.UnescapeDataString(f[2]);
                    d[k] = f[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : f[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
                return d;
            }
        }

        /// <summary>
        /// Values reach disk only when Save is called, while Unity also writes PlayerPrefs out when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, D.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
                + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        public static void DeleteAll() { D.Clear(); }
        public static void DeleteKey(string key) { D.Remove(key); }
        public static bool HasKey(string key) { return D.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return D.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return D.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return D.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { D[key] = value; }
        public static void SetFloat(string key, float value) { D[key] = value; }
        public static void SetString(string key, string value) { D[key] = value; }
    }

    public static class Resources
    {
        static readonly string[] Audio = { ".wav", ".mp3", ".ogg", ".aif" };

        public static Object Load(string path) { return Load<Object>(path); }

        public static T Load<T>(string path) where T : Object
        {
            if (Engine.resources.TryGetValue(path, out Object o)) return o as T;
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? ""), leaf = Path.GetFileName(path);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == leaf) : null;
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Type t = ext == ".mixer" ? typeof(Object).Assembly.GetType("UnityEngine.Audio.AudioMixer")
                : Audio.Contains(ext) ? typeof(Object).Assembly.GetType("UnityEngine.AudioClip") : typeof(T);
            // Only audio clips, mixers and assets that are neither components nor GameObjects can
            // be made from disk. Prefabs therefore load as null unless registered through
            // Engine.AddResource, unlike Unity, which loads them.
            if (t == null || !typeof(T).IsAssignableFrom(t) || t.IsAbstract || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) return null;
            var a = (Object)Activator.CreateInstance(t, true);
            a.name = leaf;
            Engine.resources[path] = a;
            return (T)a;
        }

        /// <summary>
        /// Nothing is freed; the operation is just returned already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}
