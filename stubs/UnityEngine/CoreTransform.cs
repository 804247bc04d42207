// Stand-in for the Unity engine's Transform and RectTransform (world position = parent's + local).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localEuler;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition { get; set; }
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        public Vector3 localEulerAngles { get => localEuler; set { localEuler = value; localRot = Quaternion.Euler(value); } }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; localEuler = localRot.eulerAngles; }
        }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => parentT;
        public int childCount => children.Count;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (!parent) parent = null;
            if (parent == parentT) return;
            for (Transform a = parent; a != null; a = a.parentT) if (a == this) return;
            Vector3 world = position;
            Quaternion worldRot = rotation;
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
            if (worldPositionStays) { position = world; rotation = worldRot; }
            PlayerLoop.SyncTree(go);
        }

        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal void CopyFrom(Transform t)
        {
            localPosition = t.localPosition; localEuler = t.localEuler; localRot = t.localRot; localScale = t.localScale;
            if (this is RectTransform r && t is RectTransform o) r.sizeDelta = o.sizeDelta;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
