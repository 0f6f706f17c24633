using UnityEngine;

/// <summary>
/// Must be on a GameObject that also has a MeshFilter
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class SceneMeshCombiner : MonoBehaviour
{
    public MeshFilter combinedMeshFilters;
    public MeshFilter[] meshFilters;
    public bool combineOnStart;

    [ContextMenu("Combine")]
    public void Combine()
    {
        if(combinedMeshFilters == null)
        {
            Debug.LogError("combinedMeshFilters is not assigned");
            return;
        }
        // Each source mesh is baked with its world matrix relative to the target, and its object is then hidden so it is
        // not drawn twice.
        var combine = new CombineInstance[meshFilters.Length];
        for(int i = 0; i < meshFilters.Length; ++i)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            combine[i].transform = combinedMeshFilters.transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].gameObject.SetActive(false);
        }

        // Vertices end up in the target's local space, so its own transform places them back in
        // world space.
        combinedMeshFilters.sharedMesh = new Mesh();
        combinedMeshFilters.sharedMesh.CombineMeshes(combine);
    }

    public void Start()
    {
        if(combineOnStart)
            Combine();
    }

    /// <summary>
    /// Unity calls Reset when the component is added in the editor; the target defaults to this
    /// object's MeshFilter.
    /// </summary>
    public void Reset()
    {
        combinedMeshFilters = GetComponent<MeshFilter>();
    }
}
