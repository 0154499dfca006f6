// Stand-in for Firebase Analytics (LogEvent records and prints the event) and Remote Config
// (defaults, no server: a fetch brings nothing new unless a test places fetched values).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string EventLevelEnd = "level_end";
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string name) => Record(name);
        public static void LogEvent(string name, string parameterName, string parameterValue) => Record(name + " " + parameterName + "=" + parameterValue);
        public static void LogEvent(string name, string parameterName, long parameterValue) => Record(name + " " + parameterName + "=" + parameterValue);
        public static void LogEvent(string name, string parameterName, double parameterValue) => Record(name + " " + parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture));

        static void Record(string e)
        {
            Events.Add(e);
            Console.WriteLine("[analytics] " + e);
        }
    }
}

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        readonly object value;
        internal ConfigValue(object value) { this.value = value; }
        public double DoubleValue => Convert.ToDouble(value ?? 0, CultureInfo.InvariantCulture);
        public long LongValue => Convert.ToInt64(value ?? 0, CultureInfo.InvariantCulture);
        public string StringValue => Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
        static readonly Dictionary<string, object> active = new Dictionary<string, object>();
        /// <summary>What a fetch brought and ActivateFetched puts in force; only a test fills it, as no server answers.</summary>
        public static readonly Dictionary<string, object> Fetched = new Dictionary<string, object>();

        internal static void Reset() { defaults.Clear(); active.Clear(); Fetched.Clear(); }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            foreach (var kv in values) defaults[kv.Key] = kv.Value;
        }

        public static Task FetchAsync() => Task.CompletedTask;

        public static bool ActivateFetched()
        {
            foreach (var kv in Fetched) active[kv.Key] = kv.Value;
            bool any = Fetched.Count > 0;
            Fetched.Clear();
            return any;
        }

        public static ConfigValue GetValue(string key) =>
            new ConfigValue(active.TryGetValue(key, out var v) ? v : defaults.TryGetValue(key, out var d) ? d : null);
    }
}
