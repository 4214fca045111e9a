// Stand-in for the Unity engine: objects, components, their lifecycle, coroutines, scenes and the frame loop.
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
        public HideFlags hideFlags;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        internal virtual Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// Only GameObjects are deep-copied and renamed with (Clone). Any other object, a component
        /// included, becomes a member-wise copy still attached to the original's GameObject, unlike
        /// Unity, which copies the component's whole GameObject.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(original is GameObject g ? g.Clone() : original.Copy());

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            if (copy is GameObject g) { g.transform.localPosition = position; g.transform.rotation = rotation; }
            return copy;
        }

        /// <summary>
        /// Destruction is immediate here and sends neither OnDisable nor OnDestroy, whereas Unity
        /// defers Destroy to the end of the frame and sends both.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (GameObject d in g.Tree()) { d.components.ForEach(Destroy); d.destroyed = true; Engine.objects.Remove(d); }
                g.transform.SetParent(null);
            }
            else if (obj is MonoBehaviour b) { b.live = false; Engine.coroutines.RemoveAll(c => c.owner == b); }
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target) => Engine.kept.Add(target is Component c ? c.gameObject : (GameObject)target);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        Component Add(Component c) { c.gameObject = this; components.Add(c); return c; }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Add(new T());
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => Tree().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Refresh(this);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal List<GameObject> Tree()
        {
            List<GameObject> tree = new List<GameObject> { this };
            foreach (Transform child in transform) tree.AddRange(child.gameObject.Tree());
            return tree;
        }

        // Clones the tree with fresh components, copies their serialized fields and points references inside the tree at the clones.
        internal GameObject Clone()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool loading = Engine.loading;
            Engine.loading = true;
            GameObject root = CloneTree(this, map);
            Engine.loading = loading;
            root.name = name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
                foreach (FieldInfo field in Engine.SerializedFields(pair.Key.GetType()))
                {
                    object value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object clone) ? clone : value);
                }
            Engine.Refresh(root);
            return root;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name) { activeSelf = source.activeSelf };
            g.components.Clear();
            map[source] = g;
            foreach (Component c in source.components) map[c] = g.Add((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in source.transform) CloneTree(child.gameObject, map).transform.SetParent(g.transform);
            return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// worldPositionStays is ignored: localPosition is kept, so the world position shifts with
        /// the new parent, which Unity does only when that argument is false.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            Engine.Refresh(gameObject);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, unlike Unity's property: changing it sends no OnEnable or OnDisable.
        /// The change counts only at the object's next Refresh.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Func<bool> ready;
        internal int frame;
        internal bool endOfFrame, done;
    }

    public static class Time
    {
        /// <summary>
        /// Each Engine.Frame adds exactly 1/60 s, however long the frame takes in real time, unlike
        /// Unity's clock.
        /// </summary>
        public static float time => (float)Engine.time;
    }

    // The player loop that the host and the tests drive: scene loads, Start, Update, coroutines, then end of frame.
    public static class Engine
    {
        const double FrameTime = 1.0 / 60;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string sceneToLoad;
        internal static bool loading;
        internal static double time;
        static int frameCount;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static void LoadScene(string name) => sceneToLoad = name;

        public static void Frame()
        {
            if (sceneToLoad != null)
            {
                foreach (GameObject g in Roots().Where(g => !kept.Contains(g)).ToList()) Object.Destroy(g);
                loading = true;
                scenes[sceneToLoad]();
                loading = false;
                sceneToLoad = null;
                Roots().ToList().ForEach(Refresh);
            }
            frameCount++;
            time += FrameTime;
            Input.NextFrame();
            List<MonoBehaviour> live = Live();
            // Only Start and Update are sent each frame; LateUpdate and FixedUpdate, which Unity
            // also calls, never run here.
            foreach (MonoBehaviour b in live.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in live.Where(b => b.live)) Send(b, "Update");
            Step(false);
            Step(true);
        }

        public static void Run(double seconds)
        {
            for (double end = time + seconds - FrameTime / 2; time < end;) Frame();
        }

        public static void Quit() => Live().ForEach(b => Send(b, "OnApplicationQuit"));

        // Empties the process's engine state: every object, coroutine, scene and saved pref.
        public static void Reset()
        {
            objects.ToList().ForEach(Object.Destroy);
            coroutines.Clear();
            kept.Clear();
            scenes.Clear();
            PlayerPrefs.values.Clear();
            sceneToLoad = null;
            time = 0;
        }

        static IEnumerable<GameObject> Roots() => objects.Where(g => g.transform.parent == null);

        static List<MonoBehaviour> Live() => objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.live).ToList();

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField))) yield return field;
        }

        // Awake once and OnEnable as a behaviour becomes active in the hierarchy; OnDisable, which stops its coroutines, as it leaves.
        internal static void Refresh(GameObject root)
        {
            if (loading) return;
            foreach (GameObject g in root.Tree())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    bool on = !g.destroyed && g.activeInHierarchy && b.enabled;
                    if (on && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
                    if (on == b.live || b.destroyed) continue;
                    b.live = on;
                    if (!on) coroutines.RemoveAll(c => c.owner == b);
                    Send(b, on ? "OnEnable" : "OnDisable");
                }
        }

        static void Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
                messages[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            if (!c.routine.MoveNext()) { c.done = true; coroutines.Remove(c); return; }
            object current = c.routine.Current;
            double until = time + ((current as WaitForSeconds)?.seconds ?? 0);
            Coroutine inner = current as Coroutine ?? (current is IEnumerator nested ? StartCoroutine(c.owner, nested) : null);
            c.ready = inner != null ? () => inner.done : () => time >= until;
            c.endOfFrame = current is WaitForEndOfFrame;
            c.frame = frameCount;
        }

        static void Step(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (c.endOfFrame == endOfFrame && (endOfFrame || c.frame < frameCount) && coroutines.Contains(c) && c.ready()) Resume(c);
        }
    }
}
