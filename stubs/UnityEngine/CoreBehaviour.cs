// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (messages, coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, onEnabled, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        internal void Sync()
        {
            if (destroyed || !(this is MonoBehaviour mb)) return;
            bool active = go.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                PlayerLoop.behaviours.Add(mb);
                PlayerLoop.pendingStart.Add(mb);
                PlayerLoop.Send(this, "Awake");
                active = go.activeInHierarchy;
            }
            bool want = active && mb.enabledFlag;
            if (want != onEnabled)
            {
                onEnabled = want;
                PlayerLoop.Send(this, want ? "OnEnable" : "OnDisable");
            }
            if (!active) PlayerLoop.StopCoroutines(mb);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag != value) { enabledFlag = value; Sync(); } }
        }
        public bool isActiveAndEnabled => enabledFlag && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
        public void StopAllCoroutines() => PlayerLoop.StopCoroutines(this);
        /// <summary>
        /// Unity's print logs through Debug.Log; this stub writes straight to standard output.
        /// </summary>
        public static void print(object message) => Console.Out.WriteLine(message);
    }
}
