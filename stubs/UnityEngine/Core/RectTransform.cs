// Stand-in for Unity's engine (UnityEngine): RectTransform (anchors, pivot, size; the rect follows the parent's rect).
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_anchored, m_sizeDelta = new Vector2(100f, 100f), m_pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        Vector2 ParentSize => m_parent is RectTransform p ? p.rect.size : Vector2.zero;
        Vector2 AnchorReference
        {
            get
            {
                if (!(m_parent is RectTransform p)) return Vector2.zero;
                Rect pr = p.rect;
                Vector2 a = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
                return pr.position + Vector2.Scale(pr.size, a);
            }
        }
        internal override Vector3 LocalPos
        {
            get { Vector2 r = AnchorReference + m_anchored; return new Vector3(r.x, r.y, m_localPosition.z); }
            set { m_anchored = (Vector2)value - AnchorReference; m_localPosition = new Vector3(0f, 0f, value.z); }
        }

        public Vector2 anchoredPosition { get => m_anchored; set => m_anchored = value; }
        public Vector3 anchoredPosition3D
        {
            get => new Vector3(m_anchored.x, m_anchored.y, m_localPosition.z);
            set { m_anchored = value; m_localPosition.z = value.z; }
        }
        public Vector2 anchorMin { get => m_anchorMin; set => m_anchorMin = value; }
        public Vector2 anchorMax { get => m_anchorMax; set => m_anchorMax = value; }
        public Vector2 sizeDelta { get => m_sizeDelta; set => m_sizeDelta = value; }
        public Vector2 pivot { get => m_pivot; set => m_pivot = value; }
        public Vector2 offsetMin
        {
            get => m_anchored - Vector2.Scale(m_sizeDelta, m_pivot);
            set
            {
                Vector2 d = value - offsetMin;
                m_sizeDelta -= d;
                m_anchored += Vector2.Scale(d, Vector2.one - m_pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => m_anchored + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot);
            set
            {
                Vector2 d = value - offsetMax;
                m_sizeDelta += d;
                m_anchored += Vector2.Scale(d, m_pivot);
            }
        }
        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentSize, m_anchorMax - m_anchorMin) + m_sizeDelta;
                return new Rect(-Vector2.Scale(m_pivot, size), size);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 s = m_sizeDelta;
            s[i] = size - ParentSize[i] * (m_anchorMax[i] - m_anchorMin[i]);
            m_sizeDelta = s;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            Vector2 amin = m_anchorMin, amax = m_anchorMax, sd = m_sizeDelta, ap = m_anchored;
            amin[i] = amax[i] = end ? 1f : 0f;
            sd[i] = size;
            ap[i] = end ? -inset - size * (1f - m_pivot[i]) : inset + size * m_pivot[i];
            m_anchorMin = amin; m_anchorMax = amax; m_sizeDelta = sd; m_anchored = ap;
        }
        void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        /// <summary>
        /// GetLocalCorners is private here but public in Unity. An array that is null or has fewer
        /// than four elements throws here, while Unity logs an error and returns.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
    }
}
