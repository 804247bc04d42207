// Stand-in for the Unity engine's UnityEngine.Object: null rules, Instantiate, Destroy and the Find calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool destroyed;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) PlayerLoop.destroyQueue.Add(new KeyValuePair<Object, double>(obj, PlayerLoop.timeD + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g) g.Kill();
            else if (obj is Component c) { if (!(c is Transform)) c.Kill(); }
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject g in PlayerLoop.objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) return g;
                foreach (Component c in g.components) if (type.IsInstanceOfType(c)) return c;
            }
            return null;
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
