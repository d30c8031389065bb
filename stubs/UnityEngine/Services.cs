// Stand-in of the Unity engine (time, random, debug, application, player prefs, screen, input), written for running the game without Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_realtime;
        internal static float s_delta;
        public static float time => (float)s_time;
        public static float deltaTime => s_delta;
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)s_realtime;
        internal static void Reset() { s_time = s_realtime = 0; s_delta = 0; unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class Random
    {
        static System.Random s_rng = new System.Random();
        public static void InitState(int seed) { s_rng = new System.Random(seed); }
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (maxExclusive < minInclusive) return maxExclusive + 1 + s_rng.Next(minInclusive - maxExclusive);
            return s_rng.Next(minInclusive, maxExclusive);
        }
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = (float)(s_rng.Next(0, 16777217) / 16777216.0);
            return minInclusive + (maxInclusive - minInclusive) * t;
        }
        public static float value => Range(0f, 1f);
    }

    public static class Debug
    {
        /// <summary>Stand-in switch: when false, Log/LogWarning/LogError print nothing.</summary>
        public static bool Enabled = true;
        static void Write(string prefix, object message) { if (Enabled) Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context argument is dropped in this stub; Unity uses it to tie the message to that
        /// object in its Console.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogException(Exception exception) => EngineHost.ReportException(exception, "");
        public static void LogException(Exception exception, Object context) => EngineHost.ReportException(exception, "");
    }

    public static class Application
    {
        static string s_persistent;
        public static string persistentDataPath
        {
            get
            {
                if (s_persistent == null)
                {
                    // Unity picks a fixed folder per platform; this stub uses GAME_DATA_DIR or a
                    // saves folder under the working directory, and creates it on each read.
                    var env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    s_persistent = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "saves") : env);
                }
                Directory.CreateDirectory(s_persistent);
                return s_persistent;
            }
            // Unity's persistentDataPath has no setter; here setting it first writes pending prefs
            // to the old folder, then drops them so the next read loads the new folder's file.
            set
            {
                PlayerPrefs.Flush();
                s_persistent = value == null ? null : Path.GetFullPath(value);
                if (s_persistent != null) Directory.CreateDirectory(s_persistent);
                PlayerPrefs.Invalidate();
            }
        }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Unity opens the link; this stub only prints it to standard output.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("Open URL: " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static bool s_dirty;
        /// <summary>
        /// Prefs live in this tab-separated text file rather than the per-platform store Unity
        /// uses, and reach disk only through Flush, which Save calls.
        /// </summary>
        const string FileName = "playerprefs.txt";

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                var path = Path.Combine(Application.persistentDataPath, FileName);
                if (File.Exists(path))
                {
                    foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Unescape(parts[1]), v = Unescape(parts[2]);
                        switch (parts[0])
                        {
                            case "i": if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) s_values[key] = i; break;
                            case "f": if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) s_values[key] = f; break;
                            case "s": s_values[key] = v; break;
                        }
                    }
                }
                return s_values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        internal static void Flush()
        {
            if (!s_dirty || s_values == null) return;
            var sb = new StringBuilder();
            foreach (var kv in s_values)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float fl ? fl.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), sb.ToString(), Encoding.UTF8);
            s_dirty = false;
        }
        internal static void Invalidate() { s_values = null; s_dirty = false; }
        static void Set(string key, object v) { Values[key] = v; s_dirty = true; }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) s_dirty = true; }
        public static void DeleteAll() { Values.Clear(); s_dirty = true; }
        public static void Save() { s_dirty = true; Flush(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 until SetResolution is called, unlike Unity, which reports the
        /// real screen.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] s_pending = new Touch[0];
        static Touch[] s_current = new Touch[0];

        /// <summary>Host-only: touches seen by the next RunFrame only, then cleared.</summary>
        public static void SetTouches(params Touch[] touches) { s_pending = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }
        internal static void BeginFrame()
        {
            s_current = s_pending; s_pending = new Touch[0];
        }
        internal static void EndFrame() { s_current = new Touch[0]; }
        internal static void Reset() { s_pending = new Touch[0]; s_current = new Touch[0]; }

        public static int touchCount => s_current.Length;
        public static Touch GetTouch(int index) => s_current[index];
        public static Touch[] touches => (Touch[])s_current.Clone();
    }
}
