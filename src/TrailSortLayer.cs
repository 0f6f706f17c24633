/*
 * Sets the sorting layer of the TrailRenderer on the same GameObject at Start. setTrailRenderer
 * can be called again to reapply it, and it needs a TrailRenderer on that GameObject.
 */
using UnityEngine;

public class TrailSortLayer : MonoBehaviour
{

    [SerializeField]
    private string LayerName = "Particles";


    void Start()
    {
        setTrailRenderer();
    }

    public void setTrailRenderer()
    {
        var trail = GetComponent<TrailRenderer>();
        trail.sortingLayerName = LayerName;
    }
}
