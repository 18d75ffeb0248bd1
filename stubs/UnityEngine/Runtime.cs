// Stand-in for Unity's runtime services (UnityEngine): time, input, screen, rendering placeholders,
// audio, PlayerPrefs in a file, Resources, the immediate-mode GUI and the device queries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only mouse button 0 is tracked in this stub, so any other button number reads as not
    /// pressed, unlike Unity, which reports buttons 0 to 2.
    /// </summary>
    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime, realtimeSinceStartup;
        public static float timeScale = 1, fixedDeltaTime = 0.02f;
    }

    /// <summary>Mouse button 0 and its position, set by the host; a press counts as down for the next frame only.</summary>
    public static class Input
    {
        internal static bool held, down;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;

        public static void Press(float x, float y)
        {
            held = down = true;
            mousePosition = new Vector3(x, y);
        }

        public static void Move(float x, float y) => mousePosition = new Vector3(x, y);
        public static void Release() => held = down = false;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values in this stub, whereas Unity reports the real screen size in
        /// pixels.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum SystemLanguage { English }

    public static class Application
    {
        public static int targetFrameRate;
        public static string identifier = "com.example.game", version = "1.0";
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// Unlike Unity, this stub opens nothing and only prints the address.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
    }

    public static class SystemInfo
    {
        public static string deviceModel = "Console", operatingSystem = Environment.OSVersion.VersionString;
    }

    public static class QualitySettings
    {
        private static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class WWW
    {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }

    /// <summary>Answers Android's SDK_INT from the setting ANDROID_SDK_INT, by default a current level.</summary>
    public sealed class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className) { }
        /// <summary>
        /// The class name and field name are ignored in this stub, so every GetStatic call returns
        /// the same integer; Unity's version reads the named static field through Java.
        /// </summary>
        public T GetStatic<T>(string field) => (T)(object)int.Parse(Environment.GetEnvironmentVariable("ANDROID_SDK_INT") ?? "34");
        public void Dispose() { }
    }

    /// <summary>Kept in PlayerPrefs.txt in the working folder, so progress stays between runs.</summary>
    public static class PlayerPrefs
    {
        private const string file = "PlayerPrefs.txt";
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int fallback = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v) : fallback;
        public static string GetString(string key, string fallback = "") => Values.TryGetValue(key, out string v) ? v : fallback;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            File.Delete(file);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>Reads Resources/PATH.csv (or .txt) beside the program; null when there is none.</summary>
        public static Object Load(string path, Type type)
        {
            // The type argument is ignored, and only .csv and .txt files are found, whereas Unity
            // loads any asset under Resources and returns it only if it matches the type.
            string file = new[] { ".csv", ".txt" }.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
            return file == null ? null : new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Color color = Color.white;

        public void SetColor(string property, Color value)
        {
            if (property == "_Color") color = value;
            else properties[property] = value;
        }

        public void SetInt(string property, int value) => properties[property] = value;
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = Screen.width / (float)Screen.height;
        public Color backgroundColor;
        /// <summary>
        /// This returns the first active object's Camera whatever its tag, while Unity's
        /// Camera.main looks for an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Renderer : Component
    {
        private bool visible;
        public bool enabled = true;
        public Material material;
        public Bounds bounds => new Bounds(transform.position, Collider.Abs(transform.lossyScale));

        /// <summary>Sends OnBecameInvisible once a renderer leaves the main camera's orthographic view.</summary>
        internal static void CheckVisibility()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Vector3 c = cam.transform.position;
            foreach (Renderer r in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Renderer>()).ToList())
            {
                Bounds b = r.bounds;
                bool now = r.enabled && Math.Abs(b.center.x - c.x) < cam.orthographicSize * cam.aspect + b.size.x / 2
                    && Math.Abs(b.center.y - c.y) < cam.orthographicSize + b.size.y / 2;
                if (r.visible && !now) Engine.SendToObject(r.gameObject, "OnBecameInvisible", null);
                r.visible = now;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// These three methods do nothing in this stub, unlike Unity, where they start, stop and
        /// clear the particles.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute;

        public void Play()
        {
            if (!mute && clip != null) Console.WriteLine("sound: " + clip.name);
        }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Labels drawn this frame, by the name of the object that drew them, for the host's screen.</summary>
    public static class GUI
    {
        internal static string owner;
        internal static readonly List<KeyValuePair<string, string>> labels = new List<KeyValuePair<string, string>>();
        public static IEnumerable<KeyValuePair<string, string>> Labels => labels;
        /// <summary>
        /// The position and style are ignored here, so nothing is drawn; unlike Unity, only the
        /// text and its owner are kept.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(new KeyValuePair<string, string>(owner, text));
    }
}
