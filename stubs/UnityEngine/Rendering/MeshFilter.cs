// Stand-in for Unity's UnityEngine.MeshFilter: holds the mesh a MeshRenderer draws. Reading mesh gives the
// filter its own copy of the shared mesh, as Unity does.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Owned;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set { m_Mesh = value; m_Owned = false; }
        }

        public Mesh mesh
        {
            get
            {
                if (!m_Owned)
                {
                    var copy = new Mesh();
                    if (m_Mesh)
                    {
                        copy.name = m_Mesh.name + " Instance";
                        copy.vertices = m_Mesh.vertices;
                        copy.triangles = m_Mesh.triangles;
                        copy.colors = m_Mesh.colors;
                        copy.bounds = m_Mesh.bounds;
                    }
                    m_Mesh = copy;
                    m_Owned = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Owned = true; }
        }
    }
}
