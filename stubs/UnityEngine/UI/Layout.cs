// Stand-in for Unity's engine (UnityEngine.UI): layout groups place their children's rects from their sizes, padding, spacing and alignment.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        protected RectOffset m_Padding = new RectOffset();
        protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        internal readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        internal Vector2 m_TotalMin, m_TotalPreferred, m_TotalFlexible;

        protected LayoutGroup() { }
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                var rect = transform.GetChild(i) as RectTransform;
                if (rect != null && rect.gameObject.activeInHierarchy) m_RectChildren.Add(rect);
            }
        }
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        internal float Alignment(int axis) { return axis == 0 ? ((int)m_ChildAlignment % 3) * 0.5f : ((int)m_ChildAlignment / 3) * 0.5f; }

        internal float StartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
            return (axis == 0 ? m_Padding.left : m_Padding.top) + (rectTransform.rect.size[axis] - required) * Alignment(axis);
        }

        internal static void Place(RectTransform rect, int axis, float pos, float size)
        {
            Vector2 anchorMin = rect.anchorMin, anchorMax = rect.anchorMax, sizeDelta = rect.sizeDelta, position = rect.anchoredPosition;
            anchorMin[axis] = anchorMax[axis] = axis == 0 ? 0f : 1f;
            sizeDelta[axis] = size;
            position[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            rect.sizeDelta = sizeDelta;
            rect.anchoredPosition = position;
        }

        internal static void Sizes(RectTransform rect, int axis, out float min, out float preferred)
        {
            min = preferred = 0f;
            var group = rect.GetComponent<LayoutGroup>();
            var text = rect.GetComponent<Text>();
            var image = rect.GetComponent<Image>();
            // An image's preferred size here is its sprite's pixel size; Unity divides it by the
            // image's pixels per unit.
            if (group != null && group.enabled) preferred = group.m_TotalPreferred[axis];
            else if (text != null && text.enabled) preferred = axis == 0 ? text.preferredWidth : text.preferredHeight;
            else if (image != null && image.enabled && image.sprite != null) preferred = image.sprite.rect.size[axis];
            var element = rect.GetComponent<LayoutElement>();
            if (element != null && element.enabled)
            {
                float elementMin = axis == 0 ? element.minWidth : element.minHeight;
                float elementPreferred = axis == 0 ? element.preferredWidth : element.preferredHeight;
                if (elementMin >= 0f) min = elementMin;
                if (elementPreferred >= 0f) preferred = elementPreferred;
            }
            preferred = Mathf.Max(min, preferred);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        protected float m_Spacing;
        protected bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true, m_ChildControlWidth = true, m_ChildControlHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        void ChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
        {
            min = preferred = child.sizeDelta[axis];
            if (axis == 0 ? m_ChildControlWidth : m_ChildControlHeight) Sizes(child, axis, out min, out preferred);
            flexible = (axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight) ? 1f : 0f;
        }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float padding = axis == 0 ? m_Padding.horizontal : m_Padding.vertical;
            float totalMin = padding, totalPreferred = padding, totalFlexible = 0f;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            foreach (var child in m_RectChildren)
            {
                ChildSizes(child, axis, out float min, out float preferred, out float flexible);
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + padding, totalMin);
                    totalPreferred = Mathf.Max(preferred + padding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + m_Spacing;
                    totalPreferred += preferred + m_Spacing;
                    totalFlexible += flexible;
                }
            }
            if (!alongOtherAxis && m_RectChildren.Count > 0) { totalMin -= m_Spacing; totalPreferred -= m_Spacing; }
            m_TotalMin[axis] = totalMin;
            m_TotalPreferred[axis] = Mathf.Max(totalMin, totalPreferred);
            m_TotalFlexible[axis] = totalFlexible;
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            float padding = axis == 0 ? m_Padding.horizontal : m_Padding.vertical;
            bool control = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            float alignment = Alignment(axis);
            if (isVertical ^ (axis == 1))
            {
                foreach (var child in m_RectChildren)
                {
                    ChildSizes(child, axis, out float min, out float preferred, out float flexible);
                    float required = Mathf.Clamp(size - padding, min, flexible > 0f ? size : preferred);
                    float start = StartOffset(axis, required);
                    if (control) Place(child, axis, start, required);
                    else Place(child, axis, start + (required - child.sizeDelta[axis]) * alignment, child.sizeDelta[axis]);
                }
                return;
            }
            float pos = axis == 0 ? m_Padding.left : m_Padding.top;
            float surplus = size - m_TotalPreferred[axis], flexibleMultiplier = 0f;
            if (surplus > 0f)
            {
                if (m_TotalFlexible[axis] == 0f) pos = StartOffset(axis, m_TotalPreferred[axis] - padding);
                else flexibleMultiplier = surplus / m_TotalFlexible[axis];
            }
            foreach (var child in m_RectChildren)
            {
                ChildSizes(child, axis, out float min, out float preferred, out float flexible);
                // When the rect is smaller than the total preferred size, children still get their
                // preferred size and overflow; Unity's group shrinks them toward their min sizes
                // in that case.
                float childSize = preferred + flexible * flexibleMultiplier;
                if (control) Place(child, axis, pos, childSize);
                else Place(child, axis, pos + (childSize - child.sizeDelta[axis]) * alignment, child.sizeDelta[axis]);
                pos += childSize + m_Spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, false); }
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, false); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, true); }
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, true); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }

        int Columns()
        {
            float width = rectTransform.rect.size.x - m_Padding.horizontal + spacing.x;
            return Mathf.Max(1, Mathf.FloorToInt(width / (cellSize.x + spacing.x) + 0.001f));
        }

        void CalcAxis(int axis)
        {
            // Both totals come from the columns that fit the current width; Unity's grid, under
            // its flexible constraint, gives one column as the horizontal minimum and about the
            // square root of the child count as the preferred width.
            int columns = Columns(), lines = axis == 0 ? columns : Mathf.CeilToInt(m_RectChildren.Count / (float)columns);
            float size = (axis == 0 ? m_Padding.horizontal : m_Padding.vertical) + lines * (cellSize[axis] + spacing[axis]) - (lines > 0 ? spacing[axis] : 0f);
            m_TotalMin[axis] = m_TotalPreferred[axis] = size;
        }

        void SetAxis(int axis)
        {
            int columns = Columns();
            for (int i = 0; i < m_RectChildren.Count; i++)
            {
                int index = axis == 0 ? i % columns : i / columns;
                // Cells start at the top-left padding corner, and childAlignment has no effect
                // here, whereas Unity's grid uses it to offset the whole block of cells.
                Place(m_RectChildren[i], axis, (axis == 0 ? m_Padding.left : m_Padding.top) + index * (cellSize[axis] + spacing[axis]), cellSize[axis]);
            }
        }

        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAxis(0); }
        public override void CalculateLayoutInputVertical() { CalcAxis(1); }
        public override void SetLayoutHorizontal() { SetAxis(0); }
        public override void SetLayoutVertical() { SetAxis(1); }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            var groups = new List<LayoutGroup>();
            foreach (var group in layoutRoot.GetComponentsInChildren<LayoutGroup>())
                if (group.enabled) groups.Add(group);
            for (int i = groups.Count - 1; i >= 0; i--) groups[i].CalculateLayoutInputHorizontal();
            foreach (var group in groups) group.SetLayoutHorizontal();
            for (int i = groups.Count - 1; i >= 0; i--) groups[i].CalculateLayoutInputVertical();
            foreach (var group in groups) group.SetLayoutVertical();
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            var root = rect;
            while (root != null && root.parent is RectTransform parent && parent.GetComponent<LayoutGroup>() != null) root = parent;
            // Rebuilds at once, whereas Unity's method only marks the layout and rebuilds it at
            // the next canvas update.
            ForceRebuildLayoutImmediate(root);
        }
    }
}
