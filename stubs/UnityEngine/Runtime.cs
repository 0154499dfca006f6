// Stand-in for the game engine's runtime services: Time, Input, Screen, PlayerPrefs (in memory,
// saved to the file the host names), Resources (files shipped beside the build and prefabs the
// host registers), JsonUtility, Application, Debug, SystemInfo, QualitySettings, RenderSettings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            time = deltaTime = fixedTime = unscaledTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }

        /// <summary>Host call: a key goes down or up.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed) held.Remove(key);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static float GetAxis(string axis)
        {
            // Unity smooths the axis value and throws for an axis that is not set up. This stub
            // returns -1, 0 or 1 at once from held keys and reads every name other than
            // "Horizontal" as the vertical keys.
            bool plus = axis == "Horizontal" ? held.Contains(KeyCode.D) || held.Contains(KeyCode.RightArrow) : held.Contains(KeyCode.W) || held.Contains(KeyCode.UpArrow);
            bool minus = axis == "Horizontal" ? held.Contains(KeyCode.A) || held.Contains(KeyCode.LeftArrow) : held.Contains(KeyCode.S) || held.Contains(KeyCode.DownArrow);
            return (plus ? 1 : 0) - (minus ? 1 : 0);
        }

        internal static void EndFrame() => down.Clear();
        internal static void Reset() { held.Clear(); down.Clear(); acceleration = Vector3.zero; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed, writable 1280 here, unlike Unity, where it is read-only and gives the real
        /// window width.
        /// </summary>
        public static int width = 1280;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        /// <summary>Host call: names the save file and reads what it holds.</summary>
        public static void Open(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var p = line.Split('\t');
                if (p.Length < 3) continue;
                string v = Uri.UnescapeDataString(p[2]);
                values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }

        public static void Save()
        {
            if (file == null) return;
            var sb = new StringBuilder();
            foreach (var kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t')
                  .Append(Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            File.WriteAllText(file, sb.ToString());
        }

        static T Get<T>(string key, T def) => values.TryGetValue(key, out var v) && v is T t ? t : def;
        public static int GetInt(string key, int def = 0) => Get(key, def);
        public static float GetFloat(string key, float def = 0) => Get(key, def);
        public static string GetString(string key, string def = "") => Get(key, def);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        internal static void Reset() { values.Clear(); file = null; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static string Root => Path.Combine(Application.dataPath, "Resources");

        /// <summary>Host call: a prefab or sprite found under this Resources path.</summary>
        public static void Register(string path, Object asset) { asset.name = Path.GetFileName(path); registered[path] = asset; }

        internal static void Reset() { registered.Clear(); loaded.Clear(); }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var r)) return type.IsInstanceOfType(r) ? r : null;
            if (loaded.TryGetValue(path, out var l)) return type.IsInstanceOfType(l) ? l : null;
            string file = Path.Combine(Root, path);
            Object asset = null;
            if (typeof(TextAsset).IsAssignableFrom(type) && File.Exists(file + ".txt"))
                asset = new TextAsset { text = File.ReadAllText(file + ".txt") };
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".json"))
            {
                asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), asset);
            }
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            return loaded[path] = asset;
        }

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            var paths = registered.Keys.Where(k => k.StartsWith(folder + "/")).ToList();
            string dir = Path.Combine(Root, folder);
            if (Directory.Exists(dir))
                paths.AddRange(Directory.GetFiles(dir).Select(f => folder + "/" + Path.GetFileNameWithoutExtension(f)));
            return paths.Distinct().OrderBy(p => p, StringComparer.Ordinal).Select(Load<T>).Where(a => a != null).ToArray();
        }
    }

    /// <summary>Public (and SerializeField) fields to and from JSON; an asset field holds its Resources path.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonSerializer.Serialize(Fields(obj.GetType()).ToDictionary(f => f.Name, f => ToTree(f.GetValue(obj))));

        public static void FromJsonOverwrite(string json, object target)
        {
            using var doc = JsonDocument.Parse(json);
            Fill(doc.RootElement, target);
        }

        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static object ToTree(object v)
        {
            switch (v)
            {
                case null: return null;
                case string _: case bool _: case int _: case long _: case float _: case double _: return v;
                case Enum e: return Convert.ToInt32(e);
                case Object _: return null;
                case IEnumerable list: return list.Cast<object>().Select(ToTree).ToList();
                default: return Fields(v.GetType()).ToDictionary(f => f.Name, f => ToTree(f.GetValue(v)));
            }
        }

        static void Fill(JsonElement e, object target)
        {
            foreach (var f in Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out var p)) f.SetValue(target, Read(p, f.FieldType));
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(e.GetString(), t);
            if (t.IsArray)
            {
                var arr = Array.CreateInstance(t.GetElementType(), e.GetArrayLength());
                int i = 0;
                foreach (var item in e.EnumerateArray()) arr.SetValue(Read(item, t.GetElementType()), i++);
                return arr;
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in e.EnumerateArray()) list.Add(Read(item, t.GetGenericArguments()[0]));
                return list;
            }
            object o = Activator.CreateInstance(t);
            Fill(e, o);
            return o;
        }
    }

    public enum SystemLanguage { English, Russian, Belarusian, Ukrainian, Unknown }

    public static class Application
    {
        /// <summary>
        /// Always false here, even though Unity returns true inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static int targetFrameRate = -1;
        /// <summary>
        /// This is the application's base directory, and Resources files are looked up under it.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory;
        public static readonly List<string> OpenedURLs = new List<string>();

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only four languages are recognised; any other culture gives Unknown, where Unity
                // would name the language.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    case "be": return SystemLanguage.Belarusian;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void OpenURL(string url)
        {
            // Only recorded and printed, since nothing is opened.
            OpenedURLs.Add(url);
            Console.WriteLine("[open url] " + url);
        }

        /// <summary>
        /// Unity ends the player here. This stub only prints, saves PlayerPrefs and sets a flag for
        /// the host.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("[quit]");
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        internal static void Reset() { OpenedURLs.Clear(); targetFrameRate = -1; }
    }

    public static class Debug
    {
        public static readonly List<string> History = new List<string>();

        public static void Log(object message)
        {
            string s = message?.ToString() ?? "Null";
            History.Add(s);
            Console.WriteLine(s);
        }

        /// <summary>
        /// Unity logs warnings and errors unprefixed at their own level, but here they become plain
        /// Log lines with a prefix, also kept in History.
        /// </summary>
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception e) => Log("Exception: " + e?.GetType().Name + ": " + e?.Message);
    }

    public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

    public static class SystemInfo
    {
        /// <summary>The device reports no battery unless the host sets these.</summary>
        public static float batteryLevel = -1f;
        public static BatteryStatus batteryStatus = BatteryStatus.Unknown;
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class RenderSettings
    {
        public static float fogStartDistance, fogEndDistance;
    }
}
