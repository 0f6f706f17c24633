// Stand-in for Unity's UnityEngine.Mesh (+ CombineInstance): vertices, triangles and colours kept in arrays;
// bounds recalculated from the vertices; CombineMeshes joins meshes after moving each by its matrix.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        Color[] m_Colors = new Color[0];
        Vector3[] m_Normals = new Vector3[0];

        public Mesh() { }

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
        }

        public int vertexCount => m_Vertices.Length;

        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            // No index is checked against vertexCount and bounds are left as they were, whereas
            // Unity rejects out-of-range indices and recalculates bounds when triangles are
            // assigned.
            set => m_Triangles = value == null ? new int[0] : (int[])value.Clone();
        }

        public Color[] colors
        {
            get => (Color[])m_Colors.Clone();
            set => m_Colors = value == null ? new Color[0] : (Color[])value.Clone();
        }

        /// <summary>
        /// Read-only in this stub; Unity's Mesh.normals can also be set.
        /// </summary>
        public Vector3[] normals => (Vector3[])m_Normals.Clone();

        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            for (var i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
            bounds = b;
        }

        // Each vertex normal is the normalized sum of the face normals of the triangles using it.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (var t = 0; t + 2 < m_Triangles.Length; t += 3)
            {
                int a = m_Triangles[t], b = m_Triangles[t + 1], c = m_Triangles[t + 2];
                if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                var face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (var i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();
            var cols = new List<Color>();
            var anyColors = false;
            foreach (var ci in combine)
            {
                if (ReferenceEquals(ci.mesh, null)) continue;
                if (ci.mesh.m_Colors.Length > 0) anyColors = true;
            }
            foreach (var ci in combine)
            {
                var m = ci.mesh;
                if (ReferenceEquals(m, null)) continue;
                var offset = verts.Count;
                foreach (var v in m.m_Vertices) verts.Add(ci.transform.MultiplyPoint3x4(v));
                foreach (var t in m.m_Triangles) tris.Add(t + offset);
                if (anyColors)
                    for (var i = 0; i < m.m_Vertices.Length; i++)
                        cols.Add(i < m.m_Colors.Length ? m.m_Colors[i] : Color.white);
            }
            // Normals are not combined and the mesh keeps its old ones, whereas Unity's
            // CombineMeshes also merges the meshes' normals.
            m_Vertices = verts.ToArray();
            m_Triangles = tris.ToArray();
            m_Colors = cols.ToArray();
            RecalculateBounds();
        }
    }
}
