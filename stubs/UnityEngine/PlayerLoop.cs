// Stand-in for the Unity engine: the player loop that drives objects, messages, coroutines, time and scenes (a stand-in name, not Unity's).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    // Engine messages of one script type, found on the most derived declaration.
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        public MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnDestroy, OnApplicationQuit;

        public static Messages Of(Type t)
        {
            Messages m;
            if (cache.TryGetValue(t, out m)) return m;
            m = new Messages
            {
                Awake = Find(t, "Awake", 0), OnEnable = Find(t, "OnEnable", 0), OnDisable = Find(t, "OnDisable", 0), Start = Find(t, "Start", 0),
                Update = Find(t, "Update", 0), LateUpdate = Find(t, "LateUpdate", 0), FixedUpdate = Find(t, "FixedUpdate", 0),
                OnDestroy = Find(t, "OnDestroy", 0), OnApplicationQuit = Find(t, "OnApplicationQuit", 0)
            };
            cache[t] = m;
            return m;
        }

        public static MethodInfo Find(Type t, string name, int paramCount)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == paramCount) return mi;
            return null;
        }
    }

    public static class PlayerLoop
    {
        sealed class Invocation { public MonoBehaviour owner; public string method; public double at; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> templates = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> deferredSet = new HashSet<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        internal static string activeScene = "", pendingScene;
        static int buildDepth, templateDepth;

        public static bool RealTime;
        public static bool QuitRequested;
        public static event Action OnReset;
        public static event Action OnFrameEnd;

        // ---- host API ----
        public static void Post(Action a)
        {
            if (a == null) return;
            queue.Enqueue(a);
            lock (workLock) Monitor.PulseAll(workLock);
        }

        // Optional for stand-ins doing work on other threads (e.g. HTTP): BeginWork() before it starts, EndWork(result) to post
        // its result. While work is pending, a simulated (not RealTime) frame waits for it, so callbacks arrive on the next frame.
        public static void BeginWork() { Interlocked.Increment(ref pendingWork); }
        public static void EndWork(Action result)
        {
            if (result != null) queue.Enqueue(result);
            Interlocked.Decrement(ref pendingWork);
            lock (workLock) Monitor.PulseAll(workLock);
        }
        static readonly object workLock = new object();
        static int pendingWork;

        static void WaitForWork()
        {
            var sw = Stopwatch.StartNew();
            lock (workLock)
                while (Volatile.Read(ref pendingWork) > 0 && queue.IsEmpty && sw.ElapsedMilliseconds < 10000)
                    Monitor.Wait(workLock, 50);
        }
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string resourcesPath, GameObject template) { prefabs[resourcesPath] = template; }
        public static GameObject FindPrefab(string path) { GameObject g; return path != null && prefabs.TryGetValue(path, out g) ? g : null; }

        public static GameObject BuildTemplate(Func<GameObject> build)
        {
            templateDepth++;
            try { return build(); } finally { templateDepth--; }
        }

        public static void Build(Action build)
        {
            buildDepth++;
            try { build(); } finally { buildDepth--; }
            if (buildDepth > 0) return;
            while (deferred.Count > 0)
            {
                MonoBehaviour[] arr = deferred.ToArray();
                deferred.Clear(); deferredSet.Clear();
                foreach (MonoBehaviour mb in arr) Activate(mb);
            }
        }

        public static void SetField(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        static object Convert(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (t.IsEnum) return Enum.ToObject(t, v);
            if (t.IsArray && v is IList)
            {
                var src = (IList)v;
                Array a = Array.CreateInstance(t.GetElementType(), src.Count);
                for (int i = 0; i < src.Count; i++) a.SetValue(Convert(src[i], t.GetElementType()), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v is IEnumerable)
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object o in (IEnumerable)v) l.Add(Convert(o, t.GetGenericArguments()[0]));
                return l;
            }
            return System.Convert.ChangeType(v, t);
        }

        public static void RunFor(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / Time.dt - 1e-4));
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static bool RunUntil(Func<bool> cond, float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / Time.dt - 1e-4));
            for (int i = 0; i < n && !QuitRequested; i++)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        public static void Frame()
        {
            Stopwatch sw = RealTime ? Stopwatch.StartNew() : null;
            if (!RealTime) WaitForWork();
            Time.frameCount++;
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out Action a); n--) Safe(a);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.enabledState && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    if (mb.Msgs.Start != null && Call(mb, mb.Msgs.Start) is IEnumerator e) mb.StartCoroutine(e);
                }
            // FixedUpdate runs exactly once per frame here, while Unity runs it zero or more times
            // per frame depending on elapsed time and the fixed time step.
            Each(m => m.FixedUpdate);
            Physics.TriggerStay();
            Each(m => m.Update);
            RunCoroutines(false);
            RunInvokes();
            Each(m => m.LateUpdate);
            RunCoroutines(true);
            while (pendingDestroy.Count > 0)
            {
                Object[] arr = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in arr) DestroyNow(o);
            }
            if (pendingScene != null) LoadNow();
            Time.Advance();
            if (OnFrameEnd != null) Safe(OnFrameEnd);
            if (sw != null)
            {
                int left = (int)(Time.dt * 1000 - sw.ElapsedMilliseconds);
                if (left > 0) Thread.Sleep(left);
            }
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed && (object)g.transform.parentT == null) DestroyGameObject(g);
            foreach (GameObject g in objects.ToArray()) Kill(g);
            foreach (GameObject g in templates.ToArray()) Kill(g);
            objects.Clear(); templates.Clear(); behaviours.Clear(); deferred.Clear(); deferredSet.Clear(); pendingDestroy.Clear();
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear(); invokes.Clear(); scenes.Clear(); prefabs.Clear();
            while (queue.TryDequeue(out Action _)) { }
            activeScene = ""; pendingScene = null; buildDepth = templateDepth = 0; QuitRequested = false;
            Time.ResetState();
            Application.ResetState();
            OnReset?.Invoke();
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.comps) c.destroyed = true;
        }

        // ---- internals used by the other stand-in types ----
        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args = null)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogError(e); }
            return null;
        }

        internal static void CallByName(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Messages.Find(mb.GetType(), name, 1);
            if (m != null) Call(mb, m, new[] { value });
            else if ((m = Messages.Find(mb.GetType(), name, 0)) != null) Call(mb, m);
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogError(e); }
        }

        static void Each(Func<Messages, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.enabledState || !mb.started || mb.destroyed) continue;
                MethodInfo m = pick(mb.Msgs);
                if (m != null) Call(mb, m);
            }
        }

        internal static void Register(GameObject g)
        {
            if (templateDepth > 0) { g.isTemplate = true; templates.Add(g); }
            else objects.Add(g);
        }

        internal static void Added(MonoBehaviour mb)
        {
            if (mb.go.isTemplate) return;
            behaviours.Add(mb);
            Activate(mb);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            GameObject g = mb.go;
            if (mb.destroyed || (object)g == null || g.isTemplate || !g.activeInHierarchy) return;
            // Inside an outer Build, such as a scene build, Awake and OnEnable wait until the
            // outermost Build ends, so an Instantiate made there returns an object not yet awoken,
            // whereas Unity runs Awake within Instantiate.
            if (buildDepth > 0) { if (deferredSet.Add(mb)) deferred.Add(mb); return; }
            if (!mb.awoken)
            {
                mb.awoken = true;
                if (mb.Msgs.Awake != null) Call(mb, mb.Msgs.Awake);
                if (mb.destroyed || !g.activeInHierarchy) return;
            }
            if (mb.enabledField && !mb.enabledState)
            {
                mb.enabledState = true;
                if (mb.Msgs.OnEnable != null) Call(mb, mb.Msgs.OnEnable);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledState) return;
            mb.enabledState = false;
            if (mb.Msgs.OnDisable != null) Call(mb, mb.Msgs.OnDisable);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabledField) Activate(mb); else Disable(mb);
        }

        internal static void ActivateTree(GameObject g)
        {
            foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour) Activate((MonoBehaviour)c);
            foreach (Transform ch in g.transform.children.ToArray()) if (ch.go.active) ActivateTree(ch.go);
        }

        internal static void DeactivateTree(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour) { Disable((MonoBehaviour)c); StopRoutines((MonoBehaviour)c, x => true); }
            foreach (Transform ch in g.transform.children.ToArray()) if (ch.go.active) DeactivateTree(ch.go);
        }

        internal static List<Object> FindAll(Type type, bool first)
        {
            var l = new List<Object>();
            foreach (GameObject g in objects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) l.Add(g);
                else foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) l.Add(c);
                if (first && l.Count > 0) break;
            }
            return l;
        }

        // ---- destroy and scenes ----
        internal static void RequestDestroy(Object o) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject) DestroyGameObject((GameObject)o);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component) DestroyComponent((Component)o);
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour) TearDown((MonoBehaviour)c);
            c.destroyed = true;
            if ((object)c.go != null) c.go.comps.Remove(c);
        }

        // Disabled, its coroutines stopped, OnDestroy sent, no more messages.
        static void TearDown(MonoBehaviour mb)
        {
            Disable(mb);
            StopRoutines(mb, x => true);
            if (mb.awoken && mb.Msgs.OnDestroy != null) Call(mb, mb.Msgs.OnDestroy);
            behaviours.Remove(mb);
        }

        static void DestroyGameObject(GameObject g)
        {
            if (g.destroyed || g.dying) return;
            g.dying = true;
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour) TearDown((MonoBehaviour)c);
            foreach (Transform ch in g.transform.children.ToArray()) DestroyGameObject(ch.go);
            g.destroyed = true;
            foreach (Component c in g.comps) c.destroyed = true;
            Transform t = g.transform;
            if ((object)t.parentT != null) { t.parentT.children.Remove(t); t.parentT = null; }
            if (!objects.Remove(g)) templates.Remove(g);
        }

        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && (object)g.transform.parentT == null && !g.dontDestroy) DestroyGameObject(g);
            activeScene = name;
            Action build;
            // An unregistered name still leaves the previous scene's objects destroyed and an
            // empty scene active; Unity instead logs an error and keeps the current scene.
            if (!scenes.TryGetValue(name, out build)) { Debug.Log("LoadScene: scene '" + name + "' is not registered; it is empty"); return; }
            try { Build(build); } catch (Exception e) { Debug.LogError(e); }
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.Msgs.OnApplicationQuit != null) Call(mb, mb.Msgs.OnApplicationQuit);
            QuitRequested = true;
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || (object)owner.go == null || owner.go.isTemplate || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines) if (c.owner == (object)owner && !c.done && match(c)) c.done = true;
        }

        // A coroutine waiting on one that just finished goes on in the same frame.
        internal static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.wait == (object)finished && !co.done && !co.owner.destroyed) co.Step();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                if (endOfFrame) { if (co.eof) co.Step(); }
                else if (!co.eof && co.lastFrame != Time.frameCount && co.Ready()) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.t + delay, frame = Time.frameCount });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.frame == Time.frameCount || Time.t < inv.at - 1e-5) continue;
                invokes.Remove(inv);
                MethodInfo m = Messages.Find(inv.owner.GetType(), inv.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.owner, m);
            }
        }
    }
}
