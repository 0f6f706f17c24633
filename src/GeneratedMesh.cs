/*
 * Builds a four-vertex quad mesh from height and width and colours all its vertices with one
 * colour. With height 1 and width 1 the corners are (0,0), (0.5,0.25), (1,0) and (0.5,-0.25), a
 * diamond whose edges follow a 2:1 slope. Setting color rewrites the vertex colours, so a mesh
 * must exist (generated or assigned) first.
 */
using UnityEngine;
#pragma warning disable 618

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class GeneratedMesh : MonoBehaviour
{
    private const string MESH_NAME = "GeneratedMesh";
#pragma warning disable 649
    public MeshFilter meshFilter;
    public Mesh mesh;
    #pragma warning restore 649
    public Color m_color = Color.black;
    public float height = 1f;
    public float width = 1f;

    /// <summary>
    /// Run from the component's context menu; builds a new mesh on each run.
    /// </summary>
    [ContextMenu("GenerateMesh")]
    void GenerateMesh()
    {
        Vector3[] vert = new Vector3[4];
        vert[0] = Vector3.zero;
        // Edges run at a 2:1 slope: moving x by h/2 raises y by h/4, and the width edge descends
        // by w/4.
        vert[1] = new Vector3(height/2, height/4);
        vert[2] = new Vector3(height/2 + width/2, height/4 - width/4);
        vert[3] = new Vector3(width / 2, -width / 4);

        mesh = new Mesh();
        mesh.name = MESH_NAME;
        mesh.vertices = vert;
        SetColor();
        // Two triangles, 0-1-2 and 0-2-3, cover the quad.
        mesh.triangles = new[] {0, 1, 2, 0, 2, 3};
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        meshFilter.mesh = mesh;
    }

    /// <summary>
    /// Setting the colour repaints the mesh immediately.
    /// </summary>
    public Color color
    {
        get { return m_color; }
        set
        {
            m_color = value;
            SetColor();
        }
    }
    
    void SetColor()
    {
        // One colour per vertex, matching the mesh's four vertices.
        var colors = new Color[4];

        for (int i = 0; i < 4; i++)
        {
            colors[i] = m_color;
        }

        mesh.colors = colors;
    }
}
