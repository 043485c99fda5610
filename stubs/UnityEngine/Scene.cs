// Stand-in for Unity's player loop, scenes, time, input and logging: a fixed 1/60 s frame that runs
// Start, FixedUpdate, Update, coroutines, Invoke, tweens, animators, OnGUI, image effects and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string name, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Action> builders = new List<Action>();
        internal static int pendingLoad = -1;

        internal static void Clear()
        {
            objects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear(); builders.Clear();
            pendingLoad = -1;
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var all = go.transform.Walk(true).ToList();
                foreach (var g in all) foreach (var c in g.components.ToArray()) c.Deactivate();
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                    {
                        if (c.awoken) Messages.Send(c, "OnDestroy", true);
                        c.destroyed = true;
                    }
                go.transform._parent?.children.Remove(go.transform);
                go.transform._parent = null;
                foreach (var g in all) { g.destroyed = true; objects.Remove(g); }
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                c.Deactivate();
                if (c.awoken) Messages.Send(c, "OnDestroy", true);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                while (c.stack.Count > 0 && !c.done)
                {
                    var top = c.stack.Peek();
                    if (!top.MoveNext()) { c.stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is IEnumerator e) { c.stack.Push(e); continue; }
                    c.wait = y is WaitForSeconds w ? Time.time + w.seconds : y;
                    return;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            c.done = true;
        }

        static bool Ready(object wait) => wait switch
        {
            float until => Time.time >= until - 1e-5f,
            WaitUntil u => u.predicate(),
            WaitWhile w => !w.predicate(),
            Coroutine other => other.done,
            AsyncOperation op => op.isDone,
            _ => true,
        };

        static IEnumerable<MonoBehaviour> Live() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList().Where(b => b.enabledNow && !b.destroyed);

        internal static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            NativeHost.activity.Tick();
            foreach (var b in Live()) if (!b.started) { b.started = true; Messages.Send(b, "Start", true); }
            // FixedUpdate runs exactly once per frame, before Update, whatever fixedDeltaTime
            // holds, while Unity runs it zero or more times per frame to keep pace with
            // fixedDeltaTime.
            foreach (var b in Live()) if (b.started) Messages.Send(b, "FixedUpdate", true);
            foreach (var b in Live()) if (b.started) Messages.Send(b, "Update", true);
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready;
                try { ready = Ready(c.wait); } catch (Exception e) { Debug.LogException(e); c.done = true; continue; }
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToList().Where(i => i.time <= Time.time + 1e-5f))
            {
                invokes.Remove(i);
                if (i.owner) Messages.Send(i.owner, i.name);
            }
            Player.OnTweens?.Invoke();
            foreach (var a in Object.FindObjectsOfType<Animator>()) a.Tick();
            GUILayout.labels.Clear();
            foreach (var b in Live()) Messages.Send(b, "OnGUI", true);
            foreach (var cam in Object.FindObjectsOfType<Camera>())
                foreach (var b in cam.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabledNow))
                    Messages.Send(b, "OnRenderImage", true, new RenderTexture(), new RenderTexture());
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            Input.EndFrame();
            if (pendingLoad >= 0) Load();
        }

        static void Load()
        {
            int index = pendingLoad;
            pendingLoad = -1;
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            builders[index]();
            SceneManagement.SceneManager.loading?.Complete();
        }
    }

    // Instantiate: copies a hierarchy as Unity does (new components, serialized fields copied,
    // references into the copied hierarchy pointed at the copies).
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject src, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Build(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            bool active = src.activeSelf;
            SetActiveQuiet(copy, false);
            if (parent != null)
            {
                copy.transform._parent = parent;
                parent.children.Add(copy.transform);
            }
            copy.SetActive(active);
            return copy;
        }

        static void SetActiveQuiet(GameObject g, bool value) => g._active = value;

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true) { layer = src.layer, tag = src.tag };
            SetActiveQuiet(g, false);
            map[src] = g;
            map[src.transform] = g.transform;
            if (src.transform is RectTransform)
            {
                g.components[0] = new RectTransform { gameObject = g };
                map[src.transform] = g.components[0];
            }
            foreach (var c in src.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var cg = Build(child.gameObject, map);
                cg.transform._parent = g.transform;
                g.transform.children.Add(cg.transform);
                SetActiveQuiet(cg, child.gameObject.activeSelf);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    bool engine = t.Assembly == typeof(Object).Assembly || t.Namespace?.StartsWith("DG") == true || t.Namespace?.StartsWith("Spine") == true;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return o != null && map.TryGetValue(o, out var m) ? m : v;
            if (v is Array a && !a.GetType().GetElementType().IsValueType)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) copy.Add(Remap(x, map));
                return copy;
            }
            return v;
        }
    }

    public class Time
    {
        public static float deltaTime => 1f / 60f;
        public static float fixedDeltaTime { get; set; } = 1f / 60f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public class Application
    {
        /// <summary>
        /// Always Android, whatever machine runs it.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
    }

    public class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 screen, unlike Unity, which reports the real window or display size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public class Input
    {
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown, mouseUp;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 is tracked, so any other button reads false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        internal static void EndFrame() { keysDown.Clear(); mouseDown = mouseUp = false; }
    }

    public class Debug
    {
        internal static List<string> errors = new List<string>();
        internal static bool verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        /// <summary>
        /// Messages reach standard error only when GAME_LOG is 1, while Unity always logs them, and
        /// LogWarning prints as a plain Log.
        /// </summary>
        public static void Log(object message) { if (verbose) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) { errors.Add(message?.ToString()); Log(message); }
        public static void LogException(Exception e) => LogError(e.ToString());
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        internal void Complete() => isDone = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        internal static AsyncOperation loading;
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Scene.pendingLoad = sceneBuildIndex;
            return loading = new AsyncOperation();
        }
    }
}
