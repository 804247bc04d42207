// Stand-in for the Unity engine's GameObject: components, activation, hierarchy search.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true, asset, dying;
        readonly RectTransform rt;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Each object here gets a RectTransform, where Unity gives a plain Transform to
            // objects made outside UI.
            rt = new RectTransform { go = this };
            this.components.Add(rt);
            PlayerLoop.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => rt;
        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && !asset && !dying && (rt.parentT == null || rt.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeFlag) return;
            activeFlag = value;
            PlayerLoop.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return rt;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Resources.Fill(c);
            c.Sync();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (Component c in g.components) if (c is T t) found.Add(t);
            foreach (Transform child in g.rt.children) Collect(child.go, includeInactive, found);
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in rt.children.ToArray())
                foreach (GameObject g in child.go.Tree()) yield return g;
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject g in PlayerLoop.objects.ToArray())
            {
                if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                Transform t = g.rt;
                int i = parts.Length - 1;
                while (i > 0 && t.parentT != null && t.parentT.go.name == parts[i - 1]) { t = t.parentT; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.parentT == null)) return g;
            }
            return null;
        }

        internal void Kill()
        {
            if (destroyed) return;
            dying = true;
            PlayerLoop.SyncTree(this);
            var tree = new List<GameObject>(Tree());
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c.awoken && !c.destroyed) PlayerLoop.Send(c, "OnDestroy");
            rt.parentT?.children.Remove(rt);
            rt.parentT = null;
            var set = new HashSet<GameObject>(tree, ReferenceEqualityComparer.Instance);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            PlayerLoop.objects.RemoveAll(set.Contains);
            PlayerLoop.behaviours.RemoveAll(b => b.destroyed);
        }
    }
}
