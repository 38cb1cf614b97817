// Stand-in for the Unity engine's player loop and scene manager, not Unity itself: it builds the
// scenes that the host (example/) gives, wakes and updates their scripts, runs coroutines, animation
// clips and circle-collider contacts, and prints what leaves the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>(), kept = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double until, bool real)> routines =
            new List<(MonoBehaviour, IEnumerator, double, bool)>();
        static readonly List<(Object target, double at)> doomed = new List<(Object, double)>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double now, realtime;
        static double fixedTime;

        // The host's one call: runs one frame that lasts the given real seconds.
        public static void Frame(float seconds)
        {
            Input.NextFrame();
            realtime += seconds;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            now += Time.deltaTime;
            foreach (var m in Components<MonoBehaviour>())
                if (m && m.enabled && m.awoken && !m.started && m.gameObject.activeInHierarchy)
                {
                    m.started = true;
                    Send(m, "Start");
                }
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Message("FixedUpdate");
                Physics();
            }
            Message("Update");
            foreach (var r in routines.ToList())
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if ((r.real ? realtime : now) >= r.until)
                {
                    routines.Remove(r);
                    Run(r.owner, r.routine);
                }
            foreach (var a in Components<Animator>())
                if (a && a.enabled)
                    a.Advance(Time.deltaTime);
            foreach (var d in doomed.ToList())
                if (d.at <= now)
                {
                    doomed.Remove(d);
                    DestroyNow(d.target);
                }
            if (SceneManager.pending >= 0)
                Load();
        }

        static void Load()
        {
            SceneManager.active = SceneManager.pending;
            SceneManager.pending = -1;
            foreach (var g in roots.Except(kept).ToList())
                DestroyNow(g);
            touching.RemoveWhere(p => !p.Item1 || !p.Item2);
            Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            SceneManager.scenes[SceneManager.active].build();
            foreach (var g in roots.ToList())
                Wake(g);
        }

        internal static void Wake(GameObject g)
        {
            var root = g.transform;
            while (root.parent != null)
                root = root.parent;
            if (!g.activeInHierarchy || !roots.Contains(root.gameObject))
                return;
            foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
                if (!m.awoken)
                {
                    m.awoken = true;
                    // Only Awake is sent here; Unity follows it with OnEnable, which this engine
                    // never sends.
                    Send(m, "Awake");
                }
            foreach (var child in g.transform.children.ToList())
                Wake(child.gameObject);
        }

        internal static List<GameObject> All()
        {
            var list = new List<GameObject>();
            void Collect(GameObject g)
            {
                if (!g.activeSelf)
                    return;
                list.Add(g);
                foreach (var child in g.transform.children)
                    Collect(child.gameObject);
            }
            roots.ToList().ForEach(Collect);
            return list;
        }

        static List<T> Components<T>() => All().SelectMany(g => g.components.OfType<T>()).ToList();

        static void Message(string name)
        {
            foreach (var m in Components<MonoBehaviour>())
                if (m && m.enabled && m.started && m.gameObject.activeInHierarchy)
                    Send(m, name);
        }

        internal static void Send(GameObject g, string name, object argument = null)
        {
            foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
                Send(m, name, argument);
        }

        internal static void Send(MonoBehaviour m, string name, object argument = null)
        {
            var key = (m.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                for (var t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    methods[key] = method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance
                        | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("exception: " + e.InnerException.Message + e.InnerException.StackTrace.Split('\n')[0]);
            }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext())
                return;
            var wait = routine.Current;
            double seconds = wait is WaitForSeconds w ? w.seconds : wait is WaitForSecondsRealtime r ? r.seconds : 0;
            bool real = wait is WaitForSecondsRealtime;
            routines.Add((owner, routine, (real ? realtime : now) + seconds, real));
        }

        internal static void Destroy(Object target, float seconds) => doomed.Add((target, now + seconds));

        static void DestroyNow(Object target)
        {
            if (!target)
                return;
            if (target is GameObject g)
            {
                foreach (var child in g.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList())
                    DestroyNow(c);
                roots.Remove(g);
                kept.Remove(g);
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (target is Component c)
            {
                // Unity also sends OnDestroy to a destroyed script; here only OnDisable is sent.
                if (c is MonoBehaviour m && m.awoken && m.enabled && c.gameObject.activeInHierarchy)
                    Send(m, "OnDisable");
                c.gameObject.components.Remove(c);
            }
            target.destroyed = true;
        }

        internal static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (var t = type; t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                        yield return f;
        }

        internal static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject Copy(GameObject o)
            {
                var g = GameObject.Prefab(o.name);
                g.tag = o.tag;
                g.active = o.active;
                copies[o] = g;
                copies[o.transform] = g.transform;
                foreach (var c in o.components.Skip(1))
                    copies[c] = g.AddComponent(c.GetType());
                foreach (var child in o.transform.children)
                    Copy(child.gameObject).transform.Attach(g.transform);
                return g;
            }
            var copy = Copy(original);
            foreach (var pair in copies.Where(p => p.Key is Component))
                foreach (var f in Serialized(pair.Key.GetType()))
                    if (!typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                    {
                        var value = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, value is Object o && copies.TryGetValue(o, out var mine) ? mine : value);
                    }
            return copy;
        }

        /// <summary>
        /// Unlike Unity's 2D physics, only circle colliders meet, when their centres are closer
        /// than the sum of their radii. Bodies just move by their velocity, with no gravity, mass
        /// or push-apart, and no stay messages or OnCollisionExit2D are sent.
        /// </summary>
        static void Physics()
        {
            foreach (var body in Components<Rigidbody2D>())
                body.transform.position += (Vector3)body.velocity * Time.fixedDeltaTime;
            var colliders = Components<CircleCollider2D>().Where(c => c.enabled).ToList();
            var overlaps = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            foreach (var a in colliders)
                foreach (var b in colliders)
                    if (a.id < b.id && (a.GetComponent<Rigidbody2D>() || b.GetComponent<Rigidbody2D>())
                        && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                        overlaps.Add((a, b));
            foreach (var (a, b) in overlaps.Except(touching))
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter2D", b);
                    Send(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            foreach (var (a, b) in touching.Except(overlaps))
                if (a.isTrigger || b.isTrigger)
                {
                    if (a) Send(a.gameObject, "OnTriggerExit2D", b);
                    if (b) Send(b.gameObject, "OnTriggerExit2D", a);
                }
            touching = overlaps;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public GameObject[] GetRootGameObjects() => Engine.roots.ToArray();
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int active = -1, pending = -1;

        // The host's build list: each scene is the code that creates its objects.
        public static void AddToBuild(string name, Action build) => scenes.Add((name, build));
        public static Scene GetActiveScene() => new Scene { name = scenes[active].name };
        public static void LoadScene(int index) => pending = index;
        public static void LoadScene(string name) => pending = scenes.FindIndex(s => s.name == name);
    }
}
