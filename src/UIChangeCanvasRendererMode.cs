/*
 * While alive, switches the main UI canvas to camera space with the configured camera, sorting
 * order and layer, and restores the saved render mode and sorting layer on destroy.
 */
using UnityEngine;

public class UIChangeCanvasRendererMode : MonoBehaviour
{
    public Camera canvasCamera;
    public string sortingLayerName;
    public int layer;

    protected Canvas m_Canvas;

    protected RenderMode m_Mode;
    
    protected string m_SortingLayerName;

    protected void Awake()
    {
        if (!MonoSingleton<UIMainController>.HasInstance)
        {
            // Leaves m_Canvas null, which makes OnDestroy skip restoring.
            return;
        }

        m_Canvas = MonoSingleton<UIMainController>.Instance.GetComponent<Canvas>();

        m_Mode = m_Canvas.renderMode;
        m_SortingLayerName = m_Canvas.sortingLayerName;

        m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;
        m_Canvas.worldCamera = canvasCamera;
        m_Canvas.sortingOrder = layer;
        m_Canvas.sortingLayerName = sortingLayerName;
    }

    protected void OnDestroy()
    {
        if (m_Canvas)
        {
            m_Canvas.renderMode = m_Mode;
            // The order is reset to 0 rather than to a saved value.
            m_Canvas.sortingOrder = 0;
            m_Canvas.sortingLayerName = sortingLayerName;
            m_Canvas.sortingLayerName = m_SortingLayerName;
        }
    }
}
