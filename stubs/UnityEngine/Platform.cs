/*
 * Stand-in for the Unity engine (UnityEngine): time, input, screen, camera, application, prefs,
 * JSON and the debug log. PlayerPrefs is a JSON file in Application.persistentDataPath, written on
 * every set; persistentDataPath comes from UNITY_PERSISTENT_DATA_PATH; systemLanguage from the
 * process's UI culture (LANG).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { LeftArrow, RightArrow }

    public static class Input
    {
        internal static bool mouseDown;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only the left button (0) can report a press here; Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 here, where Unity returns the real window or
        /// display size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// <summary>An orthographic camera looking down the z axis.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at 5 here; in Unity, orthographicSize is a settable camera property.
        /// </summary>
        private const float OrthographicSize = 5;

        public static Camera main
        {
            get { return Host.objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera")).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            float pixelsPerUnit = Screen.height / (2 * OrthographicSize);
            Vector3 offset = point - transform.position;
            return new Vector3(Screen.width / 2f + offset.x * pixelsPerUnit, Screen.height / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }

    public enum SystemLanguage
    {
        Chinese, English, German, Japanese, Korean, Russian, Spanish, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                // Languages outside these seven, French among them, give Unknown here, whereas
                // Unity reports them, for example as SystemLanguage.French.
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "en": return SystemLanguage.English;
                    case "de": return SystemLanguage.German;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".raldara");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only prints the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static int GetInt(string key)
        {
            return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }
    }

    /// <summary>Public fields of [Serializable] types, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        private static readonly JsonSerializerOptions PrettyOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, Options); }

        /// <summary>
        /// System.Text.Json also writes public properties, which Unity's JsonUtility leaves out,
        /// and skips private [SerializeField] fields, which Unity writes.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) { return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? PrettyOptions : Options); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }
}
