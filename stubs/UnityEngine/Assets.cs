// Stand-in for Unity's assets and rendering-side components (Resources, TextAsset, art placeholders,
// Animator with its clips, renderers, cameras, colliders, GUI, audio). Nothing is drawn: the components
// keep their state, and the screen print reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> art = new Dictionary<string, Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                return file == null ? null : (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            if (typeof(T) == typeof(GameObject)) return prefabs.TryGetValue(path, out var p) ? (T)(Object)p : null;
            // Any Sprite, Texture2D, Material or AudioClip path yields a cached placeholder made
            // on first request, even where no such asset exists, whereas Unity returns null for a
            // missing asset; other types give null.
            if (!art.TryGetValue(typeof(T).Name + ":" + path, out var a))
            {
                a = typeof(T) == typeof(Sprite) ? new Sprite() : typeof(T) == typeof(Texture2D) ? new Texture2D(64, 64, TextureFormat.RGB24, false)
                    : typeof(T) == typeof(Material) ? new Material((Shader)null) : typeof(T) == typeof(AudioClip) ? new AudioClip() : null;
                if (a == null) return null;
                a.name = path;
                art[typeof(T).Name + ":" + path] = a;
            }
            return (T)a;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public enum TextureFormat { RGB24 = 3 }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public void Compress(bool highQuality) { }
    }
    public static class ImageConversion
    {
        // a blank PNG header: the screen is not drawn
        public static byte[] EncodeToPNG(this Texture2D tex) => new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
    }
    public class RenderTexture : Texture { }
    public class Sprite : Object
    {
        public Rect rect { get; private set; } = new Rect(0, 0, 64, 64);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect, name = texture?.name ?? "" };
    }
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        public Material(Shader shader) { name = shader?.name ?? ""; }
        public void SetFloat(string name, float value) { }
        public void SetVector(string name, Vector4 value) { }
    }
    public class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
    public class SystemInfo
    {
        public static bool supportsImageEffects => true;
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }
    public class AnimationClip : Object
    {
        public float length { get; set; }
        // stand-in: the Animator trigger that starts this clip, and whether it plays when the Animator is enabled
        public string trigger;
        public bool entry;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        // stand-in for the clip's m_IsActive curves: children (by path) turned on or off as it starts
        public List<(string path, bool active)> activates = new List<(string, bool)>();
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;
        [NonSerialized] internal AnimationClip playing;
        [NonSerialized] float elapsed;
        [NonSerialized] int nextEvent;

        public void SetTrigger(string name)
        {
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.trigger == name);
            if (clip != null) Play(clip);
        }
        public void StopPlayback() { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { normalizedTime = playing == null ? 1 : playing.length <= 0 ? 1 : elapsed / playing.length };

        void Play(AnimationClip clip)
        {
            playing = clip; elapsed = 0; nextEvent = 0;
            foreach (var (path, active) in clip.activates) transform.Find(path)?.gameObject.SetActive(active);
        }
        internal override void OnEnabled()
        {
            var entry = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.entry);
            if (entry != null) Play(entry); else playing = null;
        }
        internal void Tick()
        {
            if (playing == null || !enabledNow) return;
            var clip = playing;
            elapsed += Time.deltaTime * speed;
            var due = clip.events.OrderBy(e => e.time).Skip(nextEvent).TakeWhile(e => e.time <= elapsed + 1e-5f).ToList();
            nextEvent += due.Count;
            if (elapsed >= clip.length - 1e-5f && playing == clip) playing = null;
            foreach (var e in due) if (!destroyed && gameObject) gameObject.SendMessage(e.functionName);
        }
    }

    public class Renderer : Behaviour
    {
        public Material material { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
        float HalfWidth => orthographicSize * Screen.width / Screen.height;
        /// <summary>
        /// Projection assumes an orthographic camera with no rotation and uses only its position,
        /// orthographicSize and the screen aspect, where Unity applies the camera's rotation and,
        /// for perspective cameras, its field of view.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(Screen.width / 2f + d.x / HalfWidth * Screen.width / 2f, Screen.height / 2f + d.y / orthographicSize * Screen.height / 2f, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + new Vector3((position.x - Screen.width / 2f) / (Screen.width / 2f) * HalfWidth,
                (position.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize, position.z);
    }

    public class Collider : Component { }
    // stand-in: an axis-aligned box in world units around the object's position, for OnMouseDown
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal bool Contains(Vector3 p)
        {
            Vector3 c = transform.position, s = transform.lossyScale;
            // Only x and y are tested, and the box has no center offset or rotation, unlike
            // Unity's 3D BoxCollider.
            return Math.Abs(p.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }
    public class Collider2D : Component { }

    public class AudioClip : Object { }
    // the device: it records what it plays, and the screen print shows it
    public class AudioSource : Behaviour
    {
        internal static List<string> played = new List<string>();
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) played.Add(clip.name); }
    }

    public enum FontStyle { Normal = 0, Bold = 1 }
    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }
    public class GUIStyle
    {
        public FontStyle fontStyle { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
    }
    public sealed class GUILayoutOption { }
    public class GUILayout
    {
        internal static List<string> labels = new List<string>();
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => labels.Add(text);
    }
}

namespace UnityEngine
{
    // keys joined by straight lines (Unity's default tangents are smooth)
    public class AnimationCurve
    {
        readonly System.Collections.Generic.SortedList<float, float> keys = new System.Collections.Generic.SortedList<float, float>();
        /// <summary>
        /// A key at a time already present is overwritten and its index returned, whereas Unity's
        /// AddKey leaves the curve unchanged and returns -1.
        /// </summary>
        public int AddKey(float time, float value) { keys[time] = value; return keys.IndexOfKey(time); }
        public float Evaluate(float time)
        {
            if (keys.Count == 0) return 0;
            if (time <= keys.Keys[0]) return keys.Values[0];
            for (int i = 1; i < keys.Count; i++)
                if (time <= keys.Keys[i])
                    return keys.Values[i - 1] + (keys.Values[i] - keys.Values[i - 1]) * (time - keys.Keys[i - 1]) / (keys.Keys[i] - keys.Keys[i - 1]);
            return keys.Values[keys.Count - 1];
        }
    }
}
