// Stand-in for the Unity engine's player loop and Time: frames are run by the host or a test through PlayerLoop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float unscaledDeltaTime { get; internal set; } = 1f / 60f;
        public static float time => (float)PlayerLoop.timeD;
        public static float unscaledTime => (float)PlayerLoop.unscaledD;
        /// <summary>
        /// Counts stepped seconds, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)PlayerLoop.unscaledD;
        public static float timeScale { get; set; } = 1f;
    }

    public static partial class PlayerLoop
    {
        public static event Action onTick;
        public static readonly List<Exception> errors = new List<Exception>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static double timeD, unscaledD;
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Step(float seconds = 1f / 60f)
        {
            frame++;
            Time.unscaledDeltaTime = seconds;
            // There is no maximumDeltaTime cap. Unity clamps deltaTime, but a long Step here
            // passes its full length.
            Time.deltaTime = seconds * Time.timeScale;
            unscaledD += seconds;
            timeD += Time.deltaTime;
            Input.BeginFrame();
            foreach (MonoBehaviour b in pendingStart.ToArray())
            {
                if (b.destroyed) pendingStart.Remove(b);
                else if (b.onEnabled)
                {
                    pendingStart.Remove(b);
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Unity also calls FixedUpdate at its own rate; this loop never sends it.
            Call("Update");
            foreach (AsyncOperation op in loads.ToArray()) op.Tick();
            loads.RemoveAll(op => op.isDone);
            RunCoroutines(false);
            try { onTick?.Invoke(); } catch (Exception e) { Report(e); }
            Call("LateUpdate");
            RunCoroutines(true);
            Object[] due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in due) Object.DestroyImmediate(o);
            PlayerPrefs.Flush();
            Input.EndFrame();
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int n = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < n; i++) Step(dt);
        }

        public static void Click(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current)
            {
                position = go.transform.position,
                pointerCurrentRaycast = new RaycastResult { gameObject = go }
            };
            GameObject target = go;
            while (target.transform.parent != null && target.GetComponent<IPointerClickHandler>() == null) target = target.transform.parent.gameObject;
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
        }

        public static void PressKey(KeyCode key) => Input.pending.Add(key);

        public static void SendApplicationPause(bool pause)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnApplicationPause", pause);
        }

        public static void Reset()
        {
            destroyQueue.Clear();
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parentT == null) g.Kill();
            objects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            loads.Clear();
            errors.Clear();
            Resources.cache.Clear();
            frame = 0;
            timeD = unscaledD = 0;
            Time.timeScale = 1f;
            Time.deltaTime = Time.unscaledDeltaTime = 1f / 60f;
            Application.isQuitting = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Input.Clear();
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.onEnabled && b.started && !b.destroyed) Send(b, message);
        }

        internal static void SyncTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) c.Sync();
            foreach (Transform t in g.transform.children.ToArray()) SyncTree(t.go);
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == message && (mi.GetParameters().Length == 0 || mi.GetParameters().Length == args.Length)) { m = mi; break; }
                methods[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                if (r is System.Collections.IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }
}
