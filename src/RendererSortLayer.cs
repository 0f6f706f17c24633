/*
 * Applies the chosen sorting layer and order to the assigned renderer at Start; the context menu
 * entry runs the same method in the editor.
 */
using UnityEngine;

public class RendererSortLayer : MonoBehaviour
{
    public Renderer renderer;
    public int sortingOrder;
    [SortingLayer]
    public string sortingLayerName = "Default";

    [ContextMenu("Set")]
    void Start()
    {
        renderer.sortingLayerName = sortingLayerName;
        renderer.sortingOrder = sortingOrder;
    }
}
