// Stand-in for the Unity engine: the player loop (not Unity API; the player and tests call Engine.Frame/Reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Length of one frame in unscaled seconds.</summary>
        public const float FrameTime = 1f / 60f;

        static List<GameObject> s_objects = new List<GameObject>();
        static HashSet<GameObject> s_registered = new HashSet<GameObject>();
        static List<Component> s_components = new List<Component>();
        static List<Component> s_startQueue = new List<Component>();
        static List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static List<Coroutine> s_routines = new List<Coroutine>();
        static List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static float s_fixedAccum;
        internal static bool s_inFrame;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time, repeat; }

        // ================= the frame =================
        /// <summary>One frame: Start, FixedUpdate + physics (as many fixed steps as the scaled time allows), Update,
        /// coroutines, Invoke timers, LateUpdate, destroys, then a scene load asked for in the frame.</summary>
        public static void Frame()
        {
            Task frame = new Task(FrameBody);
            frame.RunSynchronously(s_mainThread);
            // Anything that FrameBody lets escape is rethrown to the caller of Frame. A script's
            // own exceptions are caught and logged in Invoke and Step instead.
            frame.GetAwaiter().GetResult();
        }

        /// <summary>Handles the player's input (a click) as the EventSystem does within a frame: on the main-thread
        /// scheduler, so that what it starts continues on this thread too; an exception is logged, as in Unity; a scene
        /// load that it asks for takes effect at the end of the next frame.</summary>
        public static void Handle(Action input)
        {
            Task handled = new Task(input);
            s_inFrame = true;
            try { handled.RunSynchronously(s_mainThread); }
            finally { s_inFrame = false; }
            if (handled.IsFaulted) Debug.LogException(handled.Exception.InnerException);
        }

        /// <summary>Runs the frame as a task on the main-thread scheduler, so that a game script's ContinueWith
        /// (on TaskScheduler.Current) runs on this thread at the next frame's Update, not on the thread pool.</summary>
        static readonly MainThread s_mainThread = new MainThread();

        class MainThread : TaskScheduler
        {
            readonly Queue<Task> m_queue = new Queue<Task>();
            protected override void QueueTask(Task task) { lock (m_queue) m_queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool queued) { return !queued && TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { lock (m_queue) return m_queue.ToArray(); }
            public void Clear() { lock (m_queue) m_queue.Clear(); }
            public void Run()
            {
                // Only the tasks already queued when this starts are run; a continuation that they
                // queue waits for the next frame.
                for (int n = m_queue.Count; n > 0; n--)
                {
                    Task task;
                    lock (m_queue) task = m_queue.Dequeue();
                    TryExecuteTask(task);
                }
            }
        }

        static void FrameBody()
        {
            s_inFrame = true;
            try
            {
                Input.NextFrame();
                // Each frame advances exactly FrameTime of unscaled time, however much real time
                // has passed, so the game always runs as if at 60 frames a second.
                Time.Advance(FrameTime);
                RunStarts();
                s_fixedAccum += Time.deltaTime;
                // With deltaTime 1/60 and fixedDeltaTime 0.02, the first frame gives no step and
                // each of the next five gives one, leaving nothing over after six frames. The 1e-5
                // tolerance lets a step that falls due exactly on a frame run despite float
                // rounding.
                while (s_fixedAccum >= Time.fixedDeltaTime - 1e-5f && Time.fixedDeltaTime > 0)
                {
                    s_fixedAccum -= Time.fixedDeltaTime;
                    Time.s_inFixed = true;
                    Time.s_fixedTime += Time.fixedDeltaTime;
                    try
                    {
                        Each("FixedUpdate");
                        try { Physics2D.Simulate(Time.fixedDeltaTime); } catch (Exception e) { Debug.LogException(e); }
                    }
                    finally { Time.s_inFixed = false; }
                }
                RunStarts();
                s_mainThread.Run();
                Each("Update");
                ResumeRoutines();
                RunInvokes();
                Each("LateUpdate");
                ProcessDestroys();
                SceneManager.DoPendingLoad();
            }
            finally { s_inFrame = false; }
        }

        /// <summary>Destroys everything (OnDisable/OnDestroy are called) and clears time, input, scene, resources and prefs caches.</summary>
        public static void Reset()
        {
            // Only root objects are destroyed here; their children get OnDisable and OnDestroy
            // through DestroyNow's recursion.
            foreach (GameObject g in s_objects.ToArray())
                if (!g.m_destroyed && g.transform.m_parent == null) DestroyNow(g);
            // Anything still not destroyed after those messages, such as an object made during an
            // OnDestroy, is marked destroyed without any further messages.
            foreach (GameObject g in s_objects) { g.m_destroyed = true; foreach (Component c in g.m_components) c.m_destroyed = true; }
            s_objects.Clear(); s_registered.Clear(); s_components.Clear(); s_startQueue.Clear();
            s_destroyQueue.Clear(); s_routines.Clear(); s_invokes.Clear();
            s_fixedAccum = 0; s_inFrame = false;
            s_mainThread.Clear();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
        }

        static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                Component[] q = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (Component c in q)
                {
                    if (c.m_started || c.m_destroyed || !IsEnabled(c) || !c.gameObject.activeInHierarchy) continue;
                    c.m_started = true;
                    Call(c, "Start");
                }
            }
        }

        static void Each(string message)
        {
            foreach (Component c in s_components.ToArray())
            {
                if (c.m_destroyed || !c.m_started || !IsEnabled(c)) continue;
                MethodInfo m = FindMethod(c.GetType(), message, false);
                if (m == null || !c.gameObject.activeInHierarchy) continue;
                Invoke(c, m, null);
            }
        }

        static bool IsEnabled(Component c) { Behaviour b = c as Behaviour; return b == null || b.m_enabled; }

        // ================= registry =================
        internal static void Register(GameObject root)
        {
            if (root.m_isAsset || root.m_destroyed) return;
            if (s_registered.Add(root))
            {
                s_objects.Add(root);
                foreach (Component c in root.m_components) RegisterComponent(c);
            }
            foreach (Transform ch in root.transform.m_children) Register(ch.gameObject);
        }
        internal static void RegisterComponent(Component c) { if (!(c is Transform)) s_components.Add(c); }

        internal static IEnumerable<GameObject> Objects()
        {
            for (int i = 0; i < s_objects.Count; i++) if (!s_objects[i].m_destroyed) yield return s_objects[i];
        }
        internal static List<GameObject> Roots()
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject g in Objects()) if (g.transform.m_parent == null) r.Add(g);
            return r;
        }
        internal static IEnumerable<Object> AllActive(Type type)
        {
            foreach (GameObject g in new List<GameObject>(Objects()))
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.m_components.ToArray()) if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static object NewComponent(Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) throw new ArgumentException("AddComponent: " + t + " is not a component type");
            return Object.NewInstance(t);
        }

        // ================= activation =================
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray())
            {
                // This stops early if an Awake or OnEnable deactivated the object.
                if (!go.activeInHierarchy) return;
                ActivateComponent(c);
            }
            foreach (Transform ch in go.transform.m_children.ToArray()) if (ch.gameObject.m_activeSelf) Activate(ch.gameObject);
        }
        internal static void ActivateComponent(Component c)
        {
            if (c.m_destroyed || c is Transform) return;
            if (!c.m_awoken) { c.m_awoken = true; Call(c, "Awake"); }
            if (c.m_destroyed || !c.gameObject.activeInHierarchy) return;
            if (IsEnabled(c) && !c.m_enabledCalled)
            {
                c.m_enabledCalled = true;
                Call(c, "OnEnable");
                if (!c.m_started) s_startQueue.Add(c);
            }
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray()) DisableComponent(c);
            foreach (Transform ch in go.transform.m_children.ToArray()) Deactivate(ch.gameObject);
        }
        internal static void DisableComponent(Component c)
        {
            if (!c.m_enabledCalled) return;
            c.m_enabledCalled = false;
            Call(c, "OnDisable");
        }

        // ================= destroy =================
        internal static void QueueDestroy(Object o, float t) { s_destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

        static void ProcessDestroys()
        {
            // Destroys that OnDisable or OnDestroy queue with no delay are handled in the same
            // pass, for up to 100 rounds; any that remain wait for the next frame.
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                for (int i = s_destroyQueue.Count - 1; i >= 0; i--)
                    if (s_destroyQueue[i].Value <= Time.time + 1e-6f) { due.Add(s_destroyQueue[i].Key); s_destroyQueue.RemoveAt(i); }
                if (due.Count == 0) break;
                // The scan above runs backward, so reversing puts the due objects back in queue
                // order.
                due.Reverse();
                foreach (Object o in due) DestroyNow(o);
            }
            s_objects.RemoveAll(g => g.m_destroyed);
            s_registered.RemoveWhere(g => g.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
            s_routines.RemoveAll(r => r.m_done);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            GameObject g = o as GameObject;
            if (g != null)
            {
                Deactivate(g);
                CallDestroy(g);
                Transform t = g.transform;
                if (t.m_parent != null) t.m_parent.m_children.Remove(t);
                MarkDestroyed(g);
                return;
            }
            Component c = o as Component;
            if (c != null)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                DisableComponent(c);
                if (c.m_awoken) Call(c, "OnDestroy");
                if (c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
                c.m_destroyed = true;
                return;
            }
            o.m_destroyed = true;
        }
        static void CallDestroy(GameObject g)
        {
            foreach (Component c in g.m_components.ToArray()) if (c.m_awoken && !c.m_destroyed) Call(c, "OnDestroy");
            foreach (Transform ch in g.transform.m_children.ToArray()) CallDestroy(ch.gameObject);
        }
        static void MarkDestroyed(GameObject g)
        {
            g.m_destroyed = true;
            foreach (Component c in g.m_components) c.m_destroyed = true;
            foreach (Transform ch in g.transform.m_children) MarkDestroyed(ch.gameObject);
        }

        // ================= messages =================
        static Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>An instance method by name, any visibility, declared on the type or a base (one without parameters
        /// preferred unless withArg, then one with a single parameter preferred).</summary>
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            MethodInfo found;
            lock (s_methods) if (s_methods.TryGetValue(key, out found)) return found;
            MethodInfo zero = null, one = null;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && zero == null) zero = m;
                    else if (n == 1 && one == null) one = m;
                }
            found = withArg ? (one ?? zero) : (zero ?? one);
            lock (s_methods) s_methods[key] = found;
            return found;
        }

        static void Call(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message, false);
            if (m != null) Invoke(c, m, null);
        }

        internal static void Invoke(Component c, MethodInfo m, object arg)
        {
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg))
                {
                    try { arg = Convert.ChangeType(arg, pt); }
                    catch { Debug.LogError("Failed to call function " + m.Name + " of class " + c.GetType().Name + ": wrong argument type"); return; }
                }
                args = new object[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                object r = m.Invoke(c, args);
                IEnumerator e = r as IEnumerator;
                if (e != null && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, c); }
        }

        /// <summary>SendMessage: calls the method on every component of the object that has it; false if none had it.</summary>
        internal static bool SendTo(GameObject go, string name, object value)
        {
            bool found = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed || c is Transform) continue;
                MethodInfo m = FindMethod(c.GetType(), name, value != null);
                if (m == null) continue;
                found = true;
                Invoke(c, m, value);
            }
            return found;
        }

        // ================= coroutines =================
        internal static void StartRoutine(Coroutine c)
        {
            s_routines.Add(c);
            Step(c);
        }

        static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; return; }
                IEnumerator e = c.m_stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, c.m_owner); c.m_done = true; return; }
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { c.m_done = true; return; }
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator) { c.m_stack.Push((IEnumerator)y); continue; }
                c.m_wait = y;
                c.m_frame = Time.frameCount;
                return;
            }
        }

        static Dictionary<Type, PropertyInfo> s_isDone = new Dictionary<Type, PropertyInfo>();
        static bool Ready(Coroutine c)
        {
            object w = c.m_wait;
            if (c.m_frame >= Time.frameCount) return false;
            if (w == null) return true;
            if (w is Coroutine) return ((Coroutine)w).m_done;
            // WWW: wait until its isDone
            PropertyInfo p;
            // A yielded value that is not null, a Coroutine or an IEnumerator is polled through
            // its bool isDone property if it has one. An object without that property resumes on
            // the next frame, whatever it is.
            if (!s_isDone.TryGetValue(w.GetType(), out p)) s_isDone[w.GetType()] = p = w.GetType().GetProperty("isDone");
            return p == null || (bool)p.GetValue(w);
        }

        static void ResumeRoutines()
        {
            foreach (Coroutine c in s_routines.ToArray())
                if (!c.m_done && Ready(c)) Step(c);
        }

        // ================= Invoke =================
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == owner && i.method == method);
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry i in s_invokes.ToArray())
            {
                if (i.owner.m_destroyed) { s_invokes.Remove(i); continue; }
                // A due entry runs at most once per frame, so a repeat interval shorter than a
                // frame falls behind rather than firing several times in one frame.
                if (i.time > Time.time + 1e-6f || !s_invokes.Contains(i)) continue;
                if (i.repeat > 0) i.time += i.repeat; else s_invokes.Remove(i);
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, false);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); continue; }
                Invoke(i.owner, m, null);
            }
        }
    }
}
