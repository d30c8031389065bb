// Stand-in of the Unity engine (Transform, RectTransform), written for running the game without Unity.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        protected Transform() { }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var l = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            l = Quaternion.Inverse(m_localRotation) * (l - m_localPosition);
            return new Vector3(Div(l.x, m_localScale.x), Div(l.y, m_localScale.y), Div(l.z, m_localScale.z));
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of itself or of its own child"); return; }
            bool wasRunning = EngineHost.IsRunning(m_go);
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            if (m_parent != null) EngineHost.RemoveRef(m_parent.m_children, this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                rotation = wr; position = wp;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
            }
            EngineHost.RunningChanged(m_go, wasRunning);
        }
        internal void AttachRaw(Transform p) { if (m_parent != null) EngineHost.RemoveRef(m_parent.m_children, this); m_parent = p; p?.m_children.Add(this); }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.m_children) if (c.m_go.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex() => m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (m_parent == null) return;
            var l = m_parent.m_children; EngineHost.RemoveRef(l, this);
            l.Insert(Mathf.Clamp(index, 0, l.Count), this);
        }
        public void SetAsLastSibling() { if (m_parent != null) SetSiblingIndex(m_parent.m_children.Count); }
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
            rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(translation) : translation; }
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        /// <summary>
        /// Enumerates a copy of the child list taken when the loop starts, so changes during a
        /// foreach are not seen; Unity's enumerator reads the live list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        internal RectTransform() { }
        /// <summary>
        /// Here just the local x and y, with none of the offset from anchors and the parent's rect
        /// that Unity applies.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }
        /// <summary>
        /// Size comes from sizeDelta alone, as in Unity only when anchorMin equals anchorMax; with
        /// stretched anchors Unity adds the parent's size, which this stub ignores.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
