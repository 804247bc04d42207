// Stand-in for the Unity engine's Object.Instantiate and its serialization rules (which fields are copied).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, (position, rotation));

        static T Clone<T>(T original, Transform parent, (Vector3, Quaternion)? place) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            root.asset = true;
            Transform t = root.transform;
            if (!parent) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            t.SetParent(parent, false);
            if (place != null) { t.position = place.Value.Item1; t.rotation = place.Value.Item2; }
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) Serial.CopyFields(c, pair.Value, map, 0);
            root.asset = false;
            PlayerLoop.SyncTree(root);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { layer = s.layer, tag = s.tag, activeFlag = s.activeFlag };
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.CopyFrom(s.transform);
            foreach (Component c in s.components)
            {
                if (c is Transform) continue;
                var n = (Component)Serial.New(c.GetType());
                n.go = g;
                g.components.Add(n);
                map[c] = n;
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
            }
            foreach (Transform child in s.transform.children)
            {
                Transform ct = CloneTree(child.go, map).transform;
                ct.parentT = g.transform;
                g.transform.children.Add(ct);
            }
            return g;
        }
    }

    static class Serial
    {
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        static readonly Type[] roots = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        internal static bool IsEngine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        internal static bool IsObj(Type t) => typeof(Object).IsAssignableFrom(t);

        internal static Type Element(Type t) =>
            t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        internal static bool IsClass(Type t) => t.IsClass && !t.IsAbstract && !IsObj(t) && t != typeof(string)
            && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
            && !(t.Namespace ?? "").StartsWith("System");

        static bool CanSerialize(Type t)
        {
            Type e = Element(t);
            if (e != null) return Element(e) == null && CanSerialize(e);
            return t.IsValueType || t == typeof(string) || IsObj(t) || IsClass(t) && !t.IsGenericType;
        }

        static bool IsDelegate(Type t) => typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType && Array.Exists(t.GetGenericArguments(), IsDelegate);

        internal static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && Array.IndexOf(roots, t) < 0; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || IsDelegate(f.FieldType) || f.FieldType.IsArray && IsDelegate(f.FieldType.GetElementType())) continue;
                    // Fields of game types are copied only when they are public, not read-only and
                    // of a serializable type; Unity also copies non-public fields marked
                    // SerializeField, which this stub skips.
                    if (IsEngine(t) || f.IsPublic && !f.IsInitOnly && CanSerialize(f.FieldType)) list.Add(f);
                }
            return fieldCache[type] = list;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        internal static object New(Type t) => Activator.CreateInstance(t, true);

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList l && Element(t) != null)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object e in l) n.Add(CopyValue(e, map, depth));
                return n;
            }
            if (depth > 8 || !(IsEngine(t) || IsClass(t))) return v;
            object c = New(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }
    }
}
