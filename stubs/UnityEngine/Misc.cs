/*
 * Stand-in for Unity's services and built-in components: Time, Debug, PlayerPrefs, Application, Screen,
 * Input, Camera, Sprite, Texture2D, SpriteRenderer, Animator, AudioSource, AudioClip, 2D colliders,
 * JsonUtility and the legacy Network.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Always gives the engine's fixed step, whereas Unity's deltaTime is the length of the
        /// current frame and varies from frame to frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FixedDeltaTime; } }
        public static float time { get { return (float)Engine.time; } }
        public static float unscaledTime { get { return (float)Engine.time; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("[log] " + message); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept only in this in-memory dictionary for the life of the process, while
        /// Unity's PlayerPrefs are saved to disk and survive a restart.
        /// </summary>
        internal static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Application
    {
        public static string version = "1.0.0";
        public static string identifier = "com.example.game";
        /// <summary>
        /// Each run creates a fresh uniquely named folder under the system temp path, unlike Unity,
        /// where this path stays the same for an app across runs.
        /// </summary>
        public static string persistentDataPath { get; } = System.IO.Directory.CreateDirectory(
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"))).FullName;
        public static void OpenURL(string url) { Engine.Print("[url] " + url); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static int upFrame = -1;
        /// <summary>
        /// Only the left button (0) can ever report a release here; Unity reports buttons 1 and 2
        /// as well.
        /// </summary>
        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Engine.frame; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            // When no active camera exists, this creates one and keeps it across loads; Unity
            // returns null instead, and it only counts a camera tagged MainCamera.
            get
            {
                var c = Engine.components.OfType<Camera>().FirstOrDefault(x => x && x.gameObject.activeInHierarchy);
                if (c != null) return c;
                var go = new GameObject("Main Camera");
                DontDestroyOnLoad(go);
                return go.AddComponent<Camera>();
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] bytes;
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Always returns true and reads a size only from a PNG header, keeping the old size for
        /// other data; Unity decodes the image and returns false when it cannot.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            bytes = data;
            // a PNG tells its size in the IHDR chunk
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            return true;
        }
        public byte[] EncodeToPNG() { return bytes ?? new byte[0]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        internal Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        /// <summary>
        /// The pivot and pixelsPerUnit arguments are ignored here, while Unity uses them to place
        /// and size the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }
    }

    public class AudioClip : Object { internal AudioClip() { } }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class Animator : Behaviour
    {
        Dictionary<string, int> ints = new Dictionary<string, int>();
        public float speed = 1f;
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Plays nothing, and isPlaying set by Play stays true until Stop, since no clip ever ends
        /// in this stub.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size { get { return Vector2.one; } }
        internal bool Overlaps(Collider2D o)
        {
            Vector3 s1 = transform.lossyScale, s2 = o.transform.lossyScale;
            Vector2 c1 = (Vector2)transform.position + new Vector2(offset.x * s1.x, offset.y * s1.y);
            Vector2 c2 = (Vector2)o.transform.position + new Vector2(o.offset.x * s2.x, o.offset.y * s2.y);
            float w = (Math.Abs(Size.x * s1.x) + Math.Abs(o.Size.x * s2.x)) / 2, h = (Math.Abs(Size.y * s1.y) + Math.Abs(o.Size.y * s2.y)) / 2;
            return Math.Abs(c1.x - c2.x) < w && Math.Abs(c1.y - c2.y) < h;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size { get { return size; } }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float gravityScale = 1f;
    }

    public static class JsonUtility
    {
        // Unity's rules: public and [SerializeField] fields, [Serializable] nested types, missing keys keep defaults
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            using (var doc = JsonDocument.Parse(json))
                return (T)Read(doc.RootElement, typeof(T), null);
        }

        static object Read(JsonElement e, Type t, object into)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
            {
                long l;
                if (e.ValueKind != JsonValueKind.Number) return Activator.CreateInstance(t);
                return e.TryGetInt64(out l) ? Convert.ChangeType(l, t) : Convert.ChangeType(e.GetDouble(), t);
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (var x in e.EnumerateArray()) list.Add(Read(x, et, null));
                if (!t.IsArray) return list;
                var a = Array.CreateInstance(et, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            object o = into ?? Activator.CreateInstance(t, true);
            if (e.ValueKind != JsonValueKind.Object) return o;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    JsonElement v;
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !e.TryGetProperty(f.Name, out v)) continue;
                    if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && !f.FieldType.IsArray && !f.FieldType.IsGenericType && !f.FieldType.IsDefined(typeof(SerializableAttribute), false)) continue;
                    if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(List<>)) continue;
                    if (v.ValueKind == JsonValueKind.Null && f.FieldType != typeof(string)) continue;
                    f.SetValue(o, Read(v, f.FieldType, null));
                }
            return o;
        }
    }

    public struct NetworkPlayer
    {
        internal string ip;
        public string externalIP { get { return ip ?? "UNASSIGNED_SYSTEM_ADDRESS"; } }
    }

    public static class Network
    {
        public static NetworkPlayer player { get; internal set; }
        public static void Connect(string host)
        {
            if (host != null && Engine.IsGameServerHost(host.Split(':')[0])) player = new NetworkPlayer { ip = "127.0.0.1" };
        }
        public static void Disconnect() { }
    }
}
