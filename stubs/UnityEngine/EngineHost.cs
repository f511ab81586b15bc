// Stand-in for Unity's player loop and scene loading, driven by the host: frames, messages, coroutines, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string ResourcesRoot { get; set; } = "Resources";
        public static string DataPath { get; set; } = ".";
        public static bool QuitRequested { get; set; }
        public static int FrameCount { get; private set; }
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        internal static readonly List<Task> pending = new List<Task>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static List<MonoBehaviour> batch;
        static string nextScene, guiPressed, guiLabel;
        static int guiPressedIndex, guiIndex, guiCount, guiTextAt;
        static readonly List<string> guiTexts = new List<string>();
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static float fixedAcc;
        internal static string loadedLevel = "";

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void LoadScene(string name) => nextScene = name;
        // The nth OnGUI button with that label, pressed in the next frame.
        public static void PressGuiButton(string label, int nth = 1) { guiPressed = label; guiPressedIndex = nth; }
        public static void PressKey(KeyCode k) => keysPressed.Add(k);
        public static GameObject[] RootObjects() => objects.Where(g => g.transform.parentT is null).ToArray();
        internal static bool GuiButton(string text) { if (text != guiLabel || text == null || ++guiCount < guiIndex) return false; guiLabel = null; return true; }
        // The renderer's part, text only: an OnGUI label or box is written out when its text changes.
        internal static void GuiText(string text)
        {
            if (guiTextAt == guiTexts.Count) guiTexts.Add(null);
            if (guiTexts[guiTextAt] != text) Console.WriteLine("GUI: " + (guiTexts[guiTextAt] = text));
            guiTextAt++;
        }
        // The live objects that GameObject.Find would find, in the order they were made.
        public static IEnumerable<GameObject> FindAll(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            foreach (var g in objects.ToList())
            {
                if (g.name != parts[0] || !g.Alive || name.StartsWith("/") && g.transform.parentT is not null) continue;
                var t = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts.Skip(1)));
                if (t is not null && t.go.activeInHierarchy) yield return t.go;
            }
        }

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); routines.Clear(); doomed.Clear(); pending.Clear(); Errors.Clear();
            keysPressed.Clear(); keysDown.Clear(); Resources.cache.Clear(); PlayerPrefs.data = null;
            nextScene = guiPressed = guiLabel = null; guiTexts.Clear(); loadedLevel = ""; QuitRequested = false;
            FrameCount = 0; fixedAcc = 0; Time.time = Time.deltaTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
        }

        public static void Run(float seconds, float dt = 1f / 30)
        {
            for (int i = (int)Math.Ceiling(seconds / dt - 1e-3); i > 0; i--) Frame(dt);
        }

        public static void Frame(float dt = 1f / 30)
        {
            if (pending.Count > 0) { try { Task.WaitAll(pending.ToArray(), 60000); } catch (AggregateException) { } pending.RemoveAll(t => t.IsCompleted); }
            FrameCount++;
            // Time.realtimeSinceStartup advances by the simulated dt like the other clocks, unlike
            // Unity, where it follows the real wall clock.
            Time.deltaTime = dt; Time.time += dt; Time.realtimeSinceStartup += dt; Time.timeSinceLevelLoad += dt;
            if (nextScene != null) { var n = nextScene; nextScene = null; Load(n); }
            keysDown.UnionWith(keysPressed); keysPressed.Clear();
            var live = behaviours.ToList();
            foreach (var m in live) if (Runnable(m)) EnsureStarted(m);
            // FixedUpdate runs once for every whole 0.02 s of accumulated time, with no cap on
            // steps per frame, so a long dt runs many steps; Unity limits this with its maximum
            // allowed timestep.
            for (fixedAcc += dt; fixedAcc >= 0.02f; fixedAcc -= 0.02f)
            {
                Time.deltaTime = 0.02f;
                foreach (var m in live) if (Runnable(m)) Call(m, "FixedUpdate");
            }
            Time.deltaTime = dt;
            foreach (var m in live) if (Runnable(m)) { EnsureStarted(m); Call(m, "Update"); }
            // A coroutine ends only if its owner is destroyed or inactive when this pass runs, so
            // one that is deactivated and reactivated in between keeps going; Unity stops it at
            // deactivation.
            foreach (var c in routines.ToList())
                if (!c.done && c.frame != FrameCount && (!c.owner || !c.owner.go.activeInHierarchy)) c.done = true;
                else if (!c.done && c.frame != FrameCount && Ready(c)) Step(c);
            routines.RemoveAll(c => c.done);
            foreach (var m in live) if (Runnable(m)) Call(m, "LateUpdate");
            guiLabel = guiPressed; guiPressed = null; guiIndex = guiPressedIndex; guiCount = guiTextAt = 0;
            // OnGUI runs once per frame here, and only after Start; Unity may call it several
            // times a frame, once per GUI event.
            foreach (var m in behaviours.ToList()) if (Runnable(m) && m.started) Call(m, "OnGUI");
            guiLabel = null; keysDown.Clear();
            // A queued destroy takes effect only at the end of a frame whose time has reached its
            // due time, after OnGUI; Unity carries out Destroy after the current Update loop,
            // before rendering.
            foreach (var d in doomed.ToList()) if (d.due <= Time.time) { doomed.Remove(d); DestroyNow(d.obj); }
        }

        static bool Runnable(MonoBehaviour m) => m.Alive && m.enabledField && m.awoken && m.go.activeInHierarchy;
        static void EnsureStarted(MonoBehaviour m) { if (!m.started) { m.started = true; Call(m, "Start"); } }

        static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Console.WriteLine($"Scene '{name}' couldn't be loaded: it is not registered"); return; }
            foreach (var g in objects.Where(g => g.transform.parentT is null && !g.persistent).ToList()) DestroyNow(g);
            loadedLevel = name; Time.timeSinceLevelLoad = 0;
            Batch(build, true);
        }

        internal static void Batch(Action build, bool fill)
        {
            var prev = batch; var list = batch = new List<MonoBehaviour>();
            try
            {
                build();
                if (fill) for (int i = 0; i < list.Count; i++) if (!list[i].filled) Placeholders.Fill(list[i], 0, new HashSet<Type> { list[i].GetType() });
            }
            catch (Exception e) { Report(e, "scene build"); }
            finally { batch = prev; }
            foreach (var m in list) Wake(m);
        }

        internal static Component Create(Type t) => (Component)Activator.CreateInstance(t, true);
        internal static void Added(Component c)
        {
            if (c is not MonoBehaviour m || c.go.transform.root.go.prefab) return;
            behaviours.Add(m);
            if (batch != null) batch.Add(m); else Wake(m);
        }
        static void Wake(MonoBehaviour m)
        {
            if (!m.Alive || !m.go.activeInHierarchy) return;
            if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
            if (m.enabledField && m.Alive && m.go.activeInHierarchy) Call(m, "OnEnable");
        }
        internal static void Enable(MonoBehaviour m) => Wake(m);

        internal static void ChangeActivation(GameObject g, Action change)
        {
            var tree = g.Tree().ToList();
            var before = tree.Select(x => x.activeInHierarchy).ToList();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                if (before[i] == tree[i].activeInHierarchy) continue;
                foreach (var m in tree[i].comps.OfType<MonoBehaviour>().ToList())
                    if (before[i]) { if (m.awoken && m.enabledField) Call(m, "OnDisable"); }
                    else if (batch != null) { if (!batch.Contains(m)) batch.Add(m); }
                    else Wake(m);
            }
        }

        public static void Destroy(Object obj, float t) { if (obj is not null) doomed.Add((obj, Time.time + t)); }
        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is silently ignored here; Unity logs an error instead.
            if (obj is null || obj.destroyed || obj is Transform) return;
            if (obj is GameObject g)
            {
                var tree = g.Tree().ToList();
                foreach (var x in tree) foreach (var m in x.comps.OfType<MonoBehaviour>().ToList())
                        if (m.awoken && m.enabledField && x.activeInHierarchy) Call(m, "OnDisable");
                foreach (var x in tree) foreach (var m in x.comps.OfType<MonoBehaviour>().ToList()) if (m.awoken) Call(m, "OnDestroy");
                foreach (var x in tree)
                {
                    x.destroyed = true; objects.Remove(x);
                    foreach (var c in x.comps) { c.destroyed = true; if (c is MonoBehaviour m) behaviours.Remove(m); }
                }
                g.transform.parentT?.kids.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m && m.awoken)
                {
                    if (m.enabledField && m.go.activeInHierarchy) Call(m, "OnDisable");
                    Call(m, "OnDestroy");
                }
                c.go?.comps.Remove(c); c.destroyed = true;
                if (c is MonoBehaviour b) behaviours.Remove(b);
            }
            else obj.destroyed = true;
        }

        internal static void Quit()
        {
            QuitRequested = true;
            // Only OnApplicationQuit is sent and nothing is destroyed, so the OnDisable and
            // OnDestroy calls that Unity makes as the player shuts down don't follow.
            foreach (var m in behaviours.ToList()) if (Runnable(m)) Call(m, "OnApplicationQuit");
        }

        static MethodInfo[] Methods(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var r)) return r;
            var list = new List<MethodInfo>();
            for (var b = t; b != null && b.Assembly != typeof(EngineHost).Assembly; b = b.BaseType)
                list.AddRange(b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && x.GetParameters().Length <= 1));
            return methods[(t, name)] = list.ToArray();
        }

        internal static bool Invoke(Component target, string name, object value, bool withValue, out object result)
        {
            result = null;
            var all = Methods(target.GetType(), name);
            var zero = all.FirstOrDefault(x => x.GetParameters().Length == 0);
            var one = all.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
            var mi = !withValue ? zero : value == null ? zero ?? one : one ?? zero;
            if (mi == null) return false;
            try { result = mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 1 ? new[] { value } : null, null); }
            catch (Exception e) { Report(e, target.GetType().Name + "." + name); }
            return true;
        }

        internal static void Call(MonoBehaviour m, string name, object arg = null)
        {
            if (Invoke(m, name, arg, arg != null, out var r) && r is IEnumerator e) StartCoroutine(m, e, name);
        }

        internal static void Send(GameObject[] targets, string name, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var g in targets.Where(g => g.activeInHierarchy))
                foreach (var c in g.comps.OfType<MonoBehaviour>().ToList())
                    if (Invoke(c, name, value, true, out var r)) { found = true; if (r is IEnumerator e) StartCoroutine(c, e, name); }
            if (!found && options == SendMessageOptions.RequireReceiver) Console.WriteLine($"SendMessage {name} has no receiver!");
        }

        static void Report(Exception e, string where) { Errors.Add(e); Console.WriteLine($"Exception in {where}: {e}"); }

        internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator e, string method)
        {
            if (!m || !m.go.activeInHierarchy) { Console.WriteLine($"Coroutine couldn't be started because the game object '{m?.name}' is inactive!"); return null; }
            var c = new Coroutine { owner = m, method = method ?? e.GetType().Name };
            c.stack.Push(e); routines.Add(c); Step(c);
            return c;
        }

        static bool Ready(Coroutine c) => c.wait switch
        {
            WaitForSeconds _ => Time.time >= c.until,
            WWW w => w.isDone,
            Coroutine o => o.done,
            _ => true
        };

        static void Step(Coroutine c)
        {
            c.frame = FrameCount;
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Report(ex, "coroutine " + c.owner.GetType().Name + "." + c.method); c.done = true; return; }
                if (!moved) { c.stack.Pop(); c.done = c.stack.Count == 0; continue; }
                c.wait = e.Current;
                if (c.wait is IEnumerator inner) { c.stack.Push(inner); continue; }
                if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        internal static bool IsNamed(Type t, string name)
        {
            for (; t != null; t = t.BaseType) if (t.Name == name || t.FullName == name) return true;
            return false;
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .Where(x => x.FullName == name || x.Name == name).OrderBy(x => x.FullName == name ? 0 : 1).FirstOrDefault();
            if (t != null) types[name] = t;
            return t;
        }
    }
}
