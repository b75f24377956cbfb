// Engine stand-in: the running world (frame loop, life-cycle messages, coroutines, Invoke, deferred
// Destroy, Instantiate, scene loading), Time, SceneManager and the host API (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal class PendingInvoke { public MonoBehaviour owner; public string method; public double due; }
        class PendingDestroy { public Object target; public double due; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static string pendingScene, loadedScene = "";
        internal static bool Building;
        internal static double time, unscaledTime, levelStart;
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // ---- enumeration ----
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (var r in roots.ToArray()) foreach (var go in Walk(r, false)) yield return go;
        }
        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go.destroyed || (!includeInactive && !go.active)) yield break;
            yield return go;
            foreach (var c in go.transform.children.ToArray())
                foreach (var g in Walk(c.gameObject, includeInactive)) yield return g;
        }
        internal static IEnumerable<Component> ActiveComponents()
        {
            foreach (var go in ActiveObjects())
                foreach (var c in go.components.ToArray()) if (!c.destroyed) yield return c;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            methods[(type, name)] = m;
            return m;
        }

        // Calls a message method if the behaviour has it; an exception is logged, as the engine does.
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
        }

        internal static void Report(Exception ex)
        {
            EngineHost.Errors.Add(ex);
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed) return;
            if (b is MonoBehaviour mb && !b.awoken) { b.awoken = true; Call(mb, "Awake"); }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                if (b is MonoBehaviour m2) Call(m2, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            if (b is MonoBehaviour mb) Call(mb, "OnDisable");
        }

        // Wakes every object of an active tree, parents first.
        internal static void WakeTree(GameObject root)
        {
            foreach (var go in Walk(root, false))
                foreach (var c in go.components.ToArray()) if (go.activeInHierarchy) Wake(c);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (!go.inWorld || Building) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) WakeTree(go);
            else if (!now && wasActive)
            {
                foreach (var g in Walk(go, true))
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is Behaviour b) Disable(b);
                        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, methodName = name, Root = routine };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            coroutines.Add(co);
            co.steppedFrame = frame;
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in coroutines.ToArray())
                if (ReferenceEquals(c.owner, owner) && match(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine co)
        {
            co.waitFor = null;
            co.waitUntil = double.NegativeInfinity;
            while (co.stack.Count > 0)
            {
                bool more;
                try { more = co.stack.Peek().MoveNext(); }
                catch (Exception ex) { Report(ex); more = false; co.stack.Clear(); break; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = co.stack.Peek().Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine other) { co.waitFor = other; return; }
                if (y is WaitForSeconds w) { co.realtime = false; co.waitUntil = time + w.seconds - 1e-6; return; }
                if (y is WaitForSecondsRealtime wr) { co.realtime = true; co.waitUntil = unscaledTime + wr.seconds - 1e-6; return; }
                // Any other value, null and WaitForEndOfFrame included, resumes at the next
                // frame's coroutine pass; Unity resumes after WaitForEndOfFrame at the end of the
                // same frame.
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.steppedFrame == frame) continue;
                if (co.owner.destroyed || co.owner.gameObject == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (co.waitFor != null && !co.waitFor.done) continue;
                if ((co.realtime ? unscaledTime : time) < co.waitUntil) continue;
                co.steppedFrame = frame;
                Step(co);
            }
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is GameObject || original is Component)
            {
                GameObject src = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                GameObject copy = Copy(src, map);
                roots.Add(copy);
                foreach (var pair in map) if (pair.Value is Component c) Remap(c, map);
                if (parent != null) copy.transform.SetParentQuiet(parent);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                if (!Building && copy.activeInHierarchy) WakeTree(copy);
                return map[original];
            }
            // Assets are copied field by field, so collections and referenced objects are shared
            // with the original; Unity's Instantiate copies serialized data into a new object.
            var asset = (Object)Clone(original);
            asset.destroyed = false;
            return asset;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object Clone(object o) { return memberwise.Invoke(o, null); }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            roots.Remove(go);
            // Copies keep the source name at every level; Unity appends (Clone) to the name of the
            // instantiated root.
            go.name = src.name;
            go.tag = src.tag;
            go.layer = src.layer;
            go.active = src.active;
            go.components.Clear();
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                // The clone copies every field, private and unserialized ones too; Unity's
                // Instantiate copies only serialized fields, so others start from their
                // initializers there.
                var copy = (Component)Clone(c);
                copy.gameObject = go;
                if (copy is Transform t) { t.children = new List<Transform>(); t.parentTransform = null; }
                if (copy is Behaviour b) { b.awoken = false; b.enabledCalled = false; b.started = false; }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = Copy(child.gameObject, map);
                cc.transform.parentTransform = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        // Points references into the copied tree at the copies (fields, arrays and lists).
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Only fields of Component subclasses, and Object elements of arrays and generic
            // lists, are remapped; references held inside nested classes or structs still point
            // into the original tree, which Unity's serialized copy would remap.
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
                    else if (v is Array a && !(v is string) && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) na.SetValue(ne, i);
                        f.SetValue(c, na);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out var ne) ? ne : e);
                        f.SetValue(c, nl);
                    }
                }
            c.OnCloned();
        }

        // ---- Destroy ----
        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null)) return;
            destroys.Add(new PendingDestroy { target = obj, due = time + delay - 1e-6 });
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) { go.active = false; ActivationChanged(go, true); }
                foreach (var g in Walk(go, true))
                {
                    foreach (var c in g.components)
                    {
                        // OnDestroy is called on every MonoBehaviour of the tree, even one never
                        // awoken; Unity calls it only on objects that were once active.
                        if (c is MonoBehaviour mb) { Call(mb, "OnDestroy"); StopCoroutines(mb, x => true); }
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                roots.Remove(go);
                invokes.RemoveAll(i => i.owner.destroyed);
            }
            else if (obj is Component comp)
            {
                if (comp is Behaviour b) Disable(b);
                if (comp is MonoBehaviour mb) { Call(mb, "OnDestroy"); StopCoroutines(mb, x => true); }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                invokes.RemoveAll(i => i.owner.destroyed);
            }
            else obj.destroyed = true;
        }

        // ---- scenes ----
        internal static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (var r in roots.ToArray()) if (!r.kept) DestroyNow(r);
            destroys.RemoveAll(d => d.target.destroyed);
            loadedScene = name;
            levelStart = time;
            Building = true;
            try { build(); }
            finally { Building = false; }
            foreach (var r in roots.ToArray()) if (r.activeInHierarchy) WakeTree(r);
        }

        // ---- the frame ----
        internal static void Frame(float dt)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            // deltaTime is not clamped here; Unity limits it by Time.maximumDeltaTime.
            Time.deltaTime = dt * Time.timeScale;
            // smoothDeltaTime is just this frame's deltaTime; Unity averages it over recent
            // frames.
            Time.smoothDeltaTime = Time.deltaTime;
            time += Time.deltaTime;
            unscaledTime += dt;
            Input.BeginFrame();

            var behaviours = new List<MonoBehaviour>();
            foreach (var c in ActiveComponents()) if (c is MonoBehaviour mb) behaviours.Add(mb);
            foreach (var mb in behaviours)
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update");

            RunCoroutines();
            foreach (var inv in invokes.ToArray())
            {
                if (inv.due > time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method);
            }
            foreach (var mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "LateUpdate");
            foreach (var c in ActiveComponents())
                if (!(c is Behaviour b) || b.enabled) c.EngineUpdate();
            // Physics.Step is called once a frame, after LateUpdate; Unity runs physics at
            // fixedDeltaTime intervals, zero or more times a frame, before Update.
            Physics.Step();
            // OnGUI is called once a frame here; Unity can call it several times a frame, once per
            // GUI event.
            foreach (var mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "OnGUI");

            foreach (var d in destroys.ToArray())
                if (d.due <= time) { destroys.Remove(d); DestroyNow(d.target); }
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadScene(next);
            }
        }

        internal static void Reset()
        {
            foreach (var r in roots.ToArray())
                foreach (var g in Walk(r, true)) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingScene = null;
            loadedScene = "";
            time = unscaledTime = levelStart = 0;
            frame = 0;
            Time.timeScale = 1;
            Time.deltaTime = Time.unscaledDeltaTime = Time.smoothDeltaTime = 0;
        }
    }

    internal static class TransformExtensions
    {
        // Parents a fresh copy without activation messages (it is woken afterwards).
        internal static void SetParentQuiet(this Transform t, Transform parent)
        {
            World.roots.Remove(t.gameObject);
            t.parentTransform = parent;
            parent.children.Add(t);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float time { get { return (float)World.time; } }
        public static float unscaledTime { get { return (float)World.unscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(World.time - World.levelStart); } }
        public static int frameCount { get { return World.frame; } }
    }

    // What the host (the example and the tests) uses to build scenes and drive frames.
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void RegisterScene(string name, Action build)
        {
            if (!World.scenes.ContainsKey(name)) World.sceneOrder.Add(name);
            World.scenes[name] = build;
        }
        public static void LoadSceneNow(string name) { World.LoadScene(name); }
        public static void Frame(float dt) { World.Frame(dt); }
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) World.Frame(FrameTime);
        }
        public static bool Building { get { return World.Building; } }
        public static IEnumerable<GameObject> Roots { get { return World.roots.ToArray(); } }
        public static string LoadedScene { get { return World.loadedScene; } }

        // Takes an object and its children out of the scene: a prefab is only copied by Instantiate.
        public static GameObject MakePrefab(GameObject go)
        {
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            go.transform.parentTransform = null;
            World.roots.Remove(go);
            foreach (var g in World.Walk(go, true)) g.inWorld = false;
            return go;
        }

        public static void Reset()
        {
            World.Reset();
            Errors.Clear();
            PlayerPrefs.Clear();
            Input.Clear();
            Physics.Clear();
            Application.persistentDataPath = null;
            Application.quitRequested = false;
        }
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
        // Loads at the end of the frame, through the builder that the host registered.
        public static void LoadScene(string sceneName) { World.pendingScene = sceneName; }
        /// <summary>
        /// Build indices are the order in which scenes were first registered with
        /// EngineHost.RegisterScene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { World.pendingScene = World.sceneOrder[sceneBuildIndex]; }
        public static Scene GetActiveScene() { return new Scene { name = World.loadedScene }; }
    }
}

namespace UnityEngine
{
    public static partial class Application
    {
        public static string loadedLevelName { get { return World.loadedScene; } }
    }
}
