/*
 * Forces the Image into sliced mode without a filled center, then, on every mesh rebuild, moves
 * listed vertices onto the four corners of the box bounding the corners array. UpdateImage marks
 * the vertices dirty so ModifyMesh runs again.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIFueMesh : BaseMeshEffect
{
	#region members

		#region public
			public Vector3[] corners = new Vector3[4];
		#endregion

		#region protected
		#endregion

		#region private
			/// <summary>
			/// Row n lists three vertex indices that are all placed at corners[n], so the mesh must
			/// hold at least 29 vertices.
			/// </summary>
			static int[,] triangles = {
					{  2,  7, 13 },
					{  6, 11, 16 },

					{ 19, 25, 28 },
					{ 14, 21, 24 }
			};
		#endregion

	#endregion

	#region methods
		#region public

			public override void ModifyMesh(VertexHelper vh)
			{
				Vector3 pmin;
				Vector3 pmax;
				pmin = pmax = corners[0];
				for (int i = 0; i < corners.Length; i++)
				{
					pmin = Vector3.Min(pmin, corners[i]);
					pmax = Vector3.Max(pmax, corners[i]);
				}
				// The corners are rewritten in place as min, (min x, max y), max and (max x, min
				// y), with z at 0 for the two mixed corners. For example, (2,3) and (0,1) become
				// (0,1), (0,3), (2,3), (2,1).
				corners[0] = pmin;
				corners[1] = new Vector3(pmin.x, pmax.y);
				corners[2] = pmax;
				corners[3] = new Vector3(pmax.x, pmin.y);
				UIVertex vertex = new UIVertex();
				for (int corner = 0; corner < 4; corner++)
				{
					for (int i = 0; i < 3; i++)
					{
						vh.PopulateUIVertex(ref vertex, triangles[corner, i]);
						vertex.position = corners[corner];
						vh.SetUIVertex(vertex, triangles[corner, i]);
					}
				}
			}
		#endregion

		#region protected

			protected override void OnEnable()
			{
				Image image = graphic as Image;
				if (image)
				{
					image.type = Image.Type.Sliced;
					image.fillCenter = false;
				}
			}

			public void UpdateImage()
			{
				graphic.SetVerticesDirty();
			}

		#endregion

		#region private
		#endregion

	#endregion
}
