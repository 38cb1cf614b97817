// Stand-in for the UnityEngine module, not Unity itself: the objects, components, maths, time and
// input that the game's scripts call, plus the few members that the scenes of example/ set. Nothing
// is drawn; sounds, logs and the quit are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal readonly int id = ++count;
        internal bool destroyed;
        public string name;

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object target, float seconds = 0) => Engine.Destroy(target, seconds);
        /// <summary>
        /// Unity also accepts a component and keeps its object; here anything but a GameObject
        /// throws InvalidCastException.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => Engine.kept.Add((GameObject)target);

        /// <summary>
        /// The rotation is ignored, since transforms here have none.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Instantiate(original);
            copy.transform.localPosition = position;
            Engine.roots.Add(copy);
            Engine.Wake(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = Engine.Instantiate(original);
            copy.transform.Attach(parent);
            Engine.Wake(copy);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        // A prefab: held outside the scene, never updated nor found, only copied by Instantiate.
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            Engine.roots.Remove(prefab);
            return prefab;
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unlike Unity, deactivating sends no OnDisable and activating sends no OnEnable; this
        /// only wakes scripts that have not yet been awoken.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            foreach (var f in Engine.Serialized(type))
                if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(component) == null)
                    f.SetValue(component, Activator.CreateInstance(f.FieldType));
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<T> InChildren<T>() => !activeInHierarchy ? Enumerable.Empty<T>()
            : components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.InChildren<T>()));

        public T GetComponentInChildren<T>() => InChildren<T>().FirstOrDefault();
        public bool CompareTag(string tag) => this.tag == tag;
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined just matches nothing here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.All().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.InChildren<T>().ToArray();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;

        /// <summary>
        /// Positions only add parent offsets, with no rotation or scale, unlike Unity.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform parent
        {
            get => parentTransform;
            // Attach needs a parent, so unlike Unity, setting null cannot move an object back to
            // the root; it throws NullReferenceException.
            set
            {
                var world = position;
                Attach(value);
                position = world;
            }
        }

        internal void Attach(Transform parent)
        {
            parentTransform = parent;
            parent.children.Add(this);
            Engine.roots.Remove(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            // Disabling sends OnDisable, but enabling sends no OnEnable, unlike Unity.
            set
            {
                if (isEnabled && !value && this is MonoBehaviour m && m.awoken && gameObject.activeInHierarchy)
                    Engine.Send(m, "OnDisable");
                isEnabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
        public void Invoke(string method, float seconds) => StartCoroutine(Later(method, seconds));

        IEnumerator Later(string method, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Engine.Send(this, method);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// No state machine here: SetTrigger on a name listed in clips plays that clip for length /
    /// speed seconds of scaled time, then resets the trigger to false and sends the end event.
    /// Other parameters are only stored.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        [NonSerialized]
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        // The clips that a trigger of the same name plays: their length, and the animation event
        // called on this object when they end.
        public Dictionary<string, (float length, string end)> clips = new Dictionary<string, (float, string)>();
        readonly Dictionary<string, float> playing = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            if (clips.TryGetValue(name, out var clip))
                playing[name] = clip.length;
        }

        internal void Advance(float seconds)
        {
            foreach (var name in playing.Keys.ToList())
                if ((playing[name] -= seconds * speed) <= 0)
                {
                    playing.Remove(name);
                    parameters[name] = false;
                    if (clips[name].end != null)
                        Engine.Send(gameObject, clips[name].end);
                }
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public int sortingOrder;
    }

    public class SpriteMask : Behaviour
    {
        public float alphaCutoff;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = .5f;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    /// <summary>
    /// Unity's dynamic bodies also fall under gravity; this one has no gravity, mass or drag.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public void PlayOneShot(AudioClip clip)
        {
            if (this)
                Console.WriteLine("sound: " + clip.name);
        }
        public void Play() => Console.WriteLine("play: " + clip.name);
        public void Pause() => Console.WriteLine("pause: " + clip.name);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => default;
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Exact comparison, unlike Unity, which counts vectors closer than about 1e-5 as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => default;
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 up => new Vector2(0, 1);
        public Vector2 normalized => ((Vector3)this).normalized;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Abs(float f) => Math.Abs(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed makes each run draw the same sequence, whereas Unity seeds its generator
        /// differently at each start.
        /// </summary>
        static readonly System.Random random = new System.Random(0);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = .02f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)Engine.now;
    }

    public enum KeyCode
    {
        None,
        Space,
        Return,
        Escape,
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();

        // What the host's devices do: an axis holds its value; a key is down for the next frame.
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void Press(string key) => pressed.Add(key);

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<string>();
        }

        /// <summary>
        /// An axis that was never set reads 0 here, where Unity throws for an axis missing from its
        /// input settings.
        /// </summary>
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out var value) ? value : 0;
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLower());
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("quit");
            // Ends the process at once, while Unity's Quit is ignored in the editor.
            Environment.Exit(0);
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
