// Stand-in for the Unity engine's player loop: the host (example/ or a test) calls Frame() to run
// one frame: Start, Update, coroutines, Invoke, tweens, LateUpdate, then the frame's destroys.
// Not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        /// <summary>Per-frame callbacks of other stand-ins (DOTween).</summary>
        public static event Action onFrame;
        public static int frameCount { get; private set; }

        class InvokeEntry { public MonoBehaviour target; public string method; public float at; public float repeat; }

        /// <summary>Forgets every object, coroutine and timer: a fresh scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            onFrame = null;
            Time.time = 0f; frameCount = 0;
        }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime = 1f / 30f)
        {
            // Only Start, Update, LateUpdate, coroutines, Invoke timers and onFrame run here:
            // FixedUpdate and OnGUI are never called, unlike in Unity.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            frameCount++;
            foreach (MonoBehaviour mb in Live().ToList())
            {
                if (!IsRunning(mb) || mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in Live().ToList()) if (IsRunning(mb) && mb.started) Call(mb, "Update");
            foreach (Coroutine c in coroutines.ToList()) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (InvokeEntry e in invokes.ToList())
            {
                if (e.target == null || Time.time + 1e-5f < e.at || !invokes.Contains(e)) continue;
                if (e.repeat > 0) e.at += e.repeat; else invokes.Remove(e);
                if (IsRunning(e.target) || !e.target.gameObject.activeInHierarchy) Call(e.target, e.method);
            }
            onFrame?.Invoke();
            foreach (MonoBehaviour mb in Live().ToList()) if (IsRunning(mb) && mb.started) Call(mb, "LateUpdate");
            foreach (var p in pendingDestroy.ToList())
                if (p.at <= Time.time + 1e-5f) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
        }

        /// <summary>Runs frames until done() holds or maxFrames ran; returns done().</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 3000, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < maxFrames && !done(); i++) Frame(deltaTime);
            return done();
        }
        public static void Run(int frames, float deltaTime = 1f / 30f) { for (int i = 0; i < frames; i++) Frame(deltaTime); }

        /// <summary>Loads a scene that is not here: one placeholder root object for each name (see
        /// Serialization.Placeholder), active, in the order given.</summary>
        public static GameObject[] LoadScene(params string[] rootObjects)
        {
            GameObject[] roots = new GameObject[rootObjects.Length];
            for (int i = 0; i < roots.Length; i++) roots[i] = (GameObject)Serialization.Placeholder(rootObjects[i]);
            foreach (GameObject go in roots) go.SetActive(true);
            return roots;
        }

        /// <summary>A click by the player on go: NGUI's listeners, buttons and OnClick messages. As in
        /// NGUI, it reaches only an active object whose collider is on (a blank placeholder, which has
        /// none, stands for one that is), and a button runs only while it is enabled.</summary>
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            Collider collider = go.GetComponent<Collider>();
            if (collider != null && !collider.enabled) return;
            UIButton button = go.GetComponent<UIButton>();
            if (button != null && !button.isEnabled) return;
            UIEventListener l = go.GetComponent<UIEventListener>();
            if (l != null && l.onClick != null) l.onClick(go);
            if (button != null && button.enabled) EventDelegate.Execute(button.onClick);
            UIToggle toggle = go.GetComponent<UIToggle>();
            if (toggle != null) toggle.value = toggle.group == 0 ? !toggle.value : true;
            // SendMessage is the only step that reaches other OnClick handlers; the listener,
            // button and toggle steps above are run directly.
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        }

        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed); }
        internal static IEnumerable<GameObject> Roots() { return AllObjects().Where(o => o.transform.parent == null); }
        internal static IEnumerable<Component> AllComponents() { return AllObjects().SelectMany(o => o.components).Where(c => !c.destroyed); }
        static IEnumerable<MonoBehaviour> Live() { return AllComponents().OfType<MonoBehaviour>(); }
        static bool IsRunning(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }
        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                if (active) { if (!mb.awoken) Wake(mb); else if (mb.enabled) Call(mb, "OnEnable"); }
                else if (mb.awoken && mb.enabled)
                {
                    Call(mb, "OnDisable");
                    StopCoroutines(mb, x => true);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.selfActive) ActiveChanged(child.gameObject, active);
        }

        internal static void Destroy(Object obj, float delay)
        {
            // A delay of 0 from inside a frame destroys the object after this frame's LateUpdate.
            // When it is called between frames, the object stays until the end of the next Frame
            // call.
            pendingDestroy.Add((obj, Time.time + delay));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.SetParentSilently(null);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[(type, name)] = m;
            return m;
        }
        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            object r = Invoke(m, mb, null);
            if (r is IEnumerator e && (name == "Start" || name == "OnEnable")) StartCoroutine(mb, e);
        }
        internal static void CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            object r = Invoke(m, mb, m.GetParameters().Length == 0 ? null : new[] { value });
            if (r is IEnumerator e) StartCoroutine(mb, e);
        }
        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            c.Step();
            if (!c.done) coroutines.Add(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c))) c.stopped = true;
        }
        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Any(e => e.target == (object)target && e.method == method);
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: a stack of nested IEnumerators stepped once a frame.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        internal bool stopped;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float waitUntil;
        internal bool done { get { return stopped || stack.Count == 0; } }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            if (routine != null) stack.Push(routine);
        }

        internal void Step()
        {
            if (done) return;
            if (owner == null || !owner.gameObject.activeInHierarchy) { stopped = true; return; }
            if (waitingOn is Coroutine other && !other.done) return;
            if (waitingOn is WWW www && !www.isDone) return;
            if (waitingOn is AsyncOperation op && !op.isDone) return;
            if (Time.time + 1e-5f < waitUntil) return;
            waitingOn = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is WaitForSeconds w) { waitUntil = Time.time + w.seconds; return; }
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is Coroutine || y is WWW || y is AsyncOperation) { waitingOn = y; return; }
                // WaitForEndOfFrame and WaitForFixedUpdate land here and resume on the next frame,
                // while Unity resumes them later in the same frame.
                return; // null, numbers, end of frame: the next frame
            }
        }
    }
}
