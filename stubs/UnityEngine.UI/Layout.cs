// Stand-in for Unity's UI (UnityEngine.UI) layout: layout groups, LayoutElement, ContentSizeFitter, LayoutUtility, LayoutRebuilder. Sizes are computed roughly; children are not moved.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        public virtual bool ignoreLayout { get; set; }
        public virtual float minWidth { get; set; } = -1;
        public virtual float minHeight { get; set; } = -1;
        public virtual float preferredWidth { get; set; } = -1;
        public virtual float preferredHeight { get; set; } = -1;
        public virtual float flexibleWidth { get; set; } = -1;
        public virtual float flexibleHeight { get; set; } = -1;
        public virtual int layoutPriority { get; set; } = 1;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public static class LayoutUtility
    {
        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0); }
        public static float GetPreferredWidth(RectTransform rect)
        {
            return Math.Max(GetMinWidth(rect), GetLayoutProperty(rect, e => e.preferredWidth, 0));
        }
        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0); }
        public static float GetPreferredHeight(RectTransform rect)
        {
            return Math.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight, 0));
        }
        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0); }

        // Among the enabled layout elements on the object, the highest priority giving a value >= 0 wins; ties take the largest.
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null) return 0;
            float result = defaultValue;
            int priority = int.MinValue;
            foreach (Component c in rect.GetComponents<Component>())
            {
                if (!(c is ILayoutElement e) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                float v = property(e);
                if (v < 0) continue;
                if (e.layoutPriority > priority) { priority = e.layoutPriority; result = v; }
                else if (e.layoutPriority == priority && v > result) result = v;
            }
            return result;
        }

        internal static bool Ignored(Transform t)
        {
            foreach (Component c in t.GetComponents<Component>())
            {
                if (c is ILayoutIgnorer i && i.ignoreLayout && (!(c is Behaviour b) || b.isActiveAndEnabled)) return true;
            }
            return false;
        }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        private RectOffset m_Padding = new RectOffset();
        private float[] m_Total = new float[4]; // min/preferred width, min/preferred height

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value ?? new RectOffset(); } }
        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The active children that take part in layout.
        protected List<RectTransform> rectChildren
        {
            get
            {
                List<RectTransform> list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform t = transform.GetChild(i);
                    if (t.gameObject.activeInHierarchy && t is RectTransform rt && !LayoutUtility.Ignored(t)) list.Add(rt);
                }
                return list;
            }
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, int axis)
        {
            m_Total[axis * 2] = totalMin;
            m_Total[axis * 2 + 1] = Math.Max(totalMin, totalPreferred);
        }

        // Children first, as Unity's rebuild does bottom-up.
        protected void CalculateChildren(bool vertical)
        {
            foreach (RectTransform child in rectChildren)
            {
                foreach (Component c in child.GetComponents<Component>())
                {
                    if (!(c is ILayoutElement e) || ReferenceEquals(c, this)) continue;
                    if (vertical) e.CalculateLayoutInputVertical(); else e.CalculateLayoutInputHorizontal();
                }
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { CalculateChildren(false); CalculateAxis(0); }
        public abstract void CalculateLayoutInputVertical();
        protected abstract void CalculateAxis(int axis);

        public virtual float minWidth { get { return m_Total[0]; } }
        public virtual float preferredWidth { get { return m_Total[1]; } }
        /// <summary>
        /// Fixed at -1 here, so a group never asks for extra space. Unity's group reports a
        /// flexible size worked out from its children.
        /// </summary>
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return m_Total[2]; } }
        public virtual float preferredHeight { get { return m_Total[3]; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }

        // Children are not positioned: nothing is drawn.
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        /// <summary>
        /// Both childScale flags are ignored here. In Unity they multiply each child's sizes by its
        /// local scale on that axis.
        /// </summary>
        public bool childScaleWidth { get; set; }
        public bool childScaleHeight { get; set; }
        public bool reverseArrangement { get; set; }

        protected abstract bool isVertical { get; }

        public override void CalculateLayoutInputVertical() { CalculateChildren(true); CalculateAxis(1); }

        // Along the group's axis sizes add up with spacing between; across it the largest child counts.
        protected override void CalculateAxis(int axis)
        {
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            bool along = (axis == 1) == isVertical;
            float min = 0, pref = 0;
            int n = 0;
            foreach (RectTransform child in rectChildren)
            {
                float cMin = axis == 0 ? LayoutUtility.GetMinWidth(child) : LayoutUtility.GetMinHeight(child);
                float cPref = axis == 0 ? LayoutUtility.GetPreferredWidth(child) : LayoutUtility.GetPreferredHeight(child);
                bool control = axis == 0 ? childControlWidth : childControlHeight;
                if (!control)
                {
                    cPref = axis == 0 ? child.sizeDelta.x : child.sizeDelta.y;
                    cMin = cPref;
                }
                if (along) { min += cMin; pref += cPref; }
                else { min = Math.Max(min, cMin); pref = Math.Max(pref, cPref); }
                n++;
            }
            if (along && n > 1) { min += spacing * (n - 1); pref += spacing * (n - 1); }
            SetLayoutInputForAxis(min + pad, pref + pad, axis);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool isVertical { get { return false; } }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool isVertical { get { return true; } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Corner startCorner { get; set; } = Corner.UpperLeft;
        public Axis startAxis { get; set; } = Axis.Horizontal;
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; } = new Vector2(0, 0);
        public Constraint constraint { get; set; } = Constraint.Flexible;
        public int constraintCount { get; set; } = 2;

        public override void CalculateLayoutInputVertical() { CalculateChildren(true); CalculateAxis(1); }

        // Flexible grids are taken as one row (width) wrapped to the group's current width (height).
        protected override void CalculateAxis(int axis)
        {
            int n = rectChildren.Count;
            int cols, rows;
            if (constraint == Constraint.FixedColumnCount) { cols = Math.Max(1, constraintCount); rows = (n + cols - 1) / cols; }
            else if (constraint == Constraint.FixedRowCount) { rows = Math.Max(1, constraintCount); cols = (n + rows - 1) / rows; }
            else
            {
                float width = rectTransform != null ? rectTransform.rect.width - padding.horizontal : 0;
                // For width, Unity's flexible grid takes a minimum of one column and a preferred
                // of ceil(sqrt(n)) columns, so 9 children give 1 and 3. Here both are n columns,
                // which is 9.
                cols = axis == 0 || width <= 0 ? Math.Max(1, n) : Math.Max(1, (int)((width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                rows = (n + cols - 1) / cols;
            }
            float size = axis == 0
                ? padding.horizontal + cols * cellSize.x + Math.Max(0, cols - 1) * spacing.x
                : padding.vertical + rows * cellSize.y + Math.Max(0, rows - 1) * spacing.y;
            SetLayoutInputForAxis(size, size, axis);
        }
    }

    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit { get; set; } = FitMode.Unconstrained;
        public FitMode verticalFit { get; set; } = FitMode.Unconstrained;
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // Sets the rect's size to the layout size of its own elements (a Text's text, a group's children).
        private void Fit(int axis)
        {
            FitMode mode = axis == 0 ? horizontalFit : verticalFit;
            RectTransform rt = rectTransform;
            if (mode == FitMode.Unconstrained || rt == null) return;
            foreach (Component c in GetComponents<Component>())
            {
                if (c is ILayoutElement e && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    if (axis == 0) e.CalculateLayoutInputHorizontal(); else e.CalculateLayoutInputVertical();
                }
            }
            float size = axis == 0
                ? (mode == FitMode.MinSize ? LayoutUtility.GetMinWidth(rt) : LayoutUtility.GetPreferredWidth(rt))
                : (mode == FitMode.MinSize ? LayoutUtility.GetMinHeight(rt) : LayoutUtility.GetPreferredHeight(rt));
            Vector2 s = rt.sizeDelta;
            // Unity applies the size with SetSizeWithCurrentAnchors. Writing sizeDelta gives that
            // size only when the rect's anchors meet on this axis.
            rt.sizeDelta = axis == 0 ? new Vector2(size, s.y) : new Vector2(s.x, size);
        }

        public virtual void SetLayoutHorizontal() { Fit(0); }
        public virtual void SetLayoutVertical() { Fit(1); }

        protected override void OnEnable() { SetLayoutHorizontal(); SetLayoutVertical(); }

        // Unity refits whenever the layout is dirty before the canvas draws; here that is once a frame.
        protected virtual void LateUpdate() { SetLayoutHorizontal(); SetLayoutVertical(); }
    }

    public static class LayoutRebuilder
    {
        // Lays out the subtree at once: inputs bottom-up, then controllers top-down.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            Calculate(layoutRoot, false);
            Apply(layoutRoot, false);
            Calculate(layoutRoot, true);
            Apply(layoutRoot, true);
        }

        /// <summary>
        /// Unity only queues a rebuild for the next canvas update, rooted at the outermost
        /// enclosing layout group. Here the given rect's subtree is rebuilt at once.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { ForceRebuildLayoutImmediate(rect); }

        /// <summary>
        /// Unity descends only into objects that have an ILayoutElement or ILayoutGroup. This
        /// visits every descendant.
        /// </summary>
        private static void Calculate(Transform t, bool vertical)
        {
            for (int i = 0; i < t.childCount; i++) Calculate(t.GetChild(i), vertical);
            foreach (Component c in t.GetComponents<Component>())
            {
                if (!(c is ILayoutElement e) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                if (vertical) e.CalculateLayoutInputVertical(); else e.CalculateLayoutInputHorizontal();
            }
        }

        /// <summary>
        /// Unity runs an object's ILayoutSelfController components before its other controllers and
        /// descends only into objects that have a controller. Here they run in component order and
        /// every descendant is visited.
        /// </summary>
        private static void Apply(Transform t, bool vertical)
        {
            foreach (Component c in t.GetComponents<Component>())
            {
                if (!(c is ILayoutController lc) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                if (vertical) lc.SetLayoutVertical(); else lc.SetLayoutHorizontal();
            }
            for (int i = 0; i < t.childCount; i++) Apply(t.GetChild(i), vertical);
        }
    }
}
