// Stand-in for the Unity player's run loop: scenes, messages, coroutines, Invoke, Destroy, triggers,
// all in game time, one frame a call. The host builds the scenes and drives the frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int frame;
        internal double time;
        internal Func<bool> until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public static class Player
    {
        internal class Call
        {
            public MonoBehaviour target;
            public GameObject receiver;
            public string method;
            public double time;
            public int frame;
        }

        public const float FrameTime = 1f / 60f;

        internal static int building;
        internal static List<Component> pending = new List<Component>();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Call> invokes = new List<Call>();
        internal static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static int frame;
        static double fixedTime;
        static string sceneToLoad;
        static AsyncOperation loading;
        static HashSet<long> touching = new HashSet<long>();
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static List<string> order = new List<string>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Exceptions the scripts threw inside messages (logged, as Unity does, and kept for tests).</summary>
        public static List<Exception> Errors = new List<Exception>();

        public static string ActiveScene { get; private set; }

        /// <summary>Registers the builder of a scene; build indexes follow the order of registration.</summary>
        public static void AddScene(string name, Action build)
        {
            if (!builders.ContainsKey(name)) order.Add(name);
            builders[name] = build;
        }

        /// <summary>Runs the action with messages held back; then the new active objects wake.</summary>
        public static void Build(Action action)
        {
            building++;
            try { action(); }
            finally { EndBuild(); }
        }

        /// <summary>A prefab template: it and all it holds never get a message and are not found.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.template = true;
            return go;
        }

        /// <summary>Every live scene object, in creation order.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(o => o.Live).ToArray(); }
        }

        public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

        /// <summary>Forgets every object, scene and timer: a fresh player (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear(); pending.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            touching.Clear(); Errors.Clear(); Input.pressed.Clear(); Input.down.Clear();
            building = 0; frame = 0; fixedTime = 0; sceneToLoad = null; loading = null; ActiveScene = null;
            Time.now = 0; Time.deltaTime = FrameTime;
        }

        public static void Wait(float seconds)
        {
            for (double t = 0; t < seconds - 1e-6; t += FrameTime) Frame();
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines and Invoke, triggers, end of frame.</summary>
        public static void Frame()
        {
            frame++;
            Input.down = new HashSet<KeyCode>(Input.pressed);
            Input.pressed.Clear();
            // Every frame advances game time by exactly FrameTime, unlike Unity, where deltaTime
            // follows the real time between frames.
            Time.deltaTime = FrameTime;
            Time.now += FrameTime;

            MonoBehaviour[] behaviours = Behaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.started || !mb.awoken || !Running(mb)) continue;
                mb.started = true;
                Send(mb, "Start", null);
            }
            while (fixedTime + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in behaviours)
                    if (mb.started && Running(mb)) Send(mb, "FixedUpdate", null);
            }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && Running(mb)) Send(mb, "Update", null);

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.endOfFrame) continue;
                if (!Running(co.owner)) { co.done = true; continue; }
                if (frame < co.frame || Time.now + 1e-6 < co.time || (co.until != null && !co.until())) continue;
                co.until = null;
                Step(co);
            }
            foreach (Call call in invokes.ToArray())
            {
                if (frame < call.frame || Time.now + 1e-6 < call.time) continue;
                invokes.Remove(call);
                if (call.target != null) Send(call.target, call.method, null);
                else if (call.receiver != null && call.receiver.activeInHierarchy) call.receiver.SendMessage(call.method);
            }
            Triggers();

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !co.endOfFrame) continue;
                co.endOfFrame = false;
                if (Running(co.owner)) Step(co); else co.done = true;
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var item in destroyQueue.ToArray())
            {
                if (item.Value > Time.now + 1e-6) continue;
                destroyQueue.Remove(item);
                if (item.Key is GameObject) DestroyNow((GameObject)item.Key);
                else if (item.Key is Component && !(item.Key is Transform))
                {
                    var c = (Component)item.Key;
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            if (sceneToLoad != null) LoadNow();
        }

        internal static void LoadScene(string name, AsyncOperation op)
        {
            if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not in the build");
            sceneToLoad = name;
            loading = op;
        }

        public static int SceneIndex(string name) { return order.IndexOf(name); }

        static void LoadNow()
        {
            string name = sceneToLoad;
            AsyncOperation op = loading;
            sceneToLoad = null; loading = null;
            foreach (GameObject go in objects.ToArray())
                if (go.Live && go.transform.parent == null && !go.keep) DestroyNow(go);
            ActiveScene = name;
            Build(builders[name]);
            foreach (GameObject go in objects.ToArray())
                if (go.Live && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) Send((MonoBehaviour)c, "OnLevelWasLoaded", SceneIndex(name));
            if (op != null) op.isDone = true;
        }

        /// <summary>The frame's behaviours, taken once; each pass checks Running, as activity may change mid-frame.</summary>
        static MonoBehaviour[] Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                if (go.Live)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list.ToArray();
        }

        static bool Running(MonoBehaviour mb)
        {
            return mb != null && mb.enabled && mb.gameObject.Live && mb.gameObject.activeInHierarchy;
        }

        internal static void EndBuild()
        {
            if (--building > 0) return;
            Component[] list = pending.ToArray();
            pending.Clear();
            foreach (Component c in list)
                if (c is MonoBehaviour && !((MonoBehaviour)c).awoken && !c.destroyed && c.gameObject.Live && c.gameObject.activeInHierarchy)
                    Wake((MonoBehaviour)c);
        }

        internal static void Wake(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake", null);
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable", null);
        }

        /// <summary>The object became active in the hierarchy: Awake the first time, OnEnable each time.</summary>
        internal static void Activate(GameObject go)
        {
            if (building > 0 || !go.Live) return;
            foreach (Component c in go.components.ToArray())
                if (go.activeInHierarchy) Wake(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) Activate(child.gameObject);
        }

        /// <summary>The object left the hierarchy's active part: its coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            // Deactivation only stops coroutines here; Unity also sends OnDisable to the object's
            // enabled behaviours.
            foreach (Coroutine co in coroutines)
                if (co.owner != null && (co.owner.gameObject == go || IsUnder(co.owner.transform, go.transform))) co.done = true;
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (Transform p = t.parent; p != null; p = p.parent)
                if (p == root) return true;
            return false;
        }

        static void DestroyNow(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            // Destroyed behaviours get no OnDisable or OnDestroy message here, unlike Unity, which
            // sends both to behaviours that were active.
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
            foreach (Coroutine co in coroutines)
                if (co.owner != null && co.owner.gameObject == go) co.done = true;
        }

        internal static void Layout(Transform parent)
        {
            var grid = parent.gameObject.GetComponent<UnityEngine.UI.GridLayoutGroup>();
            if (grid != null) grid.Arrange();
        }

        /// <summary>Resumes a coroutine up to its next yield, and notes what it waits for.</summary>
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Fail(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.frame = frame + 1;
                co.time = 0;
                if (y is WaitForSeconds) co.time = Time.now + ((WaitForSeconds)y).seconds;
                else if (y is WaitForEndOfFrame) co.endOfFrame = true;
                else if (y is Coroutine) { var other = (Coroutine)y; co.until = () => other.done; }
                else if (y is AsyncOperation) { var op = (AsyncOperation)y; co.until = () => op.isDone; }
                else if (y is WWW) { var www = (WWW)y; co.until = () => www.Finish(); }
                return;
            }
        }

        /// <summary>Calls the method by name on the most derived type, any visibility.</summary>
        internal static void Send(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            object result;
            try { result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Fail(e.InnerException); return; }
            // Any message that returns an IEnumerator starts a coroutine here, Update and
            // FixedUpdate included; Unity does this only for some messages, such as Start.
            if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
        }

        static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[key] = found;
            return found;
        }

        internal static void Fail(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Sends the message to the object after the delay, unless it is gone by then.</summary>
        internal static void Later(GameObject receiver, string method, float delay)
        {
            invokes.Add(new Call { receiver = receiver, method = method, time = Time.now + delay, frame = frame + 1 });
        }

        /// <summary>
        /// Only enabled CircleCollider2D pairs that overlap in x and y are tested, with no
        /// Rigidbody2D or trigger flag needed, and only OnTriggerEnter2D is sent, once per frame
        /// after Update; Unity needs a Rigidbody2D on one side and a trigger collider, also sends
        /// OnTriggerStay2D and OnTriggerExit2D, and runs these checks in the physics step.
        /// </summary>
        static void Triggers()
        {
            var colliders = new List<CircleCollider2D>();
            foreach (GameObject go in objects)
                if (go.Live && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is CircleCollider2D && ((CircleCollider2D)c).enabled) colliders.Add((CircleCollider2D)c);
            var now = new HashSet<long>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    Vector3 d = a.transform.position - b.transform.position;
                    d.z = 0;
                    if (d.magnitude > a.WorldRadius + b.WorldRadius) continue;
                    long key = ((long)RuntimeHelpers.GetHashCode(a) << 32) ^ (uint)RuntimeHelpers.GetHashCode(b);
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
            touching = now;
        }

        internal static object Create(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.lpos = source.transform.lpos;
            go.transform.lscale = source.transform.lscale;
            go.transform.leuler = source.transform.leuler;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Create(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform._parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        /// <summary>Copies public and [SerializeField] fields; references into the clone point at the clones.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    // Fields holding plain classes that are not Unity objects, arrays, generic
                    // lists or strings are not copied, and plain class instances inside lists and
                    // arrays are shared with the source; Unity's Instantiate deep-copies fields of
                    // [Serializable] classes.
                    object v = f.GetValue(from);
                    if (v is Object) f.SetValue(to, Map((Object)v, map));
                    else if (v is Array && !(v is object[]) ) f.SetValue(to, ((Array)v).Clone());
                    else if (v is object[])
                    {
                        var src = (Array)v;
                        var dst = Array.CreateInstance(f.FieldType.GetElementType(), src.Length);
                        for (int i = 0; i < src.Length; i++)
                        {
                            object e = src.GetValue(i);
                            dst.SetValue(e is Object ? Map((Object)e, map) : e, i);
                        }
                        f.SetValue(to, dst);
                    }
                    else if (v is IList && f.FieldType.IsGenericType)
                    {
                        var list = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object e in (IList)v) list.Add(e is Object ? Map((Object)e, map) : e);
                        f.SetValue(to, list);
                    }
                    else if (v == null || v is string || f.FieldType.IsValueType) f.SetValue(to, v);
                }
        }

        static Object Map(Object o, Dictionary<Object, Object> map)
        {
            Object clone;
            return !ReferenceEquals(o, null) && map.TryGetValue(o, out clone) ? clone : o;
        }
    }
}
