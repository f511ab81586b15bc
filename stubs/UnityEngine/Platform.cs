// Stand-in for Unity's platform services: Time, Screen, Application, Input, SystemInfo, Debug, PlayerPrefs, Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 960 by 640 here, while Unity reports the real screen or
        /// window size.
        /// </summary>
        public static int width => 960;
        public static int height => 640;
    }

    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }

    public static class Application
    {
        public static string persistentDataPath => EngineHost.DataPath;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName => EngineHost.loadedLevel;
        public static void LoadLevel(string name) => EngineHost.LoadScene(name);
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit() => EngineHost.Quit();
        /// <summary>
        /// Only a console line is written and no image file is produced, unlike Unity, which saves
        /// a screenshot.
        /// </summary>
        public static void CaptureScreenshot(string filename) => Console.WriteLine("CaptureScreenshot: no screen to capture for " + filename);
    }

    public enum KeyCode { None = 0, Escape = 27, A = 97, Home = 278 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        /// <summary>
        /// No touches are ever reported in this stub, so touchCount is always 0 and GetTouch throws
        /// for any index, unlike Unity on a touch device.
        /// </summary>
        public static Touch[] touches => new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Path.GetFullPath(EngineHost.DataPath)))).ToLowerInvariant();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className) { Console.WriteLine("AndroidJavaClass: no Java runtime for " + className); }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> data;
        static string File_ => Path.Combine(EngineHost.DataPath, "PlayerPrefs.json");
        static Dictionary<string, string> D => data ??= File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(File_)) : new Dictionary<string, string>();
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        /// <summary>
        /// Each set writes the whole JSON file to disk at once, while Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetString(string key, string value) { D[key] = value; Save(); }
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void Save() { Directory.CreateDirectory(EngineHost.DataPath); File.WriteAllText(File_, JsonSerializer.Serialize(D)); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
