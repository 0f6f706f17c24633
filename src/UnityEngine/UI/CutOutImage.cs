/*
 * Image whose raycast hit area has a rectangular hole: points inside borderRect, in the image's
 * local space, let clicks pass through.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	public class CutOutImage : CustomShapeImage
	{
		Rect borderRect;

		public void SetTargetRect(Rect border)
		{
			borderRect = border;
		}

		public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
		{
			Vector2 localMousePos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out localMousePos);

			// Until SetTargetRect is called, the rect has zero size and contains no points, so the
			// whole image takes hits. The result is also stored in isRaycasting.
			isRaycasting = !borderRect.Contains(localMousePos);

			return isRaycasting;
		}
	}
}
