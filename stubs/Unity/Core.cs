// Stand-in for Unity's core services the game calls: math types, Debug, Application, Screen,
// Input, PlayerPrefs (kept in a file), JsonUtility (on Newtonsoft.Json, with Unity's never-null
// rule), Resources (blank placeholder sprites named after their path), audio and animation
// components (their plays are recorded), and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public enum KeyCode { None, Escape }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Debug
    {
        internal static readonly List<string> log = new List<string>();
        /// <summary>
        /// Messages go only into the in-memory log list. Unity's Debug writes them to the console
        /// and the player log.
        /// </summary>
        static void Write(string kind, object message)
        {
            string line = kind + message;
            log.Add(line);
        }
        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
    }

    public static class Application
    {
        internal static readonly List<string> openedUrls = new List<string>();
        internal static bool quit;
        public static int targetFrameRate;
        public static bool runInBackground;
        /// <summary>
        /// This is fixed to local-network reachability unless the host changes it. Unity reports
        /// the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// The URL is only recorded and logged; nothing is opened, unlike Unity, which hands it to
        /// the system browser.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// This only sets a flag and logs. Unlike Unity, the process keeps running.
        /// </summary>
        public static void Quit() { quit = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 in this stub. Unity reports the real screen or window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static float brightness = 1f;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseDown;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Only button 0 can report a press in this stub, and only when the host sets it for the
        /// current frame. Unity reports the real state of every mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        internal static void EndFrame() { keys.Clear(); mouseDown = false; }
    }

    public static class PlayerPrefs
    {
        internal static string folder = "prefs";
        static Dictionary<string, string> data;
        static string FilePath => Path.Combine(folder, "playerprefs.json");
        static Dictionary<string, string> Data => data ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        /// <summary>
        /// Every SetString, SetInt and DeleteAll writes the whole JSON file at once. Unity keeps
        /// changes in memory until PlayerPrefs.Save or a normal quit.
        /// </summary>
        static void Save()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));
        }
        internal static void Reload() => data = null;

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static void SetInt(string key, int value) { Data[key] = value.ToString(); Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    public static class JsonUtility
    {
        class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                JsonProperty p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFields() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(Serialization.FillNulls(obj, 0), settings);
        public static T FromJson<T>(string json)
        {
            try { return (T)Serialization.FillNulls(JsonConvert.DeserializeObject<T>(json, settings), 0); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }
    }

    /// <summary>Unity's serializer rule: serialized fields of [Serializable] classes and lists are never
    /// null; missing ones become empty instances.</summary>
    public static class Serialization
    {
        public static bool IsSerializableClass(Type t) =>
            t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !t.IsGenericType;

        public static object FillNulls(object obj, int depth)
        {
            if (obj == null || depth > 7) return obj;
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized) continue;
                object v = f.GetValue(obj);
                Type t = f.FieldType;
                if (v == null && IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(obj, v = Activator.CreateInstance(t));
                else if (v == null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, v = Activator.CreateInstance(t));
                if (v != null && IsSerializableClass(t)) FillNulls(v, depth + 1);
                if (v is IList list && !(v is Array))
                    foreach (object item in list) if (item != null && IsSerializableClass(item.GetType())) FillNulls(item, depth + 1);
            }
            return obj;
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Texture2D : Object
    {
        public int width, height;
        internal byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        /// <summary>
        /// Any type but Sprite gives null. A Sprite is made for any path, so this stub never fails.
        /// Unity loads real assets from a Resources folder and gives null when the asset is
        /// missing.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite)) return null;
            if (!sprites.TryGetValue(path, out Sprite s)) sprites[path] = s = new Sprite { name = path };
            return s as T;
        }
    }

    public class AudioSource : Behaviour
    {
        internal static readonly List<string> played = new List<string>();
        public float volume = 1f;
        public bool loop;
        public AudioClip clip;
        /// <summary>
        /// Play and PlayOneShot set this, and only Stop clears it, so it stays true for good. In
        /// Unity it turns false once the clip finishes.
        /// </summary>
        public bool isPlaying { get; private set; }
        void Record(AudioClip c) { played.Add(name + ": " + (c == null ? "null" : c.name)); Debug.Log("Sound " + name + ": " + (c == null ? "null" : c.name)); }
        public void Play() { isPlaying = true; Record(clip); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { isPlaying = true; Record(c); }
    }

    public class Animation : Behaviour
    {
        public string lastPlayed;
        /// <summary>
        /// Any name is accepted and true is returned. Unity returns false when the component has no
        /// clip by that name.
        /// </summary>
        public bool Play(string animation) { lastPlayed = animation; return true; }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Any name is stored. Unity only sets parameters the controller defines and warns about
        /// others.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    [AttributeUsage(AttributeTargets.All)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.All)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
