// Stand-in for the Unity engine, so that the game's scripts build and run without Unity. It holds
// only the members that src/ and its host (the example, the tests) call, and keeps them plain: one
// scene of objects in memory, no rendering and no physics simulation (the host sends the physics
// messages). Player is the stand-in's own host loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        /// <summary>
        /// Here only null converts to false, whereas Unity's conversion is also false for a
        /// destroyed object.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Player.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Camera camera => GetComponent<Camera>();
        public Animation animation => GetComponent<Animation>();
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        string path => transform.parent == null ? name : transform.parent.gameObject.path + "/" + name;

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public static GameObject FindWithTag(string tag) => Player.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        public static GameObject Find(string path) => Player.objects.FirstOrDefault(o => o.activeInHierarchy && ("/" + o.path).EndsWith("/" + path));

        // Every MonoBehaviour of the object receives the message, disabled ones too.
        bool Receive(string message, object arg) => components.OfType<MonoBehaviour>().Count(b => b.Call(message, arg)) > 0;

        public void SendMessage(string message, object arg = null)
        {
            if (!Receive(message, arg)) NoReceiver(message);
        }

        public void SendMessageUpwards(string message)
        {
            bool received = false;
            for (var t = transform; t != null; t = t.parent) received |= t.gameObject.Receive(message, null);
            if (!received) NoReceiver(message);
        }

        static void NoReceiver(string message) => Console.WriteLine("SendMessage " + message + " has no receiver!");
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public new string name => gameObject.name;
        public string tag => gameObject.tag;
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Collider collider => GetComponent<Collider>();
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class Collider : Component { public bool enabled = true; }

    /// <summary>An axis-aligned box of the given size about its object's position.</summary>
    public class BoxCollider : Collider { public Vector3 size = new Vector3(1, 1, 1); }

    public class Rigidbody : Component { public bool isKinematic; }

    public class TextMesh : Component { public string text; }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// This prints the clip's name instead of playing it, as Unity would; the tests read these
        /// lines.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound: " + clip?.name);
    }

    public class Animation : Behaviour
    {
        string playing;
        public void Play(string animation) => playing = animation;
        public bool IsPlaying(string animation) => playing == animation;
    }

    /// <summary>Looks along +z; a screen point maps one to one onto the plane before it.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The camera's rotation and projection are ignored here: the screen point only shifts the
        /// camera position, and the ray always runs along +z. In Unity, the ray depends on the
        /// camera's projection and rotation.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 point) =>
            new Ray(new Vector3(transform.position.x + point.x, transform.position.y + point.y, transform.position.z), new Vector3(0, 0, 1));
    }

    public class Transform : Component
    {
        /// <summary>
        /// These are plain fields that don't follow the parent, whereas in Unity position and
        /// rotation are world values composed through the parent chain.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        MethodInfo Method(string name) => GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        internal bool Call(string name, object arg = null)
        {
            var method = Method(name);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { arg });
            return method != null;
        }

        public void StartCoroutine(string methodName) =>
            Player.Step(new Player.Routine { owner = this, body = (IEnumerator)Method(methodName).Invoke(this, null) });
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static Vector3 operator -(Vector3 v) => new Vector3(-v.x, -v.y, -v.z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
            return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit { public Collider collider; }

    public class Collision { public Collider collider; }

    public class ControllerColliderHit { public Collider collider; }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity);

        /// <summary>The nearest enabled BoxCollider of an active object along the ray.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            // Only BoxColliders are tested, as axis-aligned boxes that ignore rotation, whereas
            // Unity's Raycast hits every collider type in its oriented shape.
            foreach (var box in Player.Live.OfType<BoxCollider>().Where(b => b.enabled))
            {
                float near = 0, far = maxDistance;
                var at = box.transform.position;
                for (int i = 0; i < 3; i++)
                {
                    float a = (at[i] - box.size[i] / 2 - origin[i]) / direction[i], b = (at[i] + box.size[i] / 2 - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (near <= far) { maxDistance = near; hit.collider = box; }
            }
            return hit.collider != null;
        }
    }

    public static class Time { public static float timeScale = 1; }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    /// <summary>Saved in memory for the run; an unset key reads 0.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        /// <summary>Takes effect at the start of the next frame, which drops the old scene's objects.</summary>
        public static void LoadLevel(int index) => Player.pending = index;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        internal static bool pressed;
        /// <summary>
        /// Only button 0 can ever be down here, whereas Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
    }

    /// <summary>
    /// The stand-in's host loop, in the Unity player's place: the host opens a scene, builds its
    /// objects, clicks and runs frames. Coroutines wait in scaled time, go on while their behaviour is
    /// disabled and wait while their object is inactive.
    /// </summary>
    public static class Player
    {
        public const float frame = 1f / 32;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static int pending = -1;
        static List<Routine> routines = new List<Routine>();
        static float time;

        internal class Routine { internal MonoBehaviour owner; internal IEnumerator body; internal float due; }

        internal static IEnumerable<Component> Live => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components);

        /// <summary>Starts the player afresh on a scene: no objects, no saved data, time running.</summary>
        public static void Open(int level)
        {
            PlayerPrefs.values.Clear();
            Time.timeScale = 1;
            Input.pressed = false;
            Load(level);
        }

        static void Load(int level)
        {
            objects.Clear();
            routines.Clear();
            Application.loadedLevel = level;
            pending = -1;
        }

        /// <summary>Presses the mouse at a screen point; the press lasts the next frame.</summary>
        public static void Click(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.pressed = true;
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += frame) Frame();
        }

        public static void Frame()
        {
            if (pending >= 0) Load(pending);
            time += frame * Time.timeScale;
            var behaviours = Live.OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy)) b.Call("Update");
            foreach (var r in routines.ToList().Where(r => r.due <= time && r.owner.gameObject.activeInHierarchy)) Step(r);
            Input.pressed = false;
        }

        internal static void Step(Routine routine)
        {
            routines.Remove(routine);
            if (routine.body.MoveNext())
            {
                routine.due = time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
                routines.Add(routine);
            }
        }
    }
}
