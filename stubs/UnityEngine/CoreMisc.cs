// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): Input, KeyCode, PlayerPrefs, Debug,
// Application, Resources, TextAsset, SceneManager and the inspector attributes. Not Unity's code; only the members
// the game uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl,
        Mouse0 = 323, Mouse1, Mouse2
    }

    // Set by the host: SetKey for keys (and KeyCode.Mouse0.. for mouse buttons), mousePosition, touchCount.
    public static partial class Input
    {
        static readonly Dictionary<KeyCode, bool> keys = new Dictionary<KeyCode, bool>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get; set; }

        public static void SetKey(KeyCode key, bool down)
        {
            keys[key] = down;
        }

        /// <summary>
        /// Keys report only what the host stored with SetKey, and any key never set reads false,
        /// whereas Unity reads the actual device state.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out bool d) && d;

        internal static void Reset()
        {
            keys.Clear();
            mousePosition = Vector3.zero;
            touchCount = 0;
        }
    }

    // Kept in memory and, when FilePath is set, in that JSON file (written on every change).
    public static partial class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store = new Store();
        static string path;

        public static string FilePath
        {
            get => path;
            set
            {
                path = value;
                store = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => store.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => store.Floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => store.Strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => store.Ints.ContainsKey(key) || store.Floats.ContainsKey(key) || store.Strings.ContainsKey(key);

        public static void SetInt(string key, int value)
        {
            Remove(key);
            store.Ints[key] = value;
            // Every set writes the whole store to FilePath at once, while Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            store.Floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            store.Strings[key] = value ?? "";
            Save();
        }

        public static void Save()
        {
            if (path != null)
                File.WriteAllText(path, JsonSerializer.Serialize(store));
        }

        static void Remove(string key)
        {
            store.Ints.Remove(key);
            store.Floats.Remove(key);
            store.Strings.Remove(key);
        }
    }

    // Every line goes to the console and to EngineHost.Log; errors start with "Error: ", warnings with "Warning: ".
    public static partial class Debug
    {
        public static void Log(object message) => EngineHost.WriteLog(Str(message));
        public static void LogWarning(object message) => EngineHost.WriteLog("Warning: " + Str(message));
        public static void LogError(object message) => EngineHost.WriteLog("Error: " + Str(message));
        public static void LogException(Exception e) => LogError(e);
        static string Str(object o) => o == null ? "Null" : o.ToString();
    }

    public static partial class Application
    {
        // Rebuilds the scene (EngineHost.LoadScene with the last build) at the end of the frame.
        [Obsolete("use SceneManager.LoadScene")]
        public static void LoadLevel(int index)
        {
            EngineHost.LoadedLevel = index;
            EngineHost.RequestReload();
        }
    }

    public partial class TextAsset : Object
    {
        public string text { get; }
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    // TextAsset from the files under Root (path without extension); any other asset type: a blank placeholder,
    // the same instance for the same path.
    public static partial class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            // Asking for Object yields only a text file here, while Unity returns whatever asset
            // lies at the path.
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                // Only these extensions and a bare file name are tried, while Unity also loads
                // text assets from other extensions such as .xml.
                foreach (string ext in new[] { ".txt", ".json", ".bytes", ".csv", "" })
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file))
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
                return null;
            }
            string key = type.FullName + ":" + path;
            if (!assets.TryGetValue(key, out Object asset) || asset == null)
            {
                // A missing asset of any non-text type still gives a blank instance, one per type
                // and path, rebuilt once destroyed, whereas Unity returns null when no asset
                // exists at the path.
                asset = type == typeof(GameObject) ? new GameObject(Path.GetFileName(path), typeof(Transform), false)
                    : (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
                assets[key] = asset;
            }
            return asset;
        }

    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed partial class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
    }
}
