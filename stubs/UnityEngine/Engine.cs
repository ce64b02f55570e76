// Stand-in for the rest of the Unity engine that the scripts touch (time, scenes, prefs, input, camera, physics, audio, rendering, attributes, WWW); the renderer and the physics engine are not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real;
        public static float time => (float)now;
        public static float realtimeSinceStartup => (float)real;
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Application
    {
        internal static string pending;
        internal static readonly List<string> levels = new List<string>();
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel => Math.Max(0, levels.IndexOf(loadedLevelName));

        // Takes effect at the end of the frame.
        public static void LoadLevel(string name) => pending = name;
        public static void LoadLevel(int index) => pending = levels[index];
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit() => Console.WriteLine("Application.Quit");
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so the values vanish when the process ends, whereas Unity writes
        /// them to disk.
        /// </summary>
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key) => prefs.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        internal static HashSet<string> down = new HashSet<string>();
        /// <summary>
        /// A name never pressed simply reads false here; Unity throws an ArgumentException for a
        /// button not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
    }

    public static class Profiler
    {
        public static int maxNumberOfSamplesPerFrame;
    }

    public static class Resources
    {
        // The assets are missing: a blank clip named by its path.
        public static Object Load(string path) => new AudioClip { name = path };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only a flag: no sound plays and isPlaying stays true until Stop, whereas Unity clears it
        /// when a clip that does not loop finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, aspect = 16 / 9f, nearClipPlane = 0.3f, farClipPlane = 1000;

        public static Camera main => StandIn.objects.Where(g => g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.on);

        // Draws a frame to the screen through the image effects on its object.
        public void Render()
        {
            var frame = new RenderTexture();
            // Each enabled behaviour gets the same fresh source and a null destination, rather
            // than Unity's chain in which one effect's output becomes the next one's source.
            foreach (var b in gameObject.components.OfType<Behaviour>().Where(b => b.on).ToList())
                b.Send("OnRenderImage", frame, null);
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class RenderTexture : Object
    {
        // What was last drawn into it.
        public Material material;
        public int pass;
    }

    public static class Graphics
    {
        // The screen, for draws with no destination.
        public static RenderTexture screen = new RenderTexture();

        public static void Blit(RenderTexture source, RenderTexture dest, Material mat, int pass)
        {
            var target = dest ?? screen;
            target.material = mat;
            target.pass = pass;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Always a one-unit box at the object's position, whatever its mesh, whereas Unity's
        /// bounds enclose the mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.one);
    }

    public class Collider : Component
    {
        public Bounds bounds => new Bounds(transform.position, Vector3.one);
    }

    public enum ForceMode { Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.Impulse ? force / mass : force;
        public void AddTorque(Vector3 torque) => angularVelocity += torque / mass;

        internal void Move(float dt)
        {
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            transform.position += velocity * dt;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public class Canvas : Behaviour { }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public abstract class PropertyAttribute : Attribute { }

    public class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public class WWW
    {
        public string text, error;
        // Form encoding: a space becomes '+'.
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
