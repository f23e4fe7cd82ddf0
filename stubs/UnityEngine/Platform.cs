// Stand-in for the Unity engine (UnityEngine): Time, Input, Random, PlayerPrefs, Screen, Application, Debug,
// WWW and AndroidJavaObject, as an Android device would answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    // Frame time set by EngineHost.RunFrame (realtimeSinceStartup is frame time too).
    public static class Time
    {
        internal static double s_Time, s_Real;

        public static float deltaTime { get; private set; }
        public static float time { get { return (float)s_Time; } }
        public static float realtimeSinceStartup { get { return (float)s_Real; } }
        /// <summary>
        /// Fixed at 0.02 with no setter, while in Unity 0.02 is only the default and scripts can
        /// assign another step.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            s_Time += dt;
            s_Real += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            s_Time = s_Real = 0;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightControl = 305,
        LeftControl = 306,
    }

    // Keys come from EngineHost.SetKey; Down/Up report the change since the previous frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Now = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Previous = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Previous.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Previous.Contains(key); }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down)
                s_Held.Add(key);
            else
                s_Held.Remove(key);
        }

        internal static void NextFrame()
        {
            s_Previous = s_Now;
            s_Now = new HashSet<KeyCode>(s_Held);
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Now.Clear();
            s_Previous.Clear();
        }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        // Max exclusive; min when max <= min.
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_Random.Next(min, max);
        }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static float value { get { return s_Random.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }
    }

    // Strings and ints, kept in EngineHost.DataPath/prefs.json and written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string FilePath { get { return Path.Combine(EngineHost.DataPath, "prefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                    Load();
                return s_Values;
            }
        }

        internal static void Load()
        {
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    s_Values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
        }

        static void Write()
        {
            Directory.CreateDirectory(EngineHost.DataPath);
            using (FileStream stream = File.Create(FilePath))
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> pair in Values)
                {
                    if (pair.Value is int i)
                        writer.WriteNumber(pair.Key, i);
                    else
                        writer.WriteString(pair.Key, (string)pair.Value);
                }
                writer.WriteEndObject();
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            Write();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Write();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Write();
        }

        public static void Save() { Write(); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static int sleepTimeout { get; set; } = -2;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            width = 720;
            height = 1280;
            sleepTimeout = -2;
        }
    }

    public enum RuntimePlatform
    {
        Android = 11,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        Japanese = 22,
        Korean = 23,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Reports a local network connection even when the machine is offline, while Unity reports
        /// the device's actual connection state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static bool runInBackground { get; set; }

        // From the machine's UI culture.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                string name = culture.Name;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "ko": return SystemLanguage.Korean;
                    case "ja": return SystemLanguage.Japanese;
                    case "fr": return SystemLanguage.French;
                    case "es": return SystemLanguage.Spanish;
                    case "zh":
                        return name.Contains("Hant") || name.EndsWith("TW") || name.EndsWith("HK") || name.EndsWith("MO")
                            ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    // Any other language, German for instance, comes out as English here, while
                    // Unity reports it as that language or as Unknown.
                    default: return SystemLanguage.English;
                }
            }
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL, while Unity hands it to the device's browser or matching app.
            EngineHost.Log?.Invoke("OpenURL " + url);
        }

        public static void Quit()
        {
            EngineHost.Log?.Invoke("Application.Quit");
            EngineHost.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Log?.Invoke(Text(message)); }
        public static void LogWarning(object message) { EngineHost.Log?.Invoke("Warning: " + Text(message)); }
        public static void LogError(object message) { EngineHost.Log?.Invoke("Error: " + Text(message)); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    // A real HTTP request, made synchronously (5 s timeout): done once constructed.
    public class WWW : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in headers)
                        {
                            if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                                continue;   // HttpClient sets it from the body
                            if (request.Headers.TryAddWithoutValidation(header.Key, header.Value) || request.Content == null)
                                continue;
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = s_Client.Send(request))
                    using (StreamReader reader = new StreamReader(response.Content.ReadAsStream()))
                    {
                        text = reader.ReadToEnd();
                        error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception ex)
            {
                text = "";
                error = ex.Message;
            }
            isDone = true;
        }

        public bool isDone { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }

        public void Dispose()
        {
        }
    }

    // No Java side here: calls are accepted and logged.
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            // The arguments are dropped and no Java object is made, while Unity passes them to the
            // Java class's constructor.
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            EngineHost.Log?.Invoke("AndroidJavaObject " + m_ClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose()
        {
        }
    }
}
