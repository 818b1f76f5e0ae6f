// Stand-in for Unity: the player loop (host-driven frames), Time, Input, Screen
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // Stand-in only: the host drives the frames.
    public static class Loop
    {
        public const float FrameTime = 1f / 60f;
        public static int frameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static event Action<float> TweenStep;

        static readonly List<GameObject> objects = new List<GameObject>();          // scene objects, creation order
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();  // scene behaviours, creation order
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> invokers = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        internal static readonly Dictionary<KeyCode, int> keyDown = new Dictionary<KeyCode, int>(), keyUp = new Dictionary<KeyCode, int>();
        internal static Action endOfFrameWork;   // pending scene load
        static float fixedTime;                  // scaled time not yet covered by FixedUpdate steps

        // ---- host API ----
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds * 60 - 1e-3);
            for (int i = 0; i < n; i++) Step();
        }

        public static void Post(Action action) => posted.Enqueue(action);

        public static IEnumerable<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) AddTree(go, list);
            return list;
        }
        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var c in go.transform.children) AddTree(c.gameObject, list);
        }

        public static IEnumerable<Collider2D> ActiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (var go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components) if (c is Collider2D col && col.enabled) list.Add(col);
            }
            return list;
        }

        public static void PressKey(KeyCode key) { keysHeld.Add(key); keyDown[key] = frameCount + 1; }
        public static void ReleaseKey(KeyCode key) { keysHeld.Remove(key); keyUp[key] = frameCount + 1; }

        public static void PointerDown(GameObject go)
        {
            Input.mouseHeld = true;
            Execute<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
        }
        public static void PointerUp(GameObject go)
        {
            Input.mouseHeld = false;
            Input.mouseUpFrame = frameCount + 1;
            Execute<IPointerUpHandler>(go, (h, e) => h.OnPointerUp(e));
        }
        public static void Click(GameObject go)
        {
            PointerDown(go);
            PointerUp(go);
            Execute<IPointerClickHandler>(go, (h, e) => h.OnPointerClick(e));
        }

        // Unity's ExecuteEvents.ExecuteHierarchy: the first object up the hierarchy with an active handler.
        static void Execute<T>(GameObject go, Action<T, PointerEventData> call) where T : class
        {
            if (go == null || !go.activeInHierarchy) return;
            var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, pointerPress = go, pointerEnter = go };
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool found = false;
                foreach (var c in t.gameObject.components.ToArray())
                {
                    if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    {
                        found = true;
                        try { call(h, data); } catch (Exception e) { Debug.LogException(e); }
                    }
                }
                if (found) return;
            }
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationPause", paused);
        }

        // ---- one frame ----
        public static void Step()
        {
            frameCount++;
            Time.Advance();
            int n = posted.Count;   // callbacks queued before this frame: a reply never comes in the frame that sent its request

            // wake and start new behaviours
            var snapshot = behaviours.ToArray();
            foreach (var mb in snapshot)
                if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }

            // FixedUpdate once per Time.fixedDeltaTime of scaled time, so none while the time is stopped
            // and none in some frames when the step is longer than a frame, as in Unity
            snapshot = behaviours.ToArray();
            for (fixedTime += Time.deltaTime; Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                foreach (var mb in snapshot) if (Runs(mb)) Call(mb, "FixedUpdate", null);
                RunCoroutines(3);
            }

            // Triggers are checked once per frame, before Update, whether or not a fixed step ran;
            // Unity sends them from the physics step inside the fixed loop, so there they stop
            // while timeScale is 0.
            Triggers();

            snapshot = behaviours.ToArray();
            foreach (var mb in snapshot) if (Runs(mb)) Call(mb, "Update", null);
            foreach (var mb in snapshot) if (Runs(mb)) Call(mb, "LateUpdate", null);

            // Coroutines waiting on yield null resume here, after LateUpdate; in Unity they resume
            // after Update and before LateUpdate.
            RunCoroutines(0);
            RunInvokes();

            try { TweenStep?.Invoke(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }

            for (int i = 0; i < n && posted.TryDequeue(out var a); i++)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }

            // end of frame
            RunCoroutines(4);
            var work = endOfFrameWork;
            endOfFrameWork = null;
            work?.Invoke();
            foreach (var d in destroys.ToArray())
                if (d.time <= Time.time)
                {
                    destroys.Remove(d);
                    if (!d.obj.destroyed) DestroyNow(d.obj);
                }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Runs(MonoBehaviour mb) => mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void RunCoroutines(int phase)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.Ready(phase)) co.Resume();
        }

        static void RunInvokes()
        {
            foreach (var mb in invokers.ToArray())
            {
                if (mb.destroyed || mb.invokes.Count == 0) { invokers.Remove(mb); continue; }
                foreach (var inv in mb.invokes.ToArray())
                {
                    if (inv.time > Time.time) continue;
                    mb.invokes.Remove(inv);
                    if (inv.repeat > 0) mb.invokes.Add((inv.method, inv.time + inv.repeat, inv.repeat));
                    Call(mb, inv.method, null);
                }
            }
        }

        // ---- triggers ----
        static void Triggers()
        {
            var cols = new List<Collider2D>(ActiveColliders());
            var boxes = new List<(Collider2D c, Vector3 min, Vector3 max)>();
            foreach (var c in cols) { Bounds b = c.bounds; boxes.Add((c, b.min, b.max)); }
            boxes.Sort((p, q) => p.min.x.CompareTo(q.min.x));   // sweep along x
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count && boxes[j].min.x < boxes[i].max.x + Physics2D.defaultContactOffset; j++)
                {
                    var (a, amin, amax) = boxes[i];
                    var (b, bmin, bmax) = boxes[j];
                    // No Rigidbody2D is required, and only the axis-aligned bounds are compared;
                    // Unity sends trigger messages only when one of the pair has a Rigidbody2D,
                    // and it tests the real collider shapes.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject) continue;
                    if (Physics2D.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    // Shapes within the contact offset touch, as in Unity's 2D physics.
                    float o = Physics2D.defaultContactOffset;
                    if (amin.y < bmax.y + o && bmin.y < amax.y + o && amin.x < bmax.x + o && bmin.x < amax.x + o)
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            var before = contacts;
            contacts = now;
            foreach (var p in before)
                if (!now.Contains(p))
                {
                    SendTrigger(p.Item1, p.Item2, "OnTriggerExit2D");
                    SendTrigger(p.Item2, p.Item1, "OnTriggerExit2D");
                }
            foreach (var p in new List<(Collider2D, Collider2D)>(now))
            {
                if (!Live(p.Item1) || !Live(p.Item2)) { now.Remove(p); continue; }
                string msg = before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                SendTrigger(p.Item1, p.Item2, msg);
                if (Live(p.Item2) && Live(p.Item1)) SendTrigger(p.Item2, p.Item1, msg);
            }
        }
        static bool Live(Collider2D c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        static void SendTrigger(Collider2D self, Collider2D other, string msg)
        {
            if (self.destroyed || self.gameObject.destroyed) return;
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, msg, other);
        }

        // ---- registration, waking, destroying (used by the other stand-in classes) ----
        internal static void Register(GameObject go) => objects.Add(go);
        internal static void RootsChanged() { }
        internal static void RegisterBehaviour(MonoBehaviour mb) => behaviours.Add(mb);
        internal static void AddCoroutine(Coroutine co) => coroutines.Add(co);
        internal static void AddInvoker(MonoBehaviour mb) { if (!invokers.Contains(mb)) invokers.Add(mb); }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake", null);
        }

        // Awake for every not yet awoken behaviour of the active objects of the tree.
        internal static void WakeTree(GameObject root)
        {
            if (root.asset || !root.activeInHierarchy) return;
            var list = new List<GameObject>();
            AddTree(root, list);
            foreach (var go in list)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb) Wake(mb);
            }
        }

        // Unity stops the coroutines of the behaviours of a deactivated object.
        internal static void Deactivated(GameObject root)
        {
            var list = new List<GameObject>();
            AddTree(root, list);
            foreach (var go in list)
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void ScheduleDestroy(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var list = new List<GameObject>();
                AddTree(go, list);
                foreach (var g in list)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy", null);
                go.transform.parentRef?.children.Remove(go.transform);
                go.transform.parentRef = null;
                foreach (var g in list)
                {
                    foreach (var c in g.components) Kill(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
                c.gameObject.components.Remove(c);
                Kill(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.invokes.Clear();
                behaviours.Remove(mb);
            }
        }

        // Scene change: every scene root not marked DontDestroyOnLoad goes.
        internal static void DestroySceneObjects()
        {
            foreach (var go in SceneObjects())
                if (go.transform.parent == null && !go.dontDestroyOnLoad && !go.destroyed) DestroyNow(go);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        // The most derived declaration of the name (public or not, `new` hiding included).
        internal static MethodInfo FindMessage(Type type, string name)
        {
            lock (messageCache)
            {
                if (messageCache.TryGetValue((type, name), out var m)) return m;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
                messageCache[(type, name)] = m;
                return m;
            }
        }

        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMessage(mb.GetType(), name);
            if (m == null) return;
            object result;
            try { result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
            if (result is IEnumerator e2 && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e2);
        }

        internal static void Send(GameObject go, string name, object arg)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Call(mb, name, arg);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Fixed at one 60th of a second per frame, so the unscaled and real-time clocks follow
        /// simulated frames rather than the wall clock, as they do in Unity.
        /// </summary>
        public static float unscaledDeltaTime => Loop.FrameTime;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        /// <summary>
        /// Never reset on scene load, unlike Unity, where timeSinceLevelLoad restarts at zero when
        /// a level loads.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Defaults to one 60th of a second, giving one fixed step per frame at timeScale 1;
        /// Unity's default is 0.02 seconds.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Loop.FrameTime;
        public static int frameCount => Loop.frameCount;
        internal static void Advance()
        {
            deltaTime = Loop.FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += Loop.FrameTime;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        internal static bool mouseHeld;
        internal static int mouseUpFrame = -1;
        public static bool GetKey(KeyCode key) => Loop.keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Loop.keyDown.TryGetValue(key, out int f) && f == Loop.frameCount;
        public static bool GetKeyUp(KeyCode key) => Loop.keyUp.TryGetValue(key, out int f) && f == Loop.frameCount;
        /// <summary>
        /// Only the left button (0) is tracked; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUpFrame == Loop.frameCount;
        /// <summary>
        /// Always zero because no touches are simulated, whereas Unity counts the touches on the
        /// screen.
        /// </summary>
        public static int touchCount => 0;
        /// <summary>
        /// Counts held keys only; Unity's anyKey is also true while a mouse button is held.
        /// </summary>
        public static bool anyKey => Loop.keysHeld.Count > 0;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable in this stub; in Unity, width and height are read-only and report the real
        /// screen or window size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
