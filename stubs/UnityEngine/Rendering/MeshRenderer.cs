// Stand-in for Unity's UnityEngine.MeshRenderer and SkinnedMeshRenderer: renderers of meshes; all they hold
// is in Renderer.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }
}
