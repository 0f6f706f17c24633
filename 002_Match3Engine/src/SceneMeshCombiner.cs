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
        // Each source mesh is baked with its world matrix, and its object is then hidden so it is
        // not drawn twice.
        var combine = new CombineInstance[meshFilters.Length];
        for(int i = 0; i < meshFilters.Length; ++i)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].gameObject.SetActive(false);
        }

        // Vertices end up in world space, so this object's own transform is applied on top of
        // them.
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
