// Stand-in for the Unity engine: Application, SystemLanguage, Time and Debug.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        // version and identifier are settable here by the host (stand-in only).
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.stub.game";
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying { get { return true; } }
        public static string LastOpenedURL;

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Parsed case-insensitively from SYSTEM_LANGUAGE; unset or unknown values give
                // English, unlike Unity, which reports the device language.
                string s = Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE");
                SystemLanguage l;
                return !string.IsNullOrEmpty(s) && Enum.TryParse(s.Trim(), true, out l) ? l : SystemLanguage.English;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                // Uses GAME_DATA_DIR or ./gamedata, created on every read, unlike Unity's platform
                // cache folder.
                d = Path.GetFullPath(string.IsNullOrEmpty(d) ? "gamedata" : d);
                Directory.CreateDirectory(d);
                return d;
            }
        }

        /// <summary>
        /// Only records and logs the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { LastOpenedURL = url; Debug.Log("OpenURL: " + url); }
        public static void Quit() { PlayerLoop.Quit(); }
        internal static void ResetState() { targetFrameRate = -1; LastOpenedURL = null; }
    }

    public static class Time
    {
        internal static double t, rt;
        internal static float dt = 1f / 30f;
        /// <summary>
        /// Each frame is a fixed 1/30 s times timeScale, unlike Unity's measured frame time.
        /// </summary>
        public static float deltaTime { get { return dt * timeScale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get { return (float)t; } }
        public static float realtimeSinceStartup { get { return (float)rt; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        internal static void Advance() { t += dt * timeScale; rt += dt; }
        internal static void ResetState() { t = rt = 0; dt = 1f / 30f; fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0; }
    }

    public static class Debug
    {
        static void Write(string prefix, object message) { Console.WriteLine(prefix + (message ?? "Null")); }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
    }
}
