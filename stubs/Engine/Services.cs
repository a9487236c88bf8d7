// Plain stand-in for Unity's services (not Unity): Debug, Random, PlayerPrefs (a file in
// Application.persistentDataPath), Application, Input (state the host sets), scenes and the inspector
// attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) { Write(message, string.Empty); }
        public static void LogWarning(object message) { Write(message, "Warning: "); }
        public static void LogError(object message) { Write(message, "Error: "); }
        static void Write(object message, string prefix) {
            string line = prefix + message;
            lock (Engine.Logs) Engine.Logs.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Random {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * (random.Next(0, 16777217) / 16777216f); }
    }

    public enum SystemLanguage { English, Portuguese, Spanish, Unknown }
    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application {
        static string dataPath;
        /// <summary>Set by the host or the UNITY_PERSISTENT_DATA_PATH environment variable; default ~/.config/unity3d/AppRA.</summary>
        public static string persistentDataPath {
            get {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "AppRA");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; PlayerPrefs.Forget(); }
        }
        public static SystemLanguage systemLanguage {
            get {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) {
                    case "pt": return SystemLanguage.Portuguese;
                    case "es": return SystemLanguage.Spanish;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>Reachable unless the host sets it NotReachable.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class PlayerPrefs {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }

        internal static void Forget() { values = null; }

        static Dictionary<string, object> Values {
            get {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (XElement e in XElement.Load(FilePath).Elements()) {
                        string text = (string)e.Attribute("value");
                        switch ((string)e.Attribute("type")) {
                            case "int": values[(string)e.Attribute("key")] = int.Parse(text, CultureInfo.InvariantCulture); break;
                            case "float": values[(string)e.Attribute("key")] = float.Parse(text, CultureInfo.InvariantCulture); break;
                            default: values[(string)e.Attribute("key")] = text; break;
                        }
                    }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static string GetString(string key) { return Get(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save() {
            new XElement("prefs", Values.Select(p => new XElement("pref",
                new XAttribute("key", p.Key),
                new XAttribute("type", p.Value is int ? "int" : p.Value is float ? "float" : "string"),
                new XAttribute("value", System.Convert.ToString(p.Value, CultureInfo.InvariantCulture))))).Save(FilePath);
        }
    }

    public enum KeyCode {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Space, Return, Escape, LeftArrow, RightArrow, UpArrow, DownArrow
    }

    /// <summary>Answers from state the host sets: an axis (its button is held while the axis is not 0) and keys.</summary>
    public static class Input {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releasedThisFrame = new HashSet<KeyCode>();

        public static void SetAxis(string axis, float value) { axes[axis] = value; }
        public static void SetKey(KeyCode key, bool down) {
            if (down) held.Add(key);
            else if (held.Remove(key)) released.Add(key);
        }

        public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float v) ? v : 0f; }
        public static bool GetButton(string button) { return GetAxis(button) != 0f; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return releasedThisFrame.Contains(key); }

        internal static void BeginFrame() {
            releasedThisFrame.Clear();
            releasedThisFrame.UnionWith(released);
            released.Clear();
        }
        internal static void Clear() { axes.Clear(); held.Clear(); released.Clear(); releasedThisFrame.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        internal readonly Type[] types;
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }

    public class DisallowMultipleComponent : Attribute { }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
        public bool IsValid() { return name != null; }
    }

    /// <summary>LoadScene destroys the scene's objects at the end of the frame and runs the builder the host registered under that name; with none registered it logs an error and keeps the scene.</summary>
    public static class SceneManager {
        internal static string active = "Scene";
        public static Scene GetActiveScene() { return new Scene { name = active }; }
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
