// Stands in for Unity's Application, Screen, PlayerPrefs (kept in the data folder) and SystemInfo (folders and language from settings).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = 18 }


    public static class Application
    {
        public static bool isQuit;

        static Application() { Host.Resetting += () => isQuit = false; }

        static string Folder(string setting, string fallback, string below)
        {
            string path = Environment.GetEnvironmentVariable(setting);
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-app", fallback);
            path = Path.Combine(path, below);
            Directory.CreateDirectory(path);
            return path;
        }

        // APP_DATA_PATH is the device's storage; the app's own folder lies where Android puts it.
        public static string persistentDataPath { get { return Folder("APP_DATA_PATH", "storage", "Android/data/com.example.voicestory/files"); } }
        public static string temporaryCachePath { get { return Folder("APP_CACHE_PATH", "cache", ""); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage lang;
                return Enum.TryParse(Environment.GetEnvironmentVariable("APP_LANGUAGE"), true, out lang) ? lang : SystemLanguage.English;
            }
        }

        /// <summary>
        /// Quit only sets isQuit and logs here, where Unity ends the player; OpenURL only logs and
        /// opens nothing.
        /// </summary>
        public static void Quit() { isQuit = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class Screen
    {
        static Screen() { Host.Resetting += () => { width = 720; height = 1280; sleepTimeout = -2; }; }
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static int sleepTimeout = -2;
        /// <summary>
        /// fullscreen is ignored, and width and height change at once, where Unity applies a new
        /// resolution when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class PlayerPrefs
    {
        static readonly DeviceFile<Dictionary<string, string>> prefs = new DeviceFile<Dictionary<string, string>>(() => Application.persistentDataPath, "playerprefs.json");
        public static string GetString(string key, string defaultValue = "") { string v; return prefs.Value.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { prefs.Value[key] = value; prefs.Save(); }
        public static void DeleteKey(string key) { prefs.Value.Remove(key); prefs.Save(); }
        /// <summary>
        /// Save is empty because each SetString and DeleteKey already writes the JSON file; Unity
        /// writes PlayerPrefs to disk on Save or on quit.
        /// </summary>
        public static void Save() { }
    }

    /// The host's part: what the device keeps in a file of one of its folders between starts, read on first
    /// use after a start (Host.Reset) and written by Save.
    public sealed class DeviceFile<T> where T : class, new()
    {
        readonly Func<string> folder;
        readonly string name;
        string path;
        T value;

        public DeviceFile(Func<string> folder, string name) { this.folder = folder; this.name = name; Host.Resetting += () => value = null; }

        public T Value
        {
            get
            {
                if (value != null) return value;
                path = Path.Combine(folder(), name);
                return value = File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : new T();
            }
        }

        public void Save() { File.WriteAllText(path, JsonSerializer.Serialize(Value)); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed value here; Unity reports the device's memory in megabytes.
        /// </summary>
        public static int systemMemorySize { get { return 2048; } }
    }
}
