// Stand-in for the Unity engine: PlayerPrefs kept in a file in the data folder, Screen 720x1280, QualitySettings, SleepTimeout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_data;

        static PlayerPrefs() { PlayerLoop.OnReset += () => s_data = null; }

        /// <summary>
        /// PlayerPrefs live in a text file in the temporary cache folder here; Unity keeps them in
        /// a platform store such as the registry on Windows.
        /// </summary>
        static string FilePath => Path.Combine(Application.temporaryCachePath, "prefs.txt");

        // Values are stored with a type letter: i, f or s.
        static Dictionary<string, string> Data
        {
            get
            {
                if (s_data != null) return s_data;
                s_data = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_data[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return s_data;
            }
        }

        static void Put(string key, string typed)
        {
            Data[key] = typed;
            // Each set rewrites the whole file at once here, while Unity keeps changes in memory
            // until Save or quit.
            Save();
        }

        public static void Save()
        {
            if (s_data == null) return;
            var sb = new StringBuilder();
            foreach (var kv in s_data) sb.Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(kv.Value)).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString());
        }

        static bool Get(string key, char type, out string v)
        {
            v = null;
            if (!Data.TryGetValue(key, out string typed) || typed.Length < 1) return false;
            if (typed[0] != type && !(type == 'f' && typed[0] == 'i')) return false;
            v = typed.Substring(1);
            return true;
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void SetInt(string key, int value) => Put(key, "i" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Put(key, "f" + value.ToString("R", CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, 'f', out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's', out string v) ? v : defaultValue;
    }

    public static class Screen
    {
        static Screen() { PlayerLoop.OnReset += () => { width = 720; height = 1280; sleepTimeout = SleepTimeout.SystemSetting; }; }
        /// <summary>
        /// Fixed at 720x1280 here, where Unity reports the real screen size.
        /// </summary>
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        static int s_level = 2;
        static QualitySettings() { PlayerLoop.OnReset += () => s_level = 2; }
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => s_level;
        public static void SetQualityLevel(int index) => s_level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_level = index;
    }
}
