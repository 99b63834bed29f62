// Stand-in for Unity's API: Debug (to the console), Application, Screen, Input (no touches), PlayerPrefs (a JSON file), Handheld, and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (level == null)
            {
                Console.WriteLine(text);
            }
            else
            {
                Console.WriteLine(level + text);
            }
        }

        public static void Log(object message)
        {
            Write(null, message);
        }

        /// <summary>
        /// context is ignored here and in the other overloads that take one; Unity uses it to point
        /// at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(null, message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error: ", string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            Write("Exception: ", exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("Assertion failed", "");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write("Assertion failed: ", message);
            }
        }

        // Nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Application
    {
        internal static string s_LoadedLevelName = "";

        public static bool isPlaying
        {
            get { return PlayerLoopRunner.s_Running; }
        }

        /// <summary>
        /// Always false here, where Unity gives true when running inside the editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        // The platform as it really is here.
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                if (OperatingSystem.IsMacOS())
                {
                    return RuntimePlatform.OSXPlayer;
                }
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// Only these ten language codes are told apart and any other culture gives English, while
        /// Unity reports the device's own language, or Unknown.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                switch (lang)
                {
                    case "zh": return SystemLanguage.Chinese;
                    case "ar": return SystemLanguage.Arabic;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "pt": return SystemLanguage.Portuguese;
                    case "tr": return SystemLanguage.Turkish;
                    default: return SystemLanguage.English;
                }
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(EngineSettings.dataFolder, "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(Path.GetDirectoryName(EngineSettings.resourcesFolder), "StreamingAssets"); }
        }

        /// <summary>
        /// A fixed value here; Unity returns the version set in the player settings.
        /// </summary>
        public static string version
        {
            get { return "1.0.0"; }
        }
        /// <summary>
        /// Only prints the address; Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            PlayerLoopRunner.Quit();
        }

        public static void LoadLevel(string name)
        {
            PlayerLoopRunner.LoadLevel(name, false);
        }

        /// <summary>
        /// The level is loaded at once and the operation comes back already done, while Unity loads
        /// over several frames.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            PlayerLoopRunner.LoadLevel(name, false);
            AsyncOperation op = new AsyncOperation();
            op.m_IsDone = true;
            return op;
        }
    }

    /// <summary>
    /// Fixed writable fields here; Unity's width and height are read-only and give the real screen
    /// or window size.
    /// </summary>
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        LeftControl = 306,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324
    }

    // No real input device: the Player stands in for touches by firing UI events directly, and for a key press by
    // putting the key in keysDown for one frame.
    public static class Input
    {
        public static Vector3 mousePosition = Vector3.zero;
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        /// <summary>
        /// Always false here: no key ever counts as held, while Unity reports keys being held down.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing here; Unity vibrates the phone.
        /// </summary>
        public static void Vibrate()
        {
        }
    }

    // Kept in <EngineSettings.dataFolder>/PlayerPrefs.json.
    public static class PlayerPrefs
    {
        internal static bool s_Loaded;
        static Dictionary<string, object> s_Values = new Dictionary<string, object>();

        static string FilePath
        {
            get { return Path.Combine(EngineSettings.dataFolder, "PlayerPrefs.json"); }
        }

        static void EnsureLoaded()
        {
            if (s_Loaded)
            {
                return;
            }
            s_Loaded = true;
            s_Values = new Dictionary<string, object>();
            if (File.Exists(FilePath))
            {
                Dictionary<string, object> read = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
                if (read != null)
                {
                    s_Values = read;
                }
            }
        }

        public static void SetInt(string key, int value)
        {
            EnsureLoaded();
            s_Values[key] = (long)value;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            EnsureLoaded();
            object v;
            if (s_Values.TryGetValue(key, out v) && v is long)
            {
                return (int)(long)v;
            }
            return defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            EnsureLoaded();
            s_Values[key] = (double)value;
        }

        public static void SetString(string key, string value)
        {
            EnsureLoaded();
            s_Values[key] = value;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            EnsureLoaded();
            object v;
            if (s_Values.TryGetValue(key, out v) && v is string)
            {
                return (string)v;
            }
            return defaultValue;
        }

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return s_Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            EnsureLoaded();
            s_Values.Remove(key);
        }

        public static void DeleteAll()
        {
            EnsureLoaded();
            s_Values.Clear();
        }

        public static void Save()
        {
            EnsureLoaded();
            Directory.CreateDirectory(EngineSettings.dataFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Values, Formatting.Indented));
        }
    }
}
