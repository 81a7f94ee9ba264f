// Stand-in for the Unity engine's static services (UnityEngine): Debug, Time, Screen, Input,
// PlayerPrefs (kept in memory), Application, Resources (blank placeholders), WWW (a real HTTP GET)
// and the few enums the game names.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public enum KeyCode { None, Tab, Return, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return EngineLoop.keysDown.Contains(key); }

        /// <summary>"Submit" is the Return key.</summary>
        public static bool GetButtonDown(string buttonName) { return buttonName == "Submit" && GetKeyDown(KeyCode.Return); }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static int GetInt(string key) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : 0; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key) { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : string.Empty; }
        public static void SetString(string key, string value) { prefs[key] = value; }
    }

    public static class Application
    {
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }

        public static void ExternalEval(string script) { Console.WriteLine("[external eval] " + script); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Resources
    {
        /// <summary>A blank placeholder for what the path names: a prefab carries the script of its name.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return EngineLoop.Prefab(path) as T;
            T asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            return asset;
        }
    }

    /// <summary>A real HTTP GET, done in the background; coroutines wait for it.</summary>
    public class WWW
    {
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        private readonly Task<string> request;

        public WWW(string url)
        {
            this.url = url;
            request = http.GetStringAsync(url);
        }

        public string url { get; private set; }

        public bool isDone { get { return request.IsCompleted; } }

        public string text { get { return request.Status == TaskStatus.RanToCompletion ? request.Result : string.Empty; } }

        public string error { get { return request.IsFaulted ? request.Exception.GetBaseException().Message : null; } }

        public Texture2D texture { get { return new Texture2D { name = url }; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

        /// <summary>The stand-in holds no native memory to free.</summary>
        public void Dispose() { }
    }
}
