// Stand-in for Unity's player loop (UnityEngine is not here): the host-driven frame, messages by name, destruction, coroutines, Invoke, scene loads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static bool inEndOfFrame;
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, bool unload)> sceneQueue = new List<(string, LoadSceneMode, AsyncOperation, bool)>();
        static readonly List<string> loadedScenes = new List<string>();
        internal static string sceneForNew = "";

        class Invocation { public MonoBehaviour owner; public string name; public double at; public float repeat; }

        // Unity's main-thread context: what other threads post to it (a task continued on the main thread) runs at the start of the next frame.
        sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback d, object state)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
            internal void Run() { while (posted.TryDequeue(out var p)) p.d(p.state); }
        }
        static readonly MainThreadContext mainContext = new MainThreadContext();

        // The scene builder: called with the scene name after the old scene's objects are gone.
        public static Action<string> SceneBuilder = DefaultSceneBuilder;
        // Called after each scene load with the scene's name.
        public static event Action<string> SceneChanged;
        public static string CurrentScene { get; private set; } = "";
        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> RootObjects => objects.Where(g => g.transform.parentRaw is null).ToList();

        static bool referencesLoaded;
        static readonly Dictionary<(string, Type), Type> typeCache = new Dictionary<(string, Type), Type>();

        // A concrete type named name deriving from baseType, across the loaded assemblies (and those they reference).
        public static Type FindProjectType(string name, Type baseType)
        {
            if (typeCache.TryGetValue((name, baseType), out var hit)) return hit;
            return typeCache[(name, baseType)] = Search(name, baseType);
        }

        static Type Search(string name, Type baseType)
        {
            if (!referencesLoaded) { referencesLoaded = true; LoadReferences(); }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    if (t.Name == name && baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) return t;
            }
            return null;
        }

        static void LoadReferences()
        {
            var seen = new HashSet<string>();
            var todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (todo.Count > 0)
                foreach (var r in todo.Dequeue().GetReferencedAssemblies())
                    if (seen.Add(r.FullName) && !r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft"))
                        try { todo.Enqueue(Assembly.Load(r)); } catch (Exception) { }
        }

        internal static void DefaultSceneBuilder(string scene)
        {
            Placeholders.Create(scene, FindProjectType(scene, typeof(MonoBehaviour)), false);
        }

        // Loads a scene now: the old scene's objects go (but DontDestroyOnLoad ones), then SceneBuilder builds the new one.
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in RootObjects) if (!g.keepOnLoad) DestroyNow(g);
                loadedScenes.Clear();
                CurrentScene = name;
            }
            loadedScenes.Add(name);
            var was = sceneForNew;
            sceneForNew = name;
            try { SceneBuilder?.Invoke(name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { sceneForNew = mode == LoadSceneMode.Single ? name : was; }
            SceneChanged?.Invoke(name);
        }

        internal static void UnloadScene(string name)
        {
            foreach (var g in RootObjects) if (g.sceneName == name && !g.keepOnLoad) DestroyNow(g);
            loadedScenes.Remove(name);
        }

        internal static bool IsLoaded(string name) => loadedScenes.Contains(name);
        internal static void RequestScene(string name, LoadSceneMode mode, AsyncOperation op, bool unload) => sceneQueue.Add((name, mode, op, unload));

        static void ProcessScenes()
        {
            while (sceneQueue.Count > 0)
            {
                var r = sceneQueue[0];
                if (r.op != null && !r.op.allowSceneActivation) return;
                sceneQueue.RemoveAt(0);
                if (r.unload) UnloadScene(r.name); else LoadScene(r.name, r.mode);
                if (r.op == null) continue;
                r.op.done = true;
                // a coroutine waiting on the load goes on in the frame it completes, before the new scene's Start
                foreach (var co in coroutines.ToArray())
                    if (!co.done && co.wait == r.op) Advance(co);
            }
        }

        // One touch of the screen: it begins in one frame and ends in the next.
        public static void Touch(Vector2 position, float deltaTime = 1f / 60f)
        {
            foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                Input.current = new[] { new Touch { position = position, phase = phase } };
                Step(deltaTime);
            }
            Input.current = Array.Empty<Touch>();
        }

        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            SynchronizationContext.SetSynchronizationContext(mainContext);
            mainContext.Run();
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Message(mb, "Start"); }
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) Message(mb, "Update");
            RunInvokes();
            RunCoroutines();
            Animator.Tick(Time.deltaTime);
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) Message(mb, "LateUpdate");
            inEndOfFrame = true;
            RunCoroutines();
            inEndOfFrame = false;
            ProcessDestroys();
            ProcessScenes();
        }

        internal static void Register(GameObject g) => objects.Add(g);
        internal static int RootIndex(Transform t) => objects.Where(g => g.transform.parentRaw is null).ToList().IndexOf(t.gameObject);

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var g in objects.ToList())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToList()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject Find(string name)
        {
            var live = objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();
            if (!name.Contains('/')) return live.FirstOrDefault(g => g.name == name);
            var rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (var g in live)
            {
                if (g.name != parts[0] || (rooted && !(g.transform.parentRaw is null))) continue;
                var t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
                if (!(t is null) && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // ---- messages ----
        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters));
            return methodCache[(type, name)] = list.ToArray();
        }

        static bool TryArg(object arg, Type p, out object value)
        {
            value = arg;
            if (arg == null) { value = p.IsValueType ? Activator.CreateInstance(p) : null; return true; }
            if (p.IsInstanceOfType(arg)) return true;
            if (arg is string name && (p == typeof(GameObject) || typeof(Component).IsAssignableFrom(p)))
            {
                // The host's argument names an object (a tab or slot the player touched): the active object of that name or path.
                var go = GameObject.Find(name);
                value = go == null ? null : p == typeof(GameObject) ? go : (object)go.GetComponent(p);
                return value != null;
            }
            if (arg is string s)
            {
                try
                {
                    value = p.IsEnum ? Enum.Parse(p, s, true) : Convert.ChangeType(s, p, System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception) { }
            }
            return false;
        }

        // Calls a method by name on target (any access, inherited), with an optional argument; found tells whether one was there.
        internal static object CallMethod(object target, string name, object arg, bool hasArg, out bool found)
        {
            found = false;
            MethodInfo pick = null; object[] args = null;
            var ms = Methods(target.GetType(), name);
            if (hasArg && arg != null)
                foreach (var m in ms)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && TryArg(arg, ps[0].ParameterType, out var v)) { pick = m; args = new[] { v }; break; }
                }
            if (pick == null) pick = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (pick == null && hasArg)
                foreach (var m in ms)
                    if (TryArg(null, m.GetParameters()[0].ParameterType, out var v)) { pick = m; args = new[] { v }; break; }
            if (pick == null) return null;
            found = true;
            try { return pick.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static bool Message(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            var r = CallMethod(mb, name, arg, hasArg, out bool found);
            if (r is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e, name);
            return found;
        }

        internal static bool SendMessage(GameObject g, string name, object value)
        {
            if (g.destroyed || !g.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) any |= Message(mb, name, value, true);
            return any;
        }

        // An animation event: its function on each behaviour of g, given the event's parameter of the type that it takes.
        internal static void SendEvent(GameObject g, AnimationEvent e)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Methods(mb.GetType(), e.functionName).FirstOrDefault() is MethodInfo m)
                {
                    var p = m.GetParameters().FirstOrDefault()?.ParameterType;
                    var arg = p == typeof(float) ? e.floatParameter : p == typeof(int) ? e.intParameter : p == typeof(string) ? e.stringParameter : p == typeof(AnimationEvent) ? e : (object)null;
                    Message(mb, e.functionName, arg, p != null);
                }
        }

        // ---- life cycle ----
        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Message(mb, "Awake");
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.enableSent || mb.destroyed || !mb.isActiveAndEnabled) return;
            mb.enableSent = true;
            Message(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Message(mb, "OnDisable");
        }

        internal static void Track(Component c)
        {
            if (c is MonoBehaviour mb && !c.gameObject.isAsset) behaviours.Add(mb);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.isAsset) return;
            behaviours.Add(mb);
            if (!c.gameObject.activeInHierarchy) return;
            Awake(mb);
            Enable(mb);
        }

        internal static void Activate(IEnumerable<GameObject> roots)
        {
            foreach (var g in roots.SelectMany(r => r.SelfAndDescendants(true)).ToList())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) { Awake(mb); Enable(mb); }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset) return;
            if (nowActive) { Activate(new[] { go }); return; }
            foreach (var g in go.SelfAndDescendants(true).ToList())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        if (!g.activeInHierarchy) StopCoroutines(mb, x => true);
                    }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject == null || b.gameObject.isAsset || !mb.awoken) return;
            if (mb.enabled) Enable(mb); else Disable(mb);
        }

        // ---- destruction ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroy.Add((obj, Time.now + t));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroy.Where(p => Due(p.at)).ToList();
                if (due.Count == 0) return;
                pendingDestroy.RemoveAll(p => Due(p.at));
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        static void Gone(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => (object)i.owner == mb);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.SelfAndDescendants(true).ToList();
                if (!go.isAsset)
                {
                    foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
                    foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Message(mb, "OnDestroy");
                }
                if (go.destroyed) return;
                go.transform.parentRaw?.children.Remove(go.transform);
                go.transform.parentRaw = null;
                foreach (var g in all)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (var c in g.components) Gone(c);
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && !c.gameObject.isAsset)
                {
                    Disable(mb);
                    if (mb.awoken) Message(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                Gone(c);
            }
            else obj.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.gameObject.isAsset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; co.stack.Clear(); }
                if (co.done) return;
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.readyFrame = y is WaitForEndOfFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                if (y is WaitForSeconds w) co.resumeAt = Time.now + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.readyFrame) return false;
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return inEndOfFrame;
                case WaitForSeconds _: return !inEndOfFrame && Due(co.resumeAt);
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return !inEndOfFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co)) Advance(co);
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
            => invokes.Add(new Invocation { owner = owner, name = name, at = Time.now + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string name)
            => invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));
        internal static bool IsInvoking(MonoBehaviour owner, string name)
            => invokes.Any(i => i.owner == (object)owner && (name == null || i.name == name));

        static bool Due(double at) => at <= Time.now + 1e-6;

        static void RunInvokes()
        {
            foreach (var inv in invokes.OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(inv) || !Due(inv.at)) continue;
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0f) inv.at += inv.repeat; else invokes.Remove(inv);
                CallMethod(inv.owner, inv.name, null, false, out bool found);
                if (!found) Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.name} couldn't be called.");
            }
        }
    }
}
