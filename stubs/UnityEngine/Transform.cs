// Stand-in for Unity: Transform and RectTransform (no rotation: euler angles are stored only)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentRef;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Vector3 localScaleValue = Vector3.one;
        internal Vector3 localEulerValue;

        internal void CopyFrom(Transform o)
        {
            localPositionValue = o.localPositionValue; localScaleValue = o.localScaleValue; localEulerValue = o.localEulerValue;
            parentRef = o.parentRef;
            if (parentRef != null) parentRef.children[parentRef.children.IndexOf(o)] = this;
            children.AddRange(o.children);
            foreach (var c in children) c.parentRef = this;
        }

        public Transform parent { get => parentRef; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentRef) return;
            for (Transform t = p; t != null; t = t.parentRef) if (t == this) return;
            Vector3 pos = position, scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            bool wasRoot = parentRef == null;
            parentRef?.children.Remove(this);
            parentRef = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; localScale = Div(scale, p == null ? Vector3.one : p.lossyScale); }
            if (gameObject.asset || gameObject.destroyed) return;
            if (wasRoot != (p == null)) Loop.RootsChanged();
            bool isActive = gameObject.activeInHierarchy;
            if (!wasActive && isActive) Loop.WakeTree(gameObject);
            else if (wasActive && !isActive) Loop.Deactivated(gameObject);
        }

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }
        public Vector3 lossyScale => parentRef == null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue);
        public Vector3 position
        {
            // World position here ignores the parent's rotation and only adds the parent's
            // position and scaled offset. In Unity, the parent's rotation also turns the offset.
            get => parentRef == null ? localPositionValue : parentRef.position + Vector3.Scale(parentRef.lossyScale, localPositionValue);
            set => localPositionValue = parentRef == null ? value : Div(value - parentRef.position, parentRef.lossyScale);
        }
        public Vector3 localEulerAngles { get => localEulerValue; set => localEulerValue = value; }
        public Vector3 eulerAngles
        {
            // The angles are summed and stored as they are, not wrapped to 0–360 or turned into a
            // rotation. Unity derives eulerAngles from the rotation.
            get => parentRef == null ? localEulerValue : parentRef.eulerAngles + localEulerValue;
            set => localEulerValue = parentRef == null ? value : value - parentRef.eulerAngles;
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void Translate(Vector3 delta) => position += delta;
        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);

        public int GetSiblingIndex() => parentRef == null ? 0 : parentRef.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentRef == null) return;
            var l = parentRef.children;
            l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentRef) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (var c in new List<Transform>(children)) c.SetParent(null); }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax, anchorMin, anchorMax = Vector2.one, anchoredPosition, sizeDelta, pivot = new Vector2(0.5f, 0.5f);
    }
}
