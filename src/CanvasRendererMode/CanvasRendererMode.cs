/*
 * Holds one named canvas setup and applies it to the main UI canvas. It records the canvas's
 * render mode, sorting layer, plane distance and sorting order so that RevertMode can put them
 * back. ApplyMode must run before RevertMode, because RevertMode uses the canvas captured by
 * ApplyMode and then clears it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CanvasRendererMode
{
    [System.Serializable]
    public class CanvasRendererMode
    {
        /// <summary>
        /// The key that CanvasRendererModeController matches when looking up a mode.
        /// </summary>
        public string id;
        public RenderMode mode;
        public string sortingLayerName;
        public int orderLayer;
        public int planeDistance;

        private Canvas m_Canvas;
        private RenderMode m_RenderMode;
        private string m_SortingLayer;
        private float m_PlaneDistance;
        private int m_SortingOrder;


        public void ApplyMode(Camera camera)
        {
            m_Canvas = MonoSingleton<UIMainController>.Instance.Canvas;
            m_RenderMode = m_Canvas.renderMode;
            m_SortingLayer = m_Canvas.sortingLayerName;
            m_PlaneDistance = m_Canvas.planeDistance;
            m_SortingOrder = m_Canvas.sortingOrder;

            m_Canvas.renderMode = mode;
            m_Canvas.worldCamera = camera;
            m_Canvas.sortingLayerName = sortingLayerName;
            m_Canvas.sortingOrder = orderLayer;
            m_Canvas.planeDistance = planeDistance;
            
        }

        public void RevertMode()
        {
            m_Canvas.renderMode = m_RenderMode;
            m_Canvas.sortingLayerName = m_SortingLayer;
            m_Canvas.planeDistance = m_PlaneDistance;
            m_Canvas.sortingOrder = m_SortingOrder;

            m_Canvas = null;
        }
    }
}
