// Stand-in for the Unity engine: the members the scripts call, with Unity's lifecycle, run by Loop on
// a simulated clock. There is no renderer, no device and no scene file here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own frame loop (not a Unity API): pending Starts first, then Invokes and the other
    /// stand-ins' callbacks in time order, until nothing is pending.
    /// </summary>
    public static class Loop
    {
        internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        static readonly List<(double at, long order, Action action)> queue = new List<(double, long, Action)>();
        static double now;
        static long count;

        public static void Later(double seconds, Action action)
        {
            queue.Add((now + seconds, count++, action));
        }

        public static void Run()
        {
            while (true)
            {
                MonoBehaviour ready;
                while ((ready = starts.FirstOrDefault(s => s.gameObject.activeInHierarchy && s.enabled)) != null)
                {
                    starts.Remove(ready);
                    Send(ready, "Start");
                }
                if (queue.Count == 0)
                    return;
                var next = queue.OrderBy(q => q.at).ThenBy(q => q.order).First();
                queue.Remove(next);
                now = next.at;
                Guard(next.action);
            }
        }

        /// <summary>A new session: every object destroyed, nothing pending, every stand-in as at launch.</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject.scene.ToList())
                Object.Destroy(g);
            starts.Clear();
            queue.Clear();
            Time.timeScale = 1;
            Facebook.Unity.FB.Reset();
            Prime31.PlayGameServices.Reset();
            Prime31.GoogleIAB.Reset();
        }

        internal static void Send(object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m != null)
                Guard(() => m.Invoke(target, null));
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }
    }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) =>
            GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        /// <summary>No scene is ever loaded here, so there is nothing to keep.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// Destroys at once: OnDisable and OnDestroy run and the object leaves the scene before
        /// Destroy returns, whereas Unity waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (Dead(obj))
                return;
            if (obj is GameObject g)
            {
                foreach (Component c in g.components.ToList())
                    Destroy(c);
                GameObject.scene.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy)
                    Loop.Send(c, "OnDisable");
                Loop.Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Vector3 localPosition { get; set; }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (gameObject.activeInHierarchy)
                    Loop.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            // The delay is in unscaled simulated seconds, since nothing here reads Time.timeScale.
            // Unity's Invoke runs on scaled time, so a delayed call does not fire at a timeScale
            // of 0.
            Loop.Later(time, () =>
            {
                if (this)
                    Loop.Send(this, methodName);
            });
        }

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public bool activeInHierarchy => active && !destroyed;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            // Awake runs here even when the object is inactive, and SetActive(true) never runs it
            // later; Unity calls Awake only once the object is first active.
            Loop.Send(c, "Awake");
            if (c is Behaviour b && active)
                Loop.Send(b, "OnEnable");
            if (c is MonoBehaviour m)
                Loop.starts.Add(m);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            foreach (Behaviour b in components.OfType<Behaviour>().Where(b => b.enabled).ToList())
                Loop.Send(b, value ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// Matches the exact name only: a name containing '/' is not read as a path, as Unity's
        /// Find reads it, because objects have no parents here.
        /// </summary>
        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.active && g.name == name);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static string loadedLevelName { get; set; } = "Menu";
        /// <summary>
        /// Settable here, unlike Unity's read-only property, so a run can point PlayerPrefs at its
        /// own folder.
        /// </summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Assembly-CSharp");

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 whatever the display, where Unity reports the real screen size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
    }

    public enum TextureFormat { RGB24 }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        readonly int width, height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>The screen is blank: there is no renderer, so the pixels stay black.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream png = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, png);
                return png.ToArray();
            }
        }
    }

    public class WWWForm
    {
        /// <summary>
        /// Fields are kept as plain name=value lines for printing, where Unity's WWWForm builds an
        /// encoded request body.
        /// </summary>
        internal readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value) => fields.Add($"{fieldName}={value}");

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) =>
            fields.Add($"{fieldName}={fileName} ({contents.Length} bytes)");
    }

    /// <summary>No device here: a static call prints what it would call.</summary>
    public class AndroidJavaClass : IDisposable
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public void CallStatic(string methodName, params object[] args) =>
            Console.WriteLine($"{className}.{methodName}({string.Join(", ", args)})");
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>Reads the file of that name from the Resources folder beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Loads text only: any T other than TextAsset gives null. A missing Resources folder
            // throws here, where Unity returns null for an asset it cannot find.
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) as T;
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value.ToString());

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}
