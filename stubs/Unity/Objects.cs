// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform): the members the game's scripts and the host call, run by
// Player's headless frame loop. Not Unity's code; written from the scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Objects, components and transforms whose messages, coroutines and destruction are driven by
    /// Player. An object that has been destroyed compares equal to null, and destruction waits
    /// until the end of the frame.
    /// </summary>
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        /// <summary>Clones the whole hierarchy; the clone is placed at the given world position.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Player.building++;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Player.CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    Player.CopyFields((Component)pair.Key, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Player.EndBuild();
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>Takes effect at the end of the frame; until then the object still counts.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (!Dead(obj)) Player.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool template;
        internal bool keep;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Player.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (Player.building > 0) Player.pending.Add(c);
        }

        /// <summary>Prefab templates (and what hangs under them) never get messages nor are found.</summary>
        internal bool IsTemplate { get { return transform.root.gameObject.template; } }
        internal bool Live { get { return !destroyed && !IsTemplate; } }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            if (!value && was) Player.Deactivate(this);
            active = value;
            if (value && activeInHierarchy) Player.Activate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && !c.destroyed) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T && !c.destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            T mine = GetComponent<T>();
            if (mine != null || transform.parent == null) return mine;
            return transform.parent.gameObject.GetComponentInParent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T mine = GetComponent<T>();
            if (mine != null) return mine;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Player.Create(typeof(T));
            Attach(c);
            if (Player.building == 0 && Live && activeInHierarchy) Player.Wake(c);
            return c;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        /// <summary>Calls the method on every behaviour of the object; an IEnumerator one runs as a coroutine.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Player.Send((MonoBehaviour)c, methodName, value);
        }

        /// <summary>The first active scene object of that name.</summary>
        public static GameObject Find(string name)
        {
            // Names are matched whole, so a name containing '/' is not followed as a path through
            // the hierarchy, unlike Unity.
            foreach (GameObject go in Player.objects)
                if (go.name == name && go.Live && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Player.Step(co);
            if (!co.done) Player.coroutines.Add(co);
            return co;
        }

        public void Invoke(string methodName, float time)
        {
            Player.invokes.Add(new Player.Call { target = this, method = methodName, time = Time.now + time, frame = Player.frame + 1 });
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 lpos;
        internal Vector3 lscale = Vector3.one;
        internal Vector3 leuler;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            // This stub throws ArgumentOutOfRangeException, while Unity throws a UnityException
            // with the same message.
            if (index < 0 || index >= children.Count) throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
            return children[index];
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>Keeps the world position and scale unless told otherwise.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wpos = position, wscale = lossyScale;
            Transform old = _parent;
            if (old != null) old.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wpos;
                lscale = p == null ? wscale : Div(wscale, p.lossyScale);
            }
            if (old != null) Player.Layout(old);
            if (p != null) Player.Layout(p);
        }

        public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
        public Vector3 localScale { get { return lscale; } set { lscale = value; } }
        public Vector3 lossyScale { get { return _parent == null ? lscale : Vector3.Scale(_parent.lossyScale, lscale); } }

        public Vector3 position
        {
            get { return _parent == null ? lpos : _parent.TransformPoint(lpos); }
            set { lpos = _parent == null ? value : Div(value - _parent.position, _parent.lossyScale); }
        }

        /// <summary>
        /// Unlike Unity, rotation is left out, so a point is only scaled and moved by the parent,
        /// never turned.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }

        public Vector3 eulerAngles
        {
            // Angles are added axis by axis rather than composed as rotations, unlike Unity; this
            // gives the same result only when every turn is about a single axis.
            get { return _parent == null ? leuler : _parent.eulerAngles + leuler; }
            set { leuler = _parent == null ? value : value - _parent.eulerAngles; }
        }
        public Quaternion rotation { get { Vector3 e = eulerAngles; return Quaternion.Euler(e.x, e.y, e.z); } set { eulerAngles = value.eulerAngles; } }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }
    }
}
