/*
 * Invisible Graphic that lets its rectangle take UI raycasts without drawing anything, because its
 * mesh is always cleared. A raycast counts only while the component is enabled and the screen
 * point can be mapped onto the rect's plane. In the editor it draws lines between every pair of
 * the rect's corners in the graphic's color.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRaycastTarget : Graphic, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        if (enabled == false)
        {
            return false;
        }
        Vector2 point;
        // This fails only when the point cannot be projected onto the rect's plane, not when it
        // falls outside the rect.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out point) == false)
        {
            return false;
        }
        return true;
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }

    void OnDrawGizmos()
    {
        if (enabled == true)
        {
            Vector3[] fourCornersArray = new Vector3[4];
            rectTransform.GetWorldCorners(fourCornersArray);

            Color tempGizmosColor = Gizmos.color;
            Gizmos.color = color;
            for (int i = 0; i < 4; i++)
            {
                for (int j = i + 1; j  < 4; j++)
                {
                    // Corners go to screen space through Camera.main. The six corner pairs give
                    // four edges plus both diagonals.
                    Vector2 lineStart = RectTransformUtility.WorldToScreenPoint(Camera.main, fourCornersArray[i]);
                    Vector2 lineEnd = RectTransformUtility.WorldToScreenPoint(Camera.main, fourCornersArray[j]);
                    Gizmos.DrawLine(lineStart, lineEnd);
                }
            }
            // Restores the gizmo color so later gizmo drawing is unaffected.
            Gizmos.color = tempGizmosColor;
        }
    }
}
