// Stand-in for Unity's UnityEngine.UI.CanvasUpdate / ICanvasElement / CanvasUpdateRegistry: the elements waiting for a
// layout or graphic rebuild, run when the canvases update (Canvas.ForceUpdateCanvases / willRenderCanvases).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);

        Transform transform { get; }

        void LayoutComplete();

        void GraphicUpdateComplete();

        bool IsDestroyed();
    }

    public class CanvasUpdateRegistry
    {
        private static readonly CanvasUpdateRegistry s_Instance = new CanvasUpdateRegistry();

        private readonly List<ICanvasElement> m_LayoutRebuildQueue = new List<ICanvasElement>();
        private readonly List<ICanvasElement> m_GraphicRebuildQueue = new List<ICanvasElement>();
        private bool m_PerformingLayoutUpdate;
        private bool m_PerformingGraphicUpdate;

        protected CanvasUpdateRegistry()
        {
            Canvas.willRenderCanvases += PerformUpdate;
        }

        public static CanvasUpdateRegistry instance { get { return s_Instance; } }

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            TryRegisterCanvasElementForLayoutRebuild(element);
        }

        public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            if (element == null || s_Instance.m_LayoutRebuildQueue.Contains(element)) return false;
            s_Instance.m_LayoutRebuildQueue.Add(element);
            return true;
        }

        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            TryRegisterCanvasElementForGraphicRebuild(element);
        }

        public static bool TryRegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            // Unity logs an error when an element is added during a graphic rebuild; this stub
            // returns false without logging.
            if (element == null || s_Instance.m_PerformingGraphicUpdate || s_Instance.m_GraphicRebuildQueue.Contains(element)) return false;
            s_Instance.m_GraphicRebuildQueue.Add(element);
            return true;
        }

        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
            s_Instance.m_LayoutRebuildQueue.Remove(element);
            s_Instance.m_GraphicRebuildQueue.Remove(element);
        }

        public static bool IsRebuildingLayout() { return s_Instance.m_PerformingLayoutUpdate; }

        public static bool IsRebuildingGraphics() { return s_Instance.m_PerformingGraphicUpdate; }

        private static bool Alive(ICanvasElement e)
        {
            if (e == null) return false;
            var o = e as Object;
            if (!ReferenceEquals(o, null) && o == null) return false;
            return !e.IsDestroyed();
        }

        private static int ParentCount(Transform t)
        {
            int n = 0;
            for (var p = t == null ? null : t.parent; p != null; p = p.parent) n++;
            return n;
        }

        private void PerformUpdate()
        {
            m_PerformingLayoutUpdate = true;
            var layout = m_LayoutRebuildQueue.FindAll(Alive);
            m_LayoutRebuildQueue.Clear();
            // Parents before children.
            layout.Sort((a, b) => ParentCount(a.transform).CompareTo(ParentCount(b.transform)));
            for (int step = (int)CanvasUpdate.Prelayout; step <= (int)CanvasUpdate.PostLayout; step++)
                foreach (var e in layout)
                    if (Alive(e)) Run(e, (CanvasUpdate)step);
            foreach (var e in layout)
                if (Alive(e)) e.LayoutComplete();
            m_PerformingLayoutUpdate = false;

            // Unity runs clipper culling (ClipperRegistry) between the layout and graphic passes;
            // this stub goes straight to the graphics.
            m_PerformingGraphicUpdate = true;
            var graphics = m_GraphicRebuildQueue.FindAll(Alive);
            m_GraphicRebuildQueue.Clear();
            for (int step = (int)CanvasUpdate.PreRender; step < (int)CanvasUpdate.MaxUpdateValue; step++)
                foreach (var e in graphics)
                    if (Alive(e)) Run(e, (CanvasUpdate)step);
            foreach (var e in graphics)
                if (Alive(e)) e.GraphicUpdateComplete();
            m_PerformingGraphicUpdate = false;
        }

        private static void Run(ICanvasElement e, CanvasUpdate step)
        {
            try
            {
                e.Rebuild(step);
            }
            catch (System.Exception ex)
            {
                // Unity also passes the element's transform as the log context; here no context
                // object is given.
                Debug.LogException(ex);
            }
        }
    }
}
