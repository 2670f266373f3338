// Stand-in for part of the Unity engine: the player loop (frames, Start/Update, coroutines, invokes,
// destroys), the scene registry, and the controls the host and the tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();        // creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // creation order
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool endOfFramePhase;

        internal class Invoke { public MonoBehaviour owner; public MethodInfo method; public string name; public double next; public float rate; }

        public static readonly List<string> Log = new List<string>();
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static int FrameCount { get; private set; }

        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            foreach (Object o in resources.Values) o.destroyed = true;
            objects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear(); resources.Clear();
            lock (Log) Log.Clear();
            Input.ResetState();
            FrameCount = 0;
            Time.deltaTime = 0;
            Time.timeAsDouble = 0;
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
        }

        public static void Frame(float dt)
        {
            FrameCount++;
            Time.deltaTime = dt;
            Time.timeAsDouble += dt;
            Input.BeginFrame();
            // Each frame here runs only Start and Update on the behaviours, unlike Unity, whose
            // frame also calls FixedUpdate and LateUpdate on enabled behaviours.
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
                if (Live(mb) && !mb.started) { mb.started = true; Call(mb, FindMethod(mb.GetType(), "Start")); }
            foreach (MonoBehaviour mb in list)
                if (Live(mb) && mb.started) Call(mb, FindMethod(mb.GetType(), "Update"));
            RunCoroutines(false);
            RunInvokes();
            DestroyPending();
            RunCoroutines(true);
            Input.EndFrame();
        }

        public static void MovePointer(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        public static void PressPointer(int button) => Input.Queue(button, true);
        public static void ReleasePointer(int button) => Input.Queue(button, false);
        public static void HoldKey(KeyCode key) => Input.QueueKey(key);

        public static IEnumerable<GameObject> SceneObjects() => objects.FindAll(g => g.InScene);

        public static List<T> SceneComponents<T>() where T : Component
        {
            var found = new List<T>();
            foreach (GameObject g in objects)
                if (g.InScene && g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is T t && !c.destroyed) found.Add(t);
            return found;
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && mb.gameObject.InScene;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        static void Call(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null) return;
            object result;
            try { result = m.Invoke(mb, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return; }
            if (result is IEnumerator routine) StartCoroutine(mb, routine);   // a Start that is a coroutine
        }

        static void LogException(Exception e) => Debug.LogError(e.ToString());

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);   // runs to its first yield at once
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { co.done = true; LogException(e); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.yieldFrame = FrameCount;
                co.endOfFrame = endOfFramePhase;
                if (y is WaitForSeconds w) co.resumeAt = Time.timeAsDouble + w.seconds;
                return;
            }
        }

        static bool Due(Coroutine co, bool endPhase)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame) return endPhase && (FrameCount > co.yieldFrame || !co.endOfFrame);
            if (endPhase || FrameCount <= co.yieldFrame) return false;
            switch (w)
            {
                case WaitForSeconds _: return Time.timeAsDouble >= co.resumeAt - 1e-5;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void RunCoroutines(bool endPhase)
        {
            endOfFramePhase = endPhase;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                bool due;
                try { due = Due(co, endPhase); }
                catch (Exception e) { co.done = true; LogException(e); continue; }
                if (due) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            endOfFramePhase = false;
        }

        // Unity stops the coroutines of a deactivated object.
        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) co.done = true;
        }

        // ---- InvokeRepeating ----
        static void RunInvokes()
        {
            double now = Time.timeAsDouble + 1e-5;
            foreach (Invoke inv in invokes.ToArray())
            {
                for (int n = 0; n < 1000 && invokes.Contains(inv) && now >= inv.next; n++)
                {
                    if (inv.owner == null || inv.method == null)
                    {
                        if (inv.owner != null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                        invokes.Remove(inv);
                        break;
                    }
                    Call(inv.owner, inv.method);
                    if (inv.rate <= 0) invokes.Remove(inv);
                    inv.next += inv.rate;
                }
            }
        }

        // ---- end-of-frame destroys ----
        static void DestroyPending()
        {
            Object[] list = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in list)
            {
                if (o.destroyed) continue;
                if (o is GameObject g)
                {
                    Transform t = g.transform;
                    t.parentT?.children.Remove(t);
                    t.parentT = null;
                    MarkDestroyed(g);
                }
                else if (o is Transform) Debug.LogError("Destroying the transform component of GameObject is not allowed.");
                else if (o is Component c)
                {
                    c.gameObject?.components.Remove(c);
                    c.destroyed = true;
                }
                else o.destroyed = true;
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform child in g.transform.children) MarkDestroyed(child.gameObject);
        }
    }
}
