// Stand-in for the Unity engine's view of the device: time, input, VR tracking, system information, the profiler,
// the application, logs and PlayerPrefs. It holds Unity's desktop values until the host (StandIn.Host) sets others.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Menu,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> NextKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static string[] JoystickNames = new string[0];

        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);

        public static float GetAxis(string axisName)
        {
            float value;
            return Axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static string[] GetJoystickNames() => JoystickNames.ToArray();

        internal static void BeginFrame()
        {
            KeysDown.UnionWith(NextKeys);
            NextKeys.Clear();
        }

        internal static void EndFrame() => KeysDown.Clear();
    }

    public enum BatteryStatus
    {
        Unknown,
        Charging,
        Discharging,
        NotCharging,
        Full
    }

    public static class SystemInfo
    {
        public static float batteryLevel { get; internal set; } = -1f;
        public static BatteryStatus batteryStatus { get; internal set; }
        public static int systemMemorySize { get; } = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / 1048576);
        /// <summary>
        /// Always 0 in this stub; Unity reports the graphics device's memory in megabytes.
        /// </summary>
        public static int graphicsMemorySize { get; }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived = delegate { };

        public static string companyName { get; internal set; } = "DefaultCompany";
        public static string productName { get; internal set; } = "LannoLor";
        public static bool isEditor { get; internal set; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentCulture;
                if (culture.Name.StartsWith("zh", StringComparison.Ordinal))
                {
                    return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW", StringComparison.Ordinal) ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }

                while (!culture.IsNeutralCulture && !Equals(culture, CultureInfo.InvariantCulture)) culture = culture.Parent;
                SystemLanguage language;
                return Enum.TryParse(culture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.Unknown;
            }
        }

        internal static void Log(LogType type, string message)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            logMessageReceived(message, string.Empty, type);
        }

        internal static void ResetLog() => logMessageReceived = delegate { };
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Application.Log(LogType.Warning, message?.ToString());

        public static void LogError(object message) => Application.Log(LogType.Error, message?.ToString());

        public static void LogException(Exception exception) => Application.Log(LogType.Exception, exception.ToString());

        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    }

    /// <summary>Preferences kept in memory; Save writes them to a file that the next start reads.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        /// <summary>
        /// The file is read once, on first use; after Forget the next use reads it again.
        /// </summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(StandIn.Host.PlayerPrefsPath)) return values;
                foreach (var line in File.ReadAllLines(StandIn.Host.PlayerPrefsPath))
                {
                    var parts = line.Split('\t');
                    var key = Uri.UnescapeDataString(parts[1]);
                    var text = Uri.UnescapeDataString(parts[2]);
                    values[key] = parts[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture) : parts[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
                }

                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);

        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);

        public static void SetString(string key, string value) => Values[key] = value;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key) => Values.Remove(key);

        public static void DeleteAll() => Values.Clear();

        /// <summary>
        /// The whole store is rewritten as a text file at Host.PlayerPrefsPath, one tab-separated
        /// line per key with a type letter (i, f or s) and the escaped key and value; Unity keeps
        /// preferences in the platform's own store, such as the registry on Windows.
        /// </summary>
        public static void Save()
        {
            var path = StandIn.Host.PlayerPrefsPath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, Values.Select(pair => string.Join("\t",
                pair.Value is int ? "i" : pair.Value is float ? "f" : "s",
                Uri.EscapeDataString(pair.Key),
                Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)))));
        }

        internal static void Forget() => values = null;

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }
}

namespace UnityEngine.VR
{
    public enum VRNode
    {
        LeftEye,
        RightEye,
        CenterEye,
        Head,
        LeftHand,
        RightHand
    }

    public static class InputTracking
    {
        internal static readonly Dictionary<VRNode, Vector3> Positions = new Dictionary<VRNode, Vector3>();
        internal static readonly Dictionary<VRNode, Quaternion> Rotations = new Dictionary<VRNode, Quaternion>();
        internal static Vector3 OriginPosition;
        internal static Quaternion OriginRotation = Quaternion.identity;

        public static Vector3 GetLocalPosition(VRNode node)
        {
            Vector3 position;
            Positions.TryGetValue(node, out position);
            return Quaternion.Inverse(OriginRotation) * (position - OriginPosition);
        }

        public static Quaternion GetLocalRotation(VRNode node)
        {
            Quaternion rotation;
            return Quaternion.Inverse(OriginRotation) * (Rotations.TryGetValue(node, out rotation) ? rotation : Quaternion.identity);
        }

        /// <summary>Makes the head's present place and heading the origin of tracking.</summary>
        public static void Recenter()
        {
            Vector3 position;
            Quaternion rotation;
            Positions.TryGetValue(VRNode.Head, out position);
            OriginPosition = position;
            OriginRotation = Quaternion.Euler(0f, Rotations.TryGetValue(VRNode.Head, out rotation) ? rotation.eulerAngles.y : 0f, 0f);
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// Unless the host sets them, these figures come from the .NET garbage collector's heap,
        /// not from the engine's own memory as in Unity's profiler.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong() => StandIn.Host.AllocatedMemory ?? GC.GetTotalMemory(false);

        public static long GetTotalReservedMemoryLong() => StandIn.Host.ReservedMemory ?? Math.Max(GC.GetGCMemoryInfo().TotalCommittedBytes, GetTotalAllocatedMemoryLong());

        /// <summary>
        /// Never negative: reserved memory below allocated memory gives 0.
        /// </summary>
        public static long GetTotalUnusedReservedMemoryLong() => Math.Max(0L, GetTotalReservedMemoryLong() - GetTotalAllocatedMemoryLong());
    }
}
