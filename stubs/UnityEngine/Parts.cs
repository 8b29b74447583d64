// Stand-in for the Unity engine (not Unity): renderers, colliders, sound, animation, input, time,
// resources, saved preferences and logging. They hold what they show; nothing is rendered or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public class Sprite : Object {
    }

    public class Material : Object {
    }

    public class AudioClip : Object {
    }

    public class TextAsset : Object {
        public string text;
    }

    public class Renderer : Behaviour {
        public Material material;
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;

        public override string Describe() => "sprite " + (sprite ? sprite.name : "none") + " " + color;
    }

    public struct GradientColorKey {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time) {
            this.color = color;
            this.time = time;
        }
    }

    public struct GradientAlphaKey {
        public float alpha, time;

        public GradientAlphaKey(float alpha, float time) {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public class LineRenderer : Renderer {
        public Vector3[] positions = new Vector3[2];
        public float widthMultiplier = 1;
        public bool useWorldSpace = true;
        public Gradient colorGradient = new Gradient();

        public int positionCount {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPositions(Vector3[] points) => positions = (Vector3[])points.Clone();
        public void SetPosition(int index, Vector3 point) => positions[index] = point;
        public Vector3 GetPosition(int index) => positions[index];

        public override string Describe() => "line " + string.Join("-", positions) + " width " + Mathf.Format(widthMultiplier)
            + " " + string.Join(" ", colorGradient.colorKeys.Select(k => k.color));
    }

    public class ParticleSystem : Component {
        public MainModule main = new MainModule();

        public class MainModule {
            public float duration = 1;
            public MinMaxCurve startLifetime = new MinMaxCurve { constant = 1 };
        }

        public struct MinMaxCurve {
            public float constant;
        }
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal virtual bool Overlaps(Collider2D other) => bounds.Intersects(other.bounds);
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;

        float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));

        public override Bounds bounds => new Bounds(transform.position, new Vector3(2 * WorldRadius, 2 * WorldRadius, 0));

        internal override bool Overlaps(Collider2D other) => other is CircleCollider2D circle
            ? Vector3.Distance((Vector2)transform.position, (Vector2)other.transform.position) < WorldRadius + circle.WorldRadius
            : base.Overlaps(other);
    }

    public class AudioSource : Behaviour {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound " + (clip ? clip.name : "none"));
    }

    public struct AnimatorStateInfo {
        public int shortNameHash;
    }

    /// <summary>A played state runs for length seconds, divided by the "Speed" parameter, then goes back to "Idle".</summary>
    public class Animator : Behaviour {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public float length = 1;
        int state = StringToHash("Idle");
        float endsAt;

        public static int StringToHash(string name) {
            int hash = name.Aggregate(17, (h, c) => h * 31 + c);
            names[hash] = name;
            return hash;
        }

        public void SetFloat(int id, float value) => floats[id] = value;

        public void Play(int stateHash) {
            state = stateHash;
            endsAt = Time.time + length / (floats.TryGetValue(StringToHash("Speed"), out var speed) ? speed : 1);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
            if (Time.time >= endsAt) state = StringToHash("Idle");
            return new AnimatorStateInfo { shortNameHash = state };
        }

        public override string Describe() => "animation " + names[GetCurrentAnimatorStateInfo(0).shortNameHash];
    }

    /// <summary>Maps world to screen one to one.</summary>
    public class Camera : Behaviour {
        /// <summary>
        /// One fixed camera that is always there and belongs to no scene object, unlike Unity,
        /// where this finds the enabled camera tagged MainCamera and gives null when there is none.
        /// </summary>
        public static Camera main { get; } = new Camera();

        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class Input {
        /// <summary>Set by the host.</summary>
        public static Vector3 mousePosition;
    }

    public static class Time {
        /// <summary>
        /// A fixed step that only changes when something assigns it, and time is a writable field
        /// here, unlike Unity, where both are read-only and the engine advances them each frame.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public static class Gizmos {
        public static Color color { get; set; }

        /// <summary>
        /// The body is empty, so nothing is drawn, unlike Unity, which draws the line in the scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) {
        }
    }

    /// <summary>Loads from the Resources folder that ships beside the game; null where there is no such file.</summary>
    public static class Resources {
        public static T Load<T>(string path) where T : Object {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            // Any type except TextAsset comes back as a new empty instance with only its name set,
            // so a Sprite or AudioClip holds no content, unlike Unity, which loads the asset's
            // data.
            Object asset = typeof(T) == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) } : (Object)Activator.CreateInstance<T>();
            asset.name = Path.GetFileName(path);
            return (T)asset;
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine("Log " + message);
        public static void LogError(object message) => Console.WriteLine("Error " + message);
        public static void LogException(Exception e) => LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
    }
}
