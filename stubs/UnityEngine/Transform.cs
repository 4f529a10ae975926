// Stand-in for UnityEngine.Transform and RectTransform: the object hierarchy (parent, children in
// sibling order, Find by path) and positions/rotations/scales with Unity's math (world = parent's
// TransformPoint of the local values; rotation = parent.rotation * localRotation). A RectTransform
// keeps anchoredPosition/sizeDelta/anchors/pivot as Unity does, its localPosition derived from them
// and the parent's rect; rect = its size placed around its pivot. Nothing is laid out or drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        // ---- hierarchy ----
        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // A path of child names separated by '/', each looked up among direct children (active or not).
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent || parent == this) return;   // parenting to itself has no effect
            for (var a = parent; a != null; a = a.m_Parent)
                if (a == this) { Application.CallLog("SetParent: a transform cannot be its own ancestor.", "", LogType.Error); return; }
            var go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Detach();
            if (parent != null) AttachTo(parent);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = parent == null ? ws : Div(ws, parent.lossyScale);
            }
            if (was != go.activeInHierarchy) go.ActivateTree(!was);
        }

        public void SetAsLastSibling()
        {
            // A root transform is never moved in this stub, while Unity reorders it among the
            // scene's root objects.
            if (m_Parent == null) return;
            m_Parent.children.Remove(this);
            m_Parent.children.Add(this);
        }

        /// <summary>
        /// A root always gives 0 here, while Unity gives its index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is in this stub, while Unity moves it among the
            // scene's root objects.
            if (m_Parent == null) return;
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(Mathf.Clamp(index, 0, m_Parent.children.Count), this);
        }

        internal void AttachTo(Transform p) { m_Parent = p; p.children.Add(this); }
        internal void Detach() { if (m_Parent != null) m_Parent.children.Remove(this); m_Parent = null; }

        internal virtual void CopyLocalTo(Transform t)
        {
            t.m_LocalPosition = m_LocalPosition;
            t.m_LocalRotation = m_LocalRotation;
            t.m_LocalScale = m_LocalScale;
        }

        // ---- local values ----
        public virtual Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Quaternion.Normalize(value); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        // ---- world values ----
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        internal Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            return Div(Quaternion.Inverse(m_LocalRotation) * (p - localPosition), m_LocalScale);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        // ---- moves ----
        public void Rotate(Vector3 eulers) { localRotation = m_LocalRotation * Quaternion.Euler(eulers); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public void LookAt(Vector3 worldPosition)
        {
            var f = worldPosition - position;
            if (f.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(f, Vector3.up);
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchoredPosition;
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        Rect ParentRect { get { var p = m_Parent as RectTransform; return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect; } }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        // The anchor reference point in the parent's local space.
        Vector2 Reference
        {
            get
            {
                var pr = ParentRect;
                return new Vector2(pr.xMin + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                                   pr.yMin + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
            }
        }

        public override Vector3 localPosition
        {
            get { var r = Reference; return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_LocalPosition.z); }
            set { var r = Reference; m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y); m_LocalPosition = value; }
        }

        internal override void CopyLocalTo(Transform t)
        {
            base.CopyLocalTo(t);
            var rt = t as RectTransform;
            if (rt == null) return;
            rt.m_AnchoredPosition = m_AnchoredPosition;
            rt.m_SizeDelta = m_SizeDelta;
            rt.m_AnchorMin = m_AnchorMin;
            rt.m_AnchorMax = m_AnchorMax;
            rt.m_Pivot = m_Pivot;
        }
    }
}
