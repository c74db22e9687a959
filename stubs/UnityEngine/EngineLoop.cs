// Stand-in for Unity's player loop (Unity engine): the object registry, lifecycle messages found by
// reflection (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy...), the frame order,
// destruction at the end of the frame, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host-facing frame loop: the host calls <see cref="Step"/> once per frame.</summary>
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Raised after Update (MEC's Timing ticks from here).</summary>
        public static event Action FrameUpdate;
        /// <summary>Raised after LateUpdate.</summary>
        public static event Action LateFrameUpdate;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> ScriptableObjects = new List<ScriptableObject>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<(Object obj, double at)> timedDestroy = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>All live root GameObjects (scenes and DontDestroyOnLoad) in creation order.</summary>
        public static IEnumerable<GameObject> RootObjects() =>
            Objects.Where(g => Object.Alive(g) && g.transform.parent == null).ToList();

        /// <summary>A prefab: a GameObject kept outside every scene (an asset). It and what is added to or
        /// parented under it get no messages and are not found; Instantiate makes live copies.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name) { isAsset = true };
            Objects.Remove(go);
            return go;
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            SceneManagement.SceneManager.ProcessPendingLoads();
            RunPendingStarts();
            ForEachBehaviour("Update");
            FrameUpdate?.Invoke();
            MonoBehaviour.TickCoroutines(false);
            MonoBehaviour.TickInvokes();
            RunPendingStarts();
            ForEachBehaviour("LateUpdate");
            LateFrameUpdate?.Invoke();
            MonoBehaviour.TickCoroutines(true);
            for (int i = timedDestroy.Count - 1; i >= 0; i--)
            {
                if (timedDestroy[i].at > Time.timeAsDouble + 1e-6) continue;
                pendingDestroy.Add(timedDestroy[i].obj);
                timedDestroy.RemoveAt(i);
            }
            FlushDestroy();
            Input.EndFrame();
        }

        /// <summary>Destroys everything (scenes and DontDestroyOnLoad), clears registries and resets Time, Input,
        /// Screen, the Application records and the social records (users signed out) (the FrameUpdate/LateFrameUpdate subscribers are kept).</summary>
        public static void Reset()
        {
            foreach (GameObject g in RootObjects()) DestroyNow(g);
            foreach (ScriptableObject so in ScriptableObjects.ToList()) DestroyNow(so);
            Objects.Clear();
            ScriptableObjects.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            timedDestroy.Clear();
            MonoBehaviour.ClearAll();
            SceneManagement.SceneManager.ResetScenes();
            Time.Reset();
            Input.ResetAll();
            Screen.ResetScreen();
            Application.IsQuitting = false;
            Application.OpenedUrls.Clear();
            SocialPlatforms.Local.ResetRecords();
        }

        #region Messages

        /// <summary>The parameterless instance method of that name, public or not, on the type or a base (most derived first).</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            return methodCache[(type, name)] = m;
        }

        /// <summary>Calls a message on the target if it has it (an IEnumerator result runs as a coroutine).</summary>
        internal static void Send(object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return;
            if (Call(target, m) is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        /// <summary>Invokes the method; exceptions are logged, as Unity does, and the frame goes on.</summary>
        internal static object Call(object target, MethodInfo m)
        {
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static void ForEachBehaviour(string message)
        {
            foreach (GameObject g in Objects.ToList())
            {
                if (!Object.Alive(g) || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToList())
                    if (c.started && c.enabledCalled && Object.Alive(c) && g.activeInHierarchy) Send(c, message);
            }
        }

        #endregion

        #region Lifecycle

        /// <summary>Awake (once) and OnEnable if the component's object is active and it is enabled.</summary>
        internal static void Wake(Component c)
        {
            if (!Object.Alive(c) || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c.enabledCalled || !c.EnabledSelf || !Object.Alive(c) || !c.gameObject.activeInHierarchy) return;
            c.enabledCalled = true;
            Send(c, "OnEnable");
            if (!c.started && !c.startQueued)
            {
                c.startQueued = true;
                pendingStart.Add(c);
            }
        }

        internal static void Sleep(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Send(c, "OnDisable");
        }

        internal static void WakeAsset(ScriptableObject so)
        {
            if (!so.awoken) { so.awoken = true; Send(so, "Awake"); }
            if (!so.enabledCalled) { so.enabledCalled = true; Send(so, "OnEnable"); }
        }

        private static void RunPendingStarts()
        {
            while (pendingStart.Count > 0)
            {
                List<Component> batch = pendingStart.ToList();
                pendingStart.Clear();
                foreach (Component c in batch)
                {
                    c.startQueued = false;
                    if (!Object.Alive(c) || c.started) continue;
                    if (!c.enabledCalled) continue; // queued again on its next OnEnable
                    c.started = true;
                    Send(c, "Start");
                }
            }
        }

        /// <summary>After a GameObject's activeSelf or parent changed: messages for what changed state.</summary>
        internal static void HierarchyActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            Propagate(go, now, true);
        }

        private static void Propagate(GameObject go, bool active, bool changed)
        {
            if ((!changed && !go.activeSelf) || !Object.Alive(go)) return;
            foreach (Component c in go.components.ToList())
            {
                if (go.activeInHierarchy != active) return; // a message changed it again
                if (active) Wake(c);
                else
                {
                    Sleep(c);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToList()) Propagate(child.gameObject, active, false);
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0f) timedDestroy.Add((obj, Time.timeAsDouble + delay));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        private static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                List<Object> batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        /// <summary>Destroys at once: OnDisable then OnDestroy, children included for a GameObject.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    List<GameObject> all = go.Descendants(true).ToList();
                    foreach (GameObject g in all)
                        foreach (Component c in g.components.ToList()) { Sleep(c); (c as MonoBehaviour)?.StopAllCoroutines(); }
                    foreach (GameObject g in all)
                        foreach (Component c in g.components.ToList())
                            if (c.awoken && Object.Alive(c)) Send(c, "OnDestroy");
                    if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g.components) { c.destroyed = true; (c as MonoBehaviour)?.CancelInvoke(); }
                        g.destroyed = true;
                        Objects.Remove(g);
                    }
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed: " + t.name);
                    break;
                case Component c:
                    Sleep(c);
                    if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
                    if (c.awoken) Send(c, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                case ScriptableObject so:
                    if (so.enabledCalled) { so.enabledCalled = false; Send(so, "OnDisable"); }
                    Send(so, "OnDestroy");
                    so.destroyed = true;
                    ScriptableObjects.Remove(so);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        #endregion
    }

    /// <summary>Frame time as Unity's Time; advanced by EngineLoop.Step.</summary>
    public static class Time
    {
        private static double scaledTime, unscaled;
        private static float scale = 1f;

        public static double timeAsDouble => scaledTime;
        public static float unscaledTime => (float)unscaled;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0f, value);
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * scale;
            unscaled += dt;
            scaledTime += deltaTime;
        }

        internal static void Reset()
        {
            scaledTime = unscaled = 0;
            scale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
