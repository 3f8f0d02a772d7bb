// Stand-in for Unity 4's static services: Application, Debug, Time, Random, Input, the touch keyboard,
// PlayerPrefs, Caching and the Android bridge, on a headless desktop player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>
        /// Always LinuxPlayer in this stub, whatever machine runs it, while Unity reports the
        /// platform the player is running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static NetworkReachability internetReachability { get { return Host.reachability; } }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static int loadedLevel { get { return Host.loadedLevel; } }

        public static string loadedLevelName { get { return Host.levelName; } }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(string name) { Host.RequestLoad(name); }

        public static void LoadLevel(int index) { Host.RequestLoad(index); }

        public static void Quit() { Host.quit = true; }

        /// <summary>
        /// Only logs the address here. Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static void RegisterLogCallback(LogCallback handler) { Host.logCallback = handler; }

        /// <summary>Does nothing: no web page hosts this player.</summary>
        public static void ExternalCall(string functionName, params object[] args) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Emit(message == null ? "Null" : message.ToString(), string.Empty, LogType.Log); }

        public static void LogError(object message) { Host.Emit("" + message, string.Empty, LogType.Error); }

        public static void LogException(Exception e) { Host.Emit(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
    }

    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float timeScale { get; set; } = 1;

        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0;
            deltaTime = 0;
            timeScale = 1;
        }
    }

    public static class Random
    {
        static System.Random source = new System.Random();

        /// <summary>Setting the seed makes the draws repeat.</summary>
        public static int seed { set { source = new System.Random(value); } }

        /// <summary>The maximum is exclusive; an empty range gives min.</summary>
        public static int Range(int min, int max) { return min >= max ? min : source.Next(min, max); }

        /// <summary>Both ends are inclusive.</summary>
        public static float Range(float min, float max) { return min + (float)(source.Next(0, 1 << 24) / (double)((1 << 24) - 1)) * (max - min); }

    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)Math.Floor(f); }

    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Host.keys.Contains(key); }

        /// <summary>A key the host presses stays down for one frame, so it goes down in that frame.</summary>
        public static bool GetKeyDown(KeyCode key) { return Host.keys.Contains(key); }

        public static int touchCount { get { return Host.touches.Length; } }

        public static Touch GetTouch(int index) { return Host.touches[index]; }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard open;
        internal int typedFrame = -1;

        public string text { get; set; }

        public bool done { get; private set; }

        public bool wasCanceled { get; private set; }

        /// <summary>
        /// The keyboard type is ignored and nothing is shown on screen, while Unity brings up the
        /// device keyboard of that type. Host.Type fills in the text instead.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default)
        {
            open = new TouchScreenKeyboard { text = text };
            return open;
        }

        /// <summary>Typed text stands for a whole frame before the keyboard reports done.</summary>
        internal static void EndFrame()
        {
            if (open != null && open.typedFrame >= 0 && Time.frameCount > open.typedFrame)
            {
                open.done = true;
                open = null;
            }
        }
    }

    /// <summary>Kept in a JSON file: UNITY_PLAYERPREFS, or ~/.config/unity3d/bakuro/playerprefs.json.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null) Load(Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "bakuro", "playerprefs.json"));
                return values;
            }
        }

        /// <summary>Host side: reads the values from a file, as a new start of the player does.</summary>
        public static void Load(string path)
        {
            file = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : string.Empty; }

        /// <summary>
        /// Each call rewrites the whole file at once. Unity keeps changed preferences in memory and
        /// writes them to disk later, for instance when the player quits.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    public static class Caching
    {
        internal static readonly Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();

        public static bool IsVersionCached(string url, int version) { return cache.ContainsKey(url + "#" + version); }

        public static bool CleanCache()
        {
            cache.Clear();
            return true;
        }

        public static long spaceOccupied { get { return cache.Values.Sum(b => (long)b.Length); } }

        /// <summary>
        /// A fixed 4 GiB (4L &lt;&lt; 30 bytes) in this stub, whatever the disk holds. spaceFree is
        /// this figure minus the bytes held in the cache dictionary.
        /// </summary>
        public static long maximumAvailableDiskSpace { get { return 4L << 30; } }

        public static long spaceFree { get { return maximumAvailableDiskSpace - spaceOccupied; } }
    }

    /// <summary>A device's Java class: static calls answer what Host.javaStatics holds, else the default.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        /// <summary>
        /// The arguments are ignored and no Java object is made, while Unity creates an instance of
        /// the Java class through JNI. Only the class name is kept, for CallStatic lookups.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T CallStatic<T>(string method, params object[] args)
        {
            return Host.javaStatics.TryGetValue(className + "." + method, out object v) ? (T)v : default(T);
        }

        /// <summary>
        /// Does nothing here, while Unity releases the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum KeyCode { None = 0, Escape = 27 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }
}
