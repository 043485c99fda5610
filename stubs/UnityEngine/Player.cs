// The stand-in's player API, what the example and the tests call in place of a device and its
// player: start the build's scenes with a data folder, step frames or seconds, press a button's
// handler, tap, swipe, hold, press a key, pause or quit, print the screen, reset everything.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Player
    {
        // the tween engine's frame step and reset (set by the DOTween replacement)
        public static Action OnTweens, OnReset;

        // forgets every object, timer and value in memory; the data folder is where PlayerPrefs live
        public static void Reset(string dataFolder)
        {
            foreach (var g in Scene.objects.Where(g => g.transform.parent == null).ToList()) Scene.DestroyNow(g);
            Scene.Clear();
            Resources.prefabs.Clear();
            OnReset?.Invoke();
            Time.time = 0;
            Time.frameCount = 0;
            Input.EndFrame();
            Debug.errors.Clear();
            AudioSource.played.Clear();
            NativeHost.Reset();
            GUILayout.labels.Clear();
            Application.persistentDataPath = dataFolder;
            PlayerPrefs.Reload();
        }

        // builds scene 0 of `scenes` (the build's scenes, by index) after a reset
        public static void Start(Action[] scenes, string dataFolder)
        {
            Reset(dataFolder);
            Scene.builders.AddRange(scenes);
            scenes[0]();
        }

        // makes `go` an asset (a prefab): out of the scene, never active; `path` registers it for Resources.Load
        public static GameObject Asset(GameObject go, string path = null)
        {
            go.asset = true;
            foreach (var g in go.transform.Walk(true)) Scene.objects.Remove(g);
            if (path != null) Resources.prefabs[path] = go;
            return go;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Scene.Frame();
        }

        public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds / Time.deltaTime - 1e-4));

        public static string[] Errors => Debug.errors.ToArray();

        // the active, enabled components of a type, as they read on the screen: top to bottom, left to right
        static IEnumerable<Behaviour> ActiveOf(string typeName) =>
            Scene.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>()
                .Where(c => c.enabledNow && c.GetType().Name == typeName)
                .OrderByDescending(c => Math.Round(c.transform.position.y, 3)).ThenBy(c => c.transform.position.x);

        // calls a public handler `Type.Method` (`Type#N.Method`: the N-th such one on the screen, from 0) on an
        // active, enabled component, as its button would, with the button's number, text or enum name argument
        public static void Press(string handler, string arg = null)
        {
            int dot = handler.LastIndexOf('.');
            string typeName = handler.Substring(0, dot), method = handler.Substring(dot + 1);
            int hash = typeName.IndexOf('#'), nth = hash < 0 ? 0 : int.Parse(typeName.Substring(hash + 1));
            if (hash >= 0) typeName = typeName.Substring(0, hash);
            var target = ActiveOf(typeName).Skip(nth).FirstOrDefault() ?? throw new InvalidOperationException($"no active {typeName}");
            int given = arg == null ? 0 : 1;
            var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= given && x.GetParameters().Skip(given).All(p => p.HasDefaultValue))
                ?? throw new InvalidOperationException($"{typeName} has no public {method}");
            object[] args = m.GetParameters().Select((p, i) => i >= given ? p.DefaultValue
                : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, arg)
                : Convert.ChangeType(arg, p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            Step();
        }

        // a finger down at screen point (x, y): OnMouseDown on the nearest collider under it
        public static void Down(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseDown = true;
            var cam = Camera.main;
            if (cam != null)
            {
                Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
                var hit = Object.FindObjectsOfType<BoxCollider>().Where(c => c.Contains(p)).OrderBy(c => c.transform.position.z).FirstOrDefault();
                if (hit != null) foreach (var b in hit.gameObject.components.OfType<MonoBehaviour>().ToList()) Messages.Send(b, "OnMouseDown", true);
            }
        }
        public static void Move(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        public static void Up()
        {
            Input.mouseUp = true;
        }

        public static void Tap(float x, float y)
        {
            Down(x, y); Step();
            Up(); Step();
        }

        // a press at (x, y) dragged 100 pixels up, down, left or right, then released
        public static void Swipe(float x, float y, string direction)
        {
            Down(x, y); Step();
            var d = direction switch { "up" => (0, 100), "down" => (0, -100), "left" => (-100, 0), "right" => (100, 0), _ => throw new ArgumentException(direction) };
            Move(x + d.Item1, y + d.Item2); Step();
            Up(); Step();
        }

        // a pointer held on the active UI object named `name` for `seconds`
        public static void Hold(string name, float seconds)
        {
            var go = GameObject.Find(name) ?? throw new InvalidOperationException($"no active {name}");
            var data = new PointerEventData();
            foreach (var h in go.components.OfType<IPointerDownHandler>().ToList()) h.OnPointerDown(data);
            Wait(seconds);
            foreach (var h in go.components.OfType<IPointerUpHandler>().ToList()) h.OnPointerUp(data);
            Step();
        }

        // text typed into the active input field named `name`
        public static void Type(string name, string text)
        {
            var field = GameObject.Find(name)?.GetComponent<UI.InputField>() ?? throw new InvalidOperationException($"no active input field {name}");
            field.text = text;
            Step();
        }

        public static void Key(KeyCode key)
        {
            Input.keysDown.Add(key);
            Step();
        }

        // the app sent to the background and back, or closed
        public static void Pause(bool paused)
        {
            NativeHost.activity.Paused(paused);
            foreach (var b in Scene.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                Messages.Send(b, "OnApplicationPause", true, paused);
                Messages.Send(b, "OnApplicationFocus", true, !paused);
            }
            Step();
        }
        public static void Quit()
        {
            foreach (var b in Scene.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                Messages.Send(b, "OnApplicationQuit", true);
        }

        // the screen: active layers of the canvas with their texts, the board's blocks, GUI labels,
        // and the sounds and native calls since the last print
        public static string Print()
        {
            var sb = new StringBuilder($"--- {Time.time:F2}s\n");
            foreach (var canvas in Object.FindObjectsOfType<UI.CanvasScaler>())
                foreach (var layer in canvas.transform.children.Where(c => c.gameObject.activeSelf))
                {
                    // a text drawn over its sibling with the same words (a shadow) shows once
                    var texts = layer.Walk(false).SelectMany(g => g.components).OfType<UI.Text>()
                        .Where(t => t.enabled && t.text != "").GroupBy(t => (t.transform.parent, t.text)).Select(g => g.Key.text.Replace("\n", " "));
                    sb.Append(layer.name).Append(": ").AppendLine(string.Join(" | ", texts));
                }
            var cam = Camera.main;
            var blocks = Object.FindObjectsOfType<MeshRenderer>().Where(r => r.enabled && r.material != null)
                .Select(r => (r.material.name, p: cam == null ? r.transform.position : cam.WorldToScreenPoint(r.transform.position)))
                .OrderByDescending(b => Math.Round(b.p.y)).ThenBy(b => b.p.x).Select(b => $"{b.name}@{b.p.x:F0},{b.p.y:F0}").ToList();
            if (blocks.Count > 0) sb.Append("board: ").AppendLine(string.Join(" ", blocks));
            Line(sb, "gui", GUILayout.labels);
            Line(sb, "sound", AudioSource.played);
            var calls = NativeHost.calls.Select(c => c.Length > 60 ? c.Substring(0, 60) + "…" : c).ToList();
            // repeated calls in a row show once with their count
            var runs = new List<string>();
            for (int i = 0, n; i < calls.Count; i += n)
            {
                for (n = 1; i + n < calls.Count && calls[i + n] == calls[i]; n++) { }
                runs.Add(n > 1 ? $"{calls[i]} x{n}" : calls[i]);
            }
            Line(sb, "native", runs);
            AudioSource.played.Clear();
            NativeHost.calls.Clear();
            return sb.ToString();
        }

        static void Line(StringBuilder sb, string title, List<string> items)
        {
            if (items.Count > 0) sb.Append(title).Append(": ").AppendLine(string.Join(", ", items));
        }
    }
}
