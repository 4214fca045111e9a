// Stand-in for the Unity engine: values, assets, plain components and the static services that the scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using StbImageWriteSharp;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public Vector2 normalized
        {
            get
            {
                float length = MathF.Sqrt(x * x + y * y);
                return length > 1e-5f ? new Vector2(x / length, y / length) : new Vector2();
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3();
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        /// <summary>
        /// Compares components exactly, whereas Unity's Vector3 == also accepts vectors that differ
        /// by a tiny distance.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.Equals(b);
        public static bool operator !=(Vector3 a, Vector3 b) => !a.Equals(b);
    }

    public struct Quaternion { }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>
        /// Near zero this accepts any difference under 1e-6, a far wider margin than Unity's, whose
        /// floor is a few float epsilons.
        /// </summary>
        public static bool Approximately(float a, float b) => Math.Abs(a - b) < 1e-6f * Math.Max(1, Math.Max(Math.Abs(a), Math.Abs(b)));

        public static float PingPong(float t, float length)
        {
            // For negative t the remainder stays negative, so PingPong(-1, 4) gives -1 here where
            // Unity gives 1.
            t %= 2 * length;
            return length - Math.Abs(t - length);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static float value => (float)random.NextDouble();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }

    public enum HideFlags { None, HideInHierarchy }

    public enum KeyCode { Escape }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English }

    public enum RuntimePlatform { Android }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Creates with new only; Unity also sends Awake and OnEnable to a new ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        internal byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlueAlpha, png);
            return png.ToArray();
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.GetValueOrDefault(name);
        internal override Object Copy() => new Material { colors = new Dictionary<string, Color>(colors) };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Material material = new Material();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool loop, isPlaying;
        /// <summary>
        /// Only flags are set: no clip plays or ends, so isPlaying stays true until Stop. In Unity
        /// it returns to false when a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Rigidbody : Component
    {
        public Vector3 position;
        public void MovePosition(Vector3 target) => position = target;
    }

    public class Canvas : Behaviour { }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        /// <summary>
        /// Values live only in this process's memory and Engine.Reset clears them, whereas Unity
        /// stores PlayerPrefs on disk.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
    }

    public static class Application
    {
        public static readonly List<string> openedURLs = new List<string>();
        public static string identifier = "com.example.nightlight", productName = "Night Light", version = "1.0";
        public static string temporaryCachePath = Path.GetTempPath();
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate;

        // No browser here: the URL is printed and recorded.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
            openedURLs.Add(url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        // The host presses a key: it is down for the next frame.
        public static void Press(KeyCode key) => pressed.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }

    // Fills public and [SerializeField] fields by their names.
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { ContractResolver = new FieldResolver() });

        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type) => Engine.SerializedFields(type).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization serialization)
            {
                JsonProperty property = base.CreateProperty(member, serialization);
                property.Writable = true;
                return property;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
