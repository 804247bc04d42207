// Stand-in for the Unity engine's UnityEngine.Object: null rules, Instantiate, Destroy and the Find calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; } = "";
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static void Destroy(Object obj)
        {
            if (obj) PlayerLoop.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            // Only game objects are removed. A component passed here stays, where Unity would
            // remove it.
            if (obj is GameObject g) g.Kill();
        }

        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject g in PlayerLoop.objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                if (g is T x) found.Add(x);
                foreach (Component c in g.components) if (c is T y) found.Add(y);
            }
            return found.ToArray();
        }
    }
}
