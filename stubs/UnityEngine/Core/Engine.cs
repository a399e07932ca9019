// Stand-in for Unity's engine (UnityEngine): the in-memory player: objects, lifecycle messages, coroutines, Invoke, destroy queue, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class SceneInfo { public int handle; public string name; public int index; }
        internal const int DontDestroyHandle = -1;

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> s_destroyQueue = new List<(Object, float)>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_loads = new List<(string, LoadSceneMode, AsyncOperation)>();
        internal static readonly List<string> s_sceneNames = new List<string>();
        internal static readonly Dictionary<string, Action> s_sceneBuilds = new Dictionary<string, Action>();
        internal static readonly List<SceneInfo> s_loaded = new List<SceneInfo>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static int s_nextHandle = 1;
        static bool s_endPhase;
        internal static int ActiveSceneHandle = NewScene("", -1).handle;

        sealed class Invocation { public MonoBehaviour mb; public string method; public float at; }

        // ---- roots and lookup
        // lists of engine objects compare by reference: a destroyed object equals null and every other destroyed object
        internal static int RefIndex<T>(List<T> list, T item) where T : class => list.FindIndex(e => ReferenceEquals(e, item));
        internal static void RefRemove<T>(List<T> list, T item) where T : class { int i = RefIndex(list, item); if (i >= 0) list.RemoveAt(i); }
        internal static void AddRoot(GameObject go) { if (RefIndex(s_roots, go) < 0) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => RefRemove(s_roots, go);
        static bool Loaded(int handle) => handle == DontDestroyHandle || s_loaded.Any(s => s.handle == handle);
        internal static IEnumerable<GameObject> SceneRoots() => s_roots.Where(g => !g.m_destroyed && !g.m_asset && Loaded(g.m_scene)).ToArray();
        internal static IEnumerable<GameObject> SceneRoots(int handle) => SceneRoots().Where(g => g.m_scene == handle);
        internal static int RootIndex(GameObject go) => RefIndex(SceneRoots(go.m_scene).ToList(), go);
        internal static void SetRootIndex(GameObject go, int index)
        {
            var same = SceneRoots(go.m_scene).Where(g => g != go).ToList();
            RemoveRoot(go);
            int at = index >= same.Count ? s_roots.Count : RefIndex(s_roots, same[Math.Max(0, index)]);
            s_roots.Insert(at < 0 ? s_roots.Count : at, go);
        }
        internal static IEnumerable<GameObject> AllObjects(bool includeInactive) =>
            SceneRoots().SelectMany(r => r.Subtree()).Where(g => !g.m_destroyed && (includeInactive || g.activeInHierarchy));
        internal static IEnumerable<Object> FindObjects(Type type) =>
            type == typeof(GameObject) ? AllObjects(false).Cast<Object>()
            : AllObjects(false).SelectMany(g => g.m_components).Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).Cast<Object>();

        internal static Type FindType(string name)
        {
            if (s_types.TryGetValue(name, out var t)) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name, false);
                if (t != null) break;
            }
            if (t == null)
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] ts;
                    try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                    t = ts.FirstOrDefault(x => x.Name == name);
                    if (t != null) break;
                }
            return s_types[name] = t;
        }

        // ---- messages
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (s_methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters && !x.IsGenericMethodDefinition);
            return s_methods[key] = m;
        }
        internal static void Send(Object target, string message)
        {
            var m = FindMethod(target.GetType(), message, 0);
            if (m == null) return;
            try
            {
                var r = m.Invoke(target, null);
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // including Awake and Update. Unity runs only some messages, such as Start, as
                // coroutines, and Awake cannot be one.
                if (r is IEnumerator e && target is MonoBehaviour mb && !mb.m_destroyed && mb.m_go.IsLive) Start(mb, e, message);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }
        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (var mb in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                var m = FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
                if (m == null || mb.m_destroyed) continue;
                any = true;
                try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
            return any;
        }

        // ---- components and activation
        internal static Component AddComponent(GameObject go, Type type, int depth, List<Type> chain)
        {
            if (go == null || go.m_destroyed) throw new NullReferenceException("The GameObject has been destroyed");
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform)) return go.transform as RectTransform ?? ToRect(go);
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add '" + type.Name + "' to " + go.name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null) AddComponent(go, req, depth, chain);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = go;
            go.m_components.Add(c);
            if (c is MonoBehaviour mb) s_behaviours.Add(mb);
            Placeholders.Fill(c, depth, chain);
            if (go.IsLive && !c.m_destroyed)
            {
                c.m_awoken = true;
                if (c is MonoBehaviour b)
                {
                    Send(b, "Awake");
                    if (b.m_enabled && go.IsLive && !b.m_destroyed) Send(b, "OnEnable");
                }
            }
            return c;
        }
        static RectTransform ToRect(GameObject go)
        {
            var old = go.m_transform;
            var rt = new RectTransform { m_go = go, m_parent = old.m_parent };
            rt.m_localPosition = old.m_localPosition; rt.m_localRotation = old.m_localRotation; rt.m_localScale = old.m_localScale;
            if (old.m_parent != null) old.m_parent.m_children[RefIndex(old.m_parent.m_children, old)] = rt;
            rt.m_children.AddRange(old.m_children);
            foreach (var ch in rt.m_children) ch.m_parent = rt;
            go.m_transform = rt;
            go.m_components[RefIndex(go.m_components, old)] = rt;
            old.m_destroyed = true;
            return rt;
        }
        internal static void Track(MonoBehaviour mb) => s_behaviours.Add(mb);
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c.m_destroyed || !go.IsLive) continue;
                bool first = !c.m_awoken;
                c.m_awoken = true;
                if (!(c is MonoBehaviour mb)) continue;
                if (first) Send(mb, "Awake");
                if (mb.m_enabled && go.IsLive && !mb.m_destroyed) Send(mb, "OnEnable");
            }
            foreach (var ch in go.transform.m_children.ToArray())
                if (ch.m_go.m_activeSelf && ch.m_go.IsLive) Activate(ch.m_go);
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                if (mb.m_awoken && mb.m_enabled) Send(mb, "OnDisable");
                mb.StopAllCoroutines();
            }
            foreach (var ch in go.transform.m_children.ToArray())
                if (ch.m_go.m_activeSelf) Deactivate(ch.m_go);
        }

        // ---- destroy
        internal static void QueueDestroy(Object obj, float delay) => s_destroyQueue.Add((obj, Time.time + delay));
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.IsLive) Deactivate(go);
                    var all = go.Subtree().ToArray();
                    foreach (var g in all)
                        foreach (var mb in g.m_components.OfType<MonoBehaviour>().ToArray())
                            if (mb.m_awoken && !mb.m_destroyed) Send(mb, "OnDestroy");
                    if (go.transform.m_parent != null) RefRemove(go.transform.m_parent.m_children, go.transform);
                    else RemoveRoot(go);
                    foreach (var g in all)
                    {
                        foreach (var c in g.m_components) { c.m_destroyed = true; if (c is MonoBehaviour mb) Forget(mb); }
                        g.m_destroyed = true;
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component comp:
                    if (comp is MonoBehaviour b)
                    {
                        if (b.m_awoken && b.m_enabled && b.m_go.IsLive) Send(b, "OnDisable");
                        if (b.m_awoken) Send(b, "OnDestroy");
                        Forget(b);
                    }
                    RefRemove(comp.m_go.m_components, comp);
                    comp.m_destroyed = true;
                    break;
                case ScriptableObject so:
                    Send(so, "OnDisable");
                    Send(so, "OnDestroy");
                    so.m_destroyed = true;
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }
        static void Forget(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            s_invokes.RemoveAll(i => i.mb == mb);
        }
        internal static void DontDestroy(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.m_parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_scene = DontDestroyHandle;
        }

        // ---- coroutines
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
            co.m_stack.Push(routine);
            owner.m_coroutines.Add(co);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void Stop(Coroutine co) => Finish(co);
        static void Finish(Coroutine co)
        {
            if (co.m_done) return;
            co.m_done = true;
            co.m_owner.m_coroutines.Remove(co);
            s_coroutines.Remove(co);
            foreach (var w in s_coroutines.Where(w => w.m_wait == co).ToArray()) if (!w.m_done) Step(w);
        }
        static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                var top = co.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_done) return;
                if (!more)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator e2) { co.m_stack.Push(e2); continue; }
                if (y is Coroutine c && c.m_done) continue;
                co.m_wait = y;
                co.m_readyFrame = y is WaitForEndOfFrame && !s_endPhase ? Time.frameCount : Time.frameCount + 1;
                if (y is WaitForSeconds w) co.m_resumeAt = Time.time + w.m_seconds;
                return;
            }
        }
        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.m_readyFrame) return false;
            switch (co.m_wait)
            {
                case WaitForEndOfFrame _: return s_endPhase;
                case WaitForSeconds _: return !s_endPhase && Time.time >= co.m_resumeAt - 1E-05f;
                case Coroutine c: return c.m_done;
                case AsyncOperation op: return !s_endPhase && op.isDone;
                default: return !s_endPhase;
            }
        }
        static void RunCoroutines()
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed) { Finish(co); continue; }
                if (co.m_owner.m_go.IsLive && Ready(co)) Step(co);
            }
        }

        // ---- Invoke
        internal static void AddInvoke(MonoBehaviour mb, string method, float time) =>
            s_invokes.Add(new Invocation { mb = mb, method = method, at = Time.time + time });
        internal static void CancelInvoke(MonoBehaviour mb, string method) => s_invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var i in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(i) || Time.time < i.at) continue;
                s_invokes.Remove(i);
                if (i.mb.m_destroyed) continue;
                if (FindMethod(i.mb.GetType(), i.method, 0) == null) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.method + " couldn't be called.");
                else Send(i.mb, i.method);
            }
        }

        // ---- scenes
        internal static SceneInfo NewScene(string name, int index)
        {
            var s = new SceneInfo { handle = s_nextHandle++, name = name, index = index };
            s_loaded.Add(s);
            return s;
        }
        internal static SceneInfo Info(int handle) => handle == DontDestroyHandle ? new SceneInfo { handle = handle, name = "DontDestroyOnLoad", index = -1 } : s_loaded.FirstOrDefault(s => s.handle == handle);
        internal static void QueueLoad(string name, LoadSceneMode mode, AsyncOperation op) => s_loads.Add((name, mode, op));
        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            if (name == null || !s_sceneBuilds.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var r in s_roots.Where(g => g.m_scene != DontDestroyHandle && !g.m_asset && !g.m_destroyed).ToArray()) DestroyNow(r);
                s_roots.RemoveAll(g => g.m_scene != DontDestroyHandle && !g.m_asset);
                s_loaded.Clear();
            }
            var scene = NewScene(name, s_sceneNames.IndexOf(name));
            int previous = ActiveSceneHandle;
            ActiveSceneHandle = scene.handle;
            try { build(); }
            finally { if (mode == LoadSceneMode.Additive) ActiveSceneHandle = previous; }
        }

        // ---- the frame
        internal static void Frame(float step)
        {
            // Time here moves only by the step the caller passes, never by the wall clock.
            // Unscaled time and realtimeSinceStartup grow by that same step, while in Unity they
            // follow the real elapsed time.
            Time.frameCount++;
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += step;
            Time.realtimeSinceStartup += step;
            s_endPhase = false;
            WebFetch.Poll(step);
            RunStarts();
            // Nothing like Unity's Time.maximumDeltaTime caps this catch-up, so one long step runs
            // every fixed step that fits. For example, a 1 s step with fixedDeltaTime 0.02 runs
            // about fifty FixedUpdates in a single frame.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
            }
            Each("Update");
            Animator.StepMachines(Time.deltaTime);
            RunInvokes();
            RunCoroutines();
            Each("LateUpdate");
            s_endPhase = true;
            RunCoroutines();
            s_endPhase = false;
            foreach (var d in s_destroyQueue.Where(d => d.at <= Time.time).ToArray())
            {
                s_destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            foreach (var l in s_loads.ToArray())
            {
                if (l.op != null && !l.op.allowSceneActivation) continue;
                s_loads.Remove(l);
                LoadNow(l.name, l.mode);
                l.op?.Complete();
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var mb in s_behaviours.ToArray())
                    if (!mb.m_started && !mb.m_destroyed && mb.m_awoken && mb.m_enabled && mb.m_go.IsLive)
                    {
                        mb.m_started = true;
                        any = true;
                        Send(mb, "Start");
                    }
            }
        }
        // an application message with its argument to every live, enabled behaviour
        internal static void Broadcast(string message, object value)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_enabled || !mb.m_go.IsLive) continue;
                var m = FindMethod(mb.GetType(), message, 1);
                if (m == null) continue;
                try { m.Invoke(mb, new[] { value }); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
        }
        static void Each(string message)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && !mb.m_destroyed && mb.m_enabled && mb.m_go.IsLive) Send(mb, message);
        }
        internal static void Reset()
        {
            // what an OnDestroy makes on the way (a helper made again on first use) goes too: nothing is left alive and undriven
            while (s_roots.Exists(r => !r.m_destroyed)) foreach (var r in s_roots.ToArray()) if (!r.m_destroyed) DestroyNow(r);
            s_roots.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear(); s_loads.Clear(); s_loaded.Clear();
            WebFetch.Reset();
            Animator.s_Machines.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = Time.fixedTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            ActiveSceneHandle = NewScene("", -1).handle;
        }
    }
}
