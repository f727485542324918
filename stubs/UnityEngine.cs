// Stand-in for the Unity engine (UnityEngine): only the members the game's code calls, each doing
// its plain work. Player is the host's side of it: frames, pause and the scene list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Unity's Instantiate accepts any Object and copies the original's component field
            // values. This stub only takes a GameObject prefab from Resources.Load and adds fresh
            // instances of its listed component types, with default field values.
            GameObject prefab = (GameObject)original;
            GameObject go = new GameObject(prefab.name);
            go.active = false;
            go.transform.position = position;
            foreach (Type t in prefab.prefabTypes) go.AddComponent(t);
            go.SetActiveRecursively(true);
            return go;
        }

        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            // Only a GameObject is destroyed here, at once and without its children. Unity also
            // destroys a Component passed alone, defers destruction to the end of the frame and
            // destroys child objects along with their parent.
            if (go == null) return;
            foreach (Component c in go.components)
            {
                Player.Send(c, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            Player.objects.Remove(go);
        }
    }

    public class GameObject : Object
    {
        public bool active = true;
        internal List<Component> components = new List<Component>();
        internal List<Type> prefabTypes;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Player.objects.Add(this);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (active) Player.Awake(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public Component GetComponentInChildren(Type type)
        {
            // Unlike Unity, whose default search skips inactive objects, this search also returns
            // components on inactive children.
            Component found = GetComponent(type);
            foreach (Transform child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren(type);
            return found;
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            if (state) foreach (Component c in components.ToArray()) Player.Awake(c);
            foreach (Transform child in transform.children) child.gameObject.SetActiveRecursively(state);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;
        public Transform transform { get { return gameObject.transform; } }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        Transform _parent;
        public Transform parent
        {
            get { return _parent; }
            // Unlike in Unity, the old parent keeps this transform in its children list, and a
            // null parent throws instead of detaching.
            set { _parent = value; value.children.Add(this); }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class Material
    {
        public Texture mainTexture;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public void Play()
        {
            Debug.Log("music " + (clip ? clip.name : "none") + " vol " + volume.ToString("0.00") + (loop ? " loop" : ""));
        }

        public void PlayOneShot(AudioClip sound, float vol)
        {
            Debug.Log("sound " + (sound ? sound.name : "none") + " vol " + vol.ToString("0.00"));
        }

        public void Stop()
        {
            Debug.Log("music stop");
        }
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Time
    {
        // The fixed length of one frame, in seconds.
        public const float step = 0.02f;
        /// <summary>
        /// Both clocks advance by Time.step on each Player.Frame call here; in Unity they follow
        /// real elapsed time.
        /// </summary>
        public static float time, realtimeSinceStartup;
        public static float timeScale = 1;
    }

    public static class Random
    {
        /// <summary>
        /// Storing the seed has no other effect here, while Unity reseeds its random generator with
        /// it.
        /// </summary>
        public static int seed { get; set; }
    }

    public static class Screen
    {
        public static int width = 960, height = 640;

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            Debug.Log("resolution " + w + "x" + h);
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        internal static string level_load;

        public static void LoadLevel(string name)
        {
            level_load = name;
            Debug.Log("load level " + name);
        }

        public static void OpenURL(string url) { Debug.Log("open url " + url); }

        public static void Quit()
        {
            Player.quit = true;
            Debug.Log("quit");
        }
    }

    public static class RenderSettings
    {
        // The light each scene starts with.
        internal static readonly Color scene_ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
        public static Color ambientLight = scene_ambientLight;
    }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Reads the file under Resources/ whatever its ending: .txt as text, .png as a texture of
        /// its size, .wav as a clip, .prefab as a list of component class names, one a line.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            // The type argument is ignored here: the first file whose name matches is returned,
            // whatever its ending, whereas Unity returns only an asset of the requested type.
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(root, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".png":
                    byte[] b = File.ReadAllBytes(file);
                    return new Texture2D { name = name, width = b[18] << 8 | b[19], height = b[22] << 8 | b[23] };
                case ".wav":
                    return new AudioClip { name = name };
                case ".prefab":
                    GameObject prefab = new GameObject(name);
                    Player.objects.Remove(prefab);
                    prefab.prefabTypes = File.ReadAllLines(file).Where(l => l.Trim() != "")
                        .Select(l => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(l.Trim())).First(t => t != null)).ToList();
                    return prefab;
                default:
                    return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
        }

        /// <summary>
        /// Empty here; Unity frees assets that nothing refers to.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        // Set by the host for one frame. Positions are Unity's: origin at the bottom left.
        public static Touch[] touches = new Touch[0];
        public static bool escape;

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escape; }
    }

    public static class PlayerPrefs
    {
        // The file the prefs are kept in; GAME_SAVE names it.
        public static string path = Environment.GetEnvironmentVariable("GAME_SAVE") ?? "game.save";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs()
        {
            if (prefs == null)
            {
                prefs = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                        if (line.Contains("=")) prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
            return prefs;
        }

        public static void Reload() { prefs = null; }

        public static string GetString(string key, string def) { string v; return Prefs().TryGetValue(key, out v) ? v : def; }
        public static int GetInt(string key, int def) { return int.Parse(GetString(key, def.ToString())); }
        public static float GetFloat(string key, float def) { return float.Parse(GetString(key, def.ToString(System.Globalization.CultureInfo.InvariantCulture)), System.Globalization.CultureInfo.InvariantCulture); }
        public static bool HasKey(string key) { return Prefs().ContainsKey(key); }

        static void Write() { File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value)); }

        public static void SetString(string key, string value)
        {
            Prefs()[key] = value;
            // Every set or delete rewrites the whole file at once, whereas Unity writes its prefs
            // on PlayerPrefs.Save or on quitting.
            Write();
        }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void DeleteKey(string key)
        {
            Prefs().Remove(key);
            Write();
        }
    }

    public enum TextAnchor { UpperLeft, LowerRight }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp(t, 0, 1); return a + (b - a) * t; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Clamp(float v, float min, float max) { return Math.Max(min, Math.Min(max, v)); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Exp(float f) { return (float)Math.Exp(f); }
    }

    /// <summary>
    /// The host's side of the engine: it runs frames, pauses and resumes, and builds the scene that
    /// Application.LoadLevel names through build_scene at the end of a frame.
    /// </summary>
    public static class Player
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Action<string> build_scene;
        public static string scene;
        public static bool quit;

        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, args.Select(a => a.GetType()).ToArray(), null);
            if (m != null) m.Invoke(c, args);
        }

        internal static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Send(c, "Awake");
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            return objects.ToArray().SelectMany(o => o.components.ToArray()).OfType<Behaviour>();
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray()) Object.Destroy(go);
            scene = name;
            RenderSettings.ambientLight = RenderSettings.scene_ambientLight;
            build_scene(name);
        }

        public static void Frame()
        {
            Time.time += Time.step * Time.timeScale;
            Time.realtimeSinceStartup += Time.step;
            foreach (Behaviour b in Behaviours())
            {
                if (b.destroyed || !b.enabled || !b.gameObject.active) continue;
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
                Send(b, "Update");
            }
            if (Application.level_load != null)
            {
                string name = Application.level_load;
                Application.level_load = null;
                LoadScene(name);
            }
        }

        public static void Pause(bool pause)
        {
            foreach (Behaviour b in Behaviours()) Send(b, "OnApplicationPause", pause);
        }
    }
}
