// Stand-in for Unity's player loop: Awake/Start/Update, coroutines, delayed Destroy, scene loads,
// Instantiate's cloning and the Time class. The host (host/) drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public class Routine
        {
            internal IEnumerator body;
            internal float wait;
            internal int frame;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> delayed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static int loading;

        /// <summary>Where Debug.Log and the devices write; the host sets it.</summary>
        public static TextWriter Out = Console.Out;

        public static string ActiveScene { get; private set; } = "";

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.isDestroyed).ToList(); }

        /// <summary>Every live object of the loaded scenes, in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return Live().ToList(); } }

        public static void Print(string line) { Out.WriteLine(line); Out.Flush(); }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Turns an object and its children into an asset: kept outside the scenes, never updated.</summary>
        public static T MakeAsset<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            foreach (GameObject g in Tree(go))
            {
                g.isAsset = true;
                objects.Remove(g);
            }
            return obj;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject))
                    yield return g;
        }

        static MethodInfo Message(Type type, string name)
        {
            if (!messages.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a message method, logging its exception as Unity does instead of stopping the loop.</summary>
        public static void Send(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = args.Length == 0 ? Message(b.GetType(), name)
                : b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                Guard(() => m.Invoke(b, args));
        }

        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
                Print(string.Format("[exception] {0}: {1} {2}", e.GetType().Name, e.Message, at));
            }
        }

        static void Awaken(GameObject root)
        {
            if (loading > 0 || root.isAsset || !root.activeInHierarchy)
                return;
            foreach (GameObject g in Tree(root).Where(g => g.activeInHierarchy))
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                    if (!b.awoken && !b.isDestroyed && g.activeInHierarchy)
                    {
                        b.awoken = true;
                        Send(b, "Awake");
                    }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour && loading == 0)
                Awaken(c.gameObject);
        }

        /// <summary>
        /// Only Awake is sent on activation, and nothing but clearing coroutines happens on
        /// deactivation, whereas Unity also sends OnEnable and OnDisable.
        /// </summary>
        internal static void OnActiveChanged(GameObject go, bool value)
        {
            if (value)
                Awaken(go);
            else
                foreach (GameObject g in Tree(go))
                    foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>())
                        b.routines.Clear();
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Print(string.Format("Coroutine couldn't be started because the game object '{0}' is inactive!", owner.name));
                return;
            }
            Routine r = new Routine { body = body };
            owner.routines.Add(r);
            Advance(owner, r);
        }

        static void Advance(MonoBehaviour owner, Routine r)
        {
            r.frame = Time.frameCount;
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more)
            {
                owner.routines.Remove(r);
                return;
            }
            r.wait = r.body.Current is WaitForSeconds w ? w.seconds : 0f;
        }

        public static void Destroy(Object obj, float t)
        {
            if (t > 0)
            {
                delayed.Add(new KeyValuePair<Object, float>(obj, t));
                return;
            }
            // A zero delay destroys at once here, sending OnDestroy and marking everything
            // destroyed in the middle of the frame, while Unity defers the actual destruction
            // until after the current update loop.
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                go.transform.SetParent(null, false);
                foreach (GameObject g in Tree(go).ToList())
                    foreach (Component c in g.components.ToList())
                        Kill(c);
                foreach (GameObject g in Tree(go))
                {
                    g.isDestroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c && !(obj is Transform))
            {
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else
                obj.isDestroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.routines.Clear();
                if (b.awoken)
                    Send(b, "OnDestroy");
            }
            c.isDestroyed = true;
        }

        /// <summary>Runs one frame of dt seconds: Start, Update, coroutines, delayed destroys, a scene load.</summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;

            List<MonoBehaviour> live = Live().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live)
                if (b.awoken && !b.started && b.enabled && !b.isDestroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            // Only Start and Update are sent each frame here, while Unity also sends messages such
            // as FixedUpdate and LateUpdate.
            foreach (MonoBehaviour b in live)
                if (b.started && b.enabled && !b.isDestroyed && b.gameObject.activeInHierarchy)
                    Send(b, "Update");
            foreach (MonoBehaviour b in live)
                foreach (Routine r in b.routines.ToList())
                {
                    if (b.isDestroyed || !b.gameObject.activeInHierarchy || !b.routines.Contains(r))
                        break;
                    if (r.frame == Time.frameCount)
                        continue;
                    if (r.body.Current is WaitForSeconds)
                    {
                        r.wait -= Time.deltaTime;
                        if (r.wait > 0)
                            continue;
                    }
                    Advance(b, r);
                }
            for (int i = delayed.Count - 1; i >= 0; i--)
            {
                KeyValuePair<Object, float> d = delayed[i];
                delayed[i] = new KeyValuePair<Object, float>(d.Key, d.Value - Time.deltaTime);
            }
            foreach (KeyValuePair<Object, float> d in delayed.Where(d => d.Value <= 0).ToList())
            {
                delayed.Remove(d);
                Destroy(d.Key, 0);
            }
            if (pendingScene != null)
                LoadNow();
        }

        internal static void RequestLoad(string name) { pendingScene = name; }

        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
                Destroy(g, 0);
            ActiveScene = name;
            Print(string.Format(System.Globalization.CultureInfo.InvariantCulture, "[scene] {0} loaded at {1:0.00} s", name, Time.realtimeSinceStartup));
            int before = objects.Count;
            loading++;
            try
            {
                // A scene name that was never registered throws KeyNotFoundException out of Step,
                // and the previous scene's objects are already destroyed by then, while Unity logs
                // an error and leaves the current scene loaded.
                scenes[name]();
            }
            finally
            {
                loading--;
            }
            foreach (GameObject g in objects.Skip(before).Where(g => g.transform.parent == null).ToList())
                Awaken(g);
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            loading++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform))
                        CopyFields(from, (Component)pair.Value, map);
            }
            finally
            {
                loading--;
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
                if (worldPositionStays)
                {
                    copy.transform.position = source.transform.position;
                    copy.transform.rotation = source.transform.rotation;
                }
            }
            Awaken(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            Transform from = source.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rf)
                ((RectTransform)to).rect = rf.rect;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.isDestroyed))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in from.children)
                CloneTree(child.gameObject, map).transform.SetParent(to, false);
            return copy;
        }

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, not delegates.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate { }

    public static class Time
    {
        static float scale = 1f;

        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Acts at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }

        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
    }
}
