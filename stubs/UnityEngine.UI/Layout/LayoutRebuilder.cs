// Stand-in for Unity's UnityEngine.UI.LayoutRebuilder: runs the layout of a subtree (sizes bottom-up, then positions
// top-down, horizontal before vertical), at once or when the canvases next update.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class LayoutRebuilder : ICanvasElement
    {
        private RectTransform m_ToRebuild;

        private LayoutRebuilder(RectTransform controller)
        {
            m_ToRebuild = controller;
        }

        public Transform transform { get { return m_ToRebuild; } }

        public bool IsDestroyed() { return m_ToRebuild == null; }

        public void Rebuild(CanvasUpdate executing)
        {
            if (executing == CanvasUpdate.Layout) RunLayout(m_ToRebuild);
        }

        /// <summary>
        /// Empty in this stub: Unity returns the rebuilder to its pool here, whereas this stub
        /// keeps no pool and builds a new rebuilder for each queued request.
        /// </summary>
        public void LayoutComplete() { }

        public void GraphicUpdateComplete() { }

        public override bool Equals(object obj)
        {
            var other = obj as LayoutRebuilder;
            return other != null && ReferenceEquals(other.m_ToRebuild, m_ToRebuild);
        }

        public override int GetHashCode()
        {
            return m_ToRebuild == null ? 0 : m_ToRebuild.GetHashCode();
        }

        public override string ToString()
        {
            return "(Layout Rebuilder for) " + m_ToRebuild;
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            RunLayout(layoutRoot);
        }

        private static void RunLayout(RectTransform root)
        {
            if (root == null) return;
            PerformLayoutCalculation(root, e => e.CalculateLayoutInputHorizontal());
            PerformLayoutControl(root, c => c.SetLayoutHorizontal());
            PerformLayoutCalculation(root, e => e.CalculateLayoutInputVertical());
            PerformLayoutControl(root, c => c.SetLayoutVertical());
        }

        private static List<T> Enabled<T>(RectTransform rect) where T : class
        {
            var list = new List<T>();
            foreach (var c in rect.GetComponents<Component>())
            {
                var t = c as T;
                if (t == null) continue;
                var b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                list.Add(t);
            }
            return list;
        }

        // Children first, so a group's sizes can use its children's.
        private static void PerformLayoutCalculation(RectTransform rect, Action<ILayoutElement> action)
        {
            if (rect == null) return;
            var elements = Enabled<ILayoutElement>(rect);
            // Unity walks the subtree when an ILayoutGroup component is merely present, enabled or
            // not. This stub requires an enabled one, so a rect that holds only a disabled group
            // and no enabled element skips its children.
            if (elements.Count == 0 && Enabled<ILayoutGroup>(rect).Count == 0) return;
            for (int i = 0; i < rect.childCount; i++)
                PerformLayoutCalculation(rect.GetChild(i) as RectTransform, action);
            foreach (var e in elements) action(e);
        }

        // Parents first; on one object the self controllers before the groups.
        private static void PerformLayoutControl(RectTransform rect, Action<ILayoutController> action)
        {
            if (rect == null) return;
            var controllers = Enabled<ILayoutController>(rect);
            if (controllers.Count == 0) return;
            foreach (var c in controllers)
                if (c is ILayoutSelfController) action(c);
            foreach (var c in controllers)
                if (!(c is ILayoutSelfController)) action(c);
            for (int i = 0; i < rect.childCount; i++)
                PerformLayoutControl(rect.GetChild(i) as RectTransform, action);
        }

        // Queues the layout of the topmost layout group above rect (or of rect's own controller).
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null || rect.gameObject == null) return;
            RectTransform layoutRoot = rect;
            var parent = rect.parent as RectTransform;
            bool valid = true;
            while (valid && parent != null)
            {
                valid = Enabled<ILayoutGroup>(parent).Count > 0;
                if (valid) layoutRoot = parent;
                parent = parent.parent as RectTransform;
            }
            if (layoutRoot == rect && Enabled<ILayoutController>(layoutRoot).Count == 0) return;
            CanvasUpdateRegistry.TryRegisterCanvasElementForLayoutRebuild(new LayoutRebuilder(layoutRoot));
        }
    }
}
