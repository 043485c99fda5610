// Stand-in for Unity's object model (Object, GameObject, Component, Transform, Behaviour, MonoBehaviour):
// plain and headless, with Unity's lifetime rules (Unity null, Awake/OnEnable/Start/OnDisable/OnDestroy,
// Destroy at the end of the frame, Instantiate cloning a hierarchy) so the game's scripts run on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name = "";
        public virtual string name { get => _name; set => _name = value; }
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object x, Object y) => IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name, where Unity appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) { if (obj) Scene.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) => Scene.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object marks its root as kept, whereas Unity's DontDestroyOnLoad only warns
            // and does nothing for an object that is not a root.
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Scene.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Cloner.Clone(src, parent);
            if (original is GameObject) return (T)(Object)copy;
            return (T)(Object)copy.components[src.components.IndexOf((Component)(Object)original)];
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool keep, asset;
        internal bool _active = true;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var type in components)
                if (type == typeof(RectTransform)) this.components[0] = new RectTransform { gameObject = this };
                else AddComponent(type);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            if (register) Scene.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) c.Activate();
            return c;
        }
        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = activeInHierarchy;
            _active = value;
            bool now = activeInHierarchy;
            if (!was && now) foreach (var g in transform.Walk(true)) foreach (var c in g.components.ToArray()) c.Activate();
            if (was && !now) foreach (var g in transform.Walk(false)) foreach (var c in g.components.ToArray()) c.Deactivate();
        }

        /// <summary>
        /// Compares the whole name, so a path containing '/' never matches here, unlike Unity,
        /// which also finds objects by hierarchy path.
        /// </summary>
        public static GameObject Find(string name) => Scene.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        /// <summary>
        /// An unknown tag gives an empty array here, where Unity throws because the tag is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Scene.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        public void SendMessage(string methodName, object value)
        {
            var receivers = components.Where(c => c is MonoBehaviour && c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { value.GetType() }, null) != null).ToArray();
            if (receivers.Length == 0) Debug.LogError($"SendMessage {methodName} has no receiver on {name}!");
            foreach (var c in receivers) Messages.Send(c, methodName, false, value);
        }
        public void SendMessage(string methodName)
        {
            var receivers = components.Where(c => c is MonoBehaviour && Messages.Find(c.GetType(), methodName) != null).ToArray();
            if (receivers.Length == 0) Debug.LogError($"SendMessage {methodName} has no receiver on {name}!");
            foreach (var c in receivers) Messages.Send(c, methodName);
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject _gameObject;
        public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            transform.Walk(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();

        [NonSerialized] internal bool awoken;
        internal virtual void Activate() { }
        internal virtual void Deactivate() { }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Quaternion localRotation { get => Quaternion.FromEuler(localEulerAngles); set => localEulerAngles = value.ToEuler(); }
        /// <summary>
        /// World angles are the local Euler angles summed up the chain, which agrees with Unity's
        /// composed rotations only when all turn about one axis: a parent at z 60 under a root at z
        /// 30 gives a child at 0 a world z of 90.
        /// </summary>
        public Vector3 eulerAngles { get => localEulerAngles + (parent == null ? Vector3.zero : parent.eulerAngles); set => localEulerAngles = value - (parent == null ? Vector3.zero : parent.eulerAngles); }
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 position
        {
            // Parent rotation is ignored, and the local position is only scaled by the parent's
            // lossyScale and offset. So (1, 0, 0) under a root at (5, 0, 0) scaled 2 sits at (7,
            // 0, 0) even if that parent is turned, where Unity would rotate it.
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 s = parent.lossyScale, d = value - parent.position;
                localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 pos = position, scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (p != null && p.root.gameObject.asset) foreach (var g in Walk(true)) Scene.objects.Remove(g);
            if (worldPositionStays)
            {
                position = pos;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now) foreach (var g in Walk(true)) foreach (var c in g.components.ToArray()) c.Activate();
            if (was && !now) foreach (var g in Walk(false)) foreach (var c in g.components.ToArray()) c.Deactivate();
        }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        // the objects of this hierarchy, parents first; unless `all`, only those whose chain from here is active
        internal IEnumerable<GameObject> Walk(bool all)
        {
            yield return gameObject;
            foreach (var c in children.ToArray())
                if (all || c.gameObject.activeSelf)
                    foreach (var g in c.Walk(all)) yield return g;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        /// <summary>
        /// Pivot and anchors play no part: the rect is always centered on the object and sized by
        /// sizeDelta, which in Unity equals the rect's size only when the anchors meet at one
        /// point.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        [NonSerialized] internal bool started, enabledNow;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (value) Activate(); else Deactivate();
            }
        }
        internal override void Activate()
        {
            if (destroyed || !gameObject.activeInHierarchy) return;
            if (!awoken) { awoken = true; Messages.Send(this, "Awake", true); }
            if (_enabled && !enabledNow && !destroyed && gameObject.activeInHierarchy) { enabledNow = true; OnEnabled(); Messages.Send(this, "OnEnable", true); }
        }
        internal override void Deactivate()
        {
            if (enabledNow) { enabledNow = false; OnDisabled(); Messages.Send(this, "OnDisable", true); }
        }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Scene.Run(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Messages.Send(this, methodName));
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Scene.coroutines) if (c.stack.Contains(routine)) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in Scene.coroutines) if (c.owner == this) c.done = true; }
        public void Invoke(string methodName, float time) => Scene.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => Scene.invokes.RemoveAll(i => i.owner == this && i.name == methodName);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal bool done;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
    public sealed class WaitWhile
    {
        internal Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    // Calls a script's method by name, at any access level, as Unity's messages do.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().All(p => p.HasDefaultValue) );
            return cache[(type, name)] = m;
        }
        internal static object Send(Component target, string name, bool quiet = false, params object[] args)
        {
            if (target == null) return null;
            MethodInfo m = args.Length == 0 ? Find(target.GetType(), name)
                : target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
            if (m == null)
            {
                if (!quiet) Debug.LogError($"{target.GetType().Name}: method '{name}' not found");
                return null;
            }
            var pars = m.GetParameters();
            try { return m.Invoke(m.IsStatic ? null : target, args.Length > 0 ? args : pars.Select(p => p.DefaultValue).ToArray()); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }
}
