/*
 * Serializable snapshot of a RectTransform's layout. Two static helpers copy values between a
 * RectTransform and a snapshot in each direction, and Clone makes an independent copy.
 */
using UnityEngine;

namespace Presets
{
	[System.Serializable]
	public class RectTransformData : System.ICloneable
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		/// <summary>
		/// Defaults stretch across the whole parent with a centred pivot, at normal scale and no
		/// rotation.
		/// </summary>
		public Vector2 anchorMin = Vector2.zero;
		public Vector2 anchorMax = Vector2.one;

		public Vector2 pivot = Vector2.one * 0.5f;

		public Vector3 rotation = Vector3.zero;
		public Vector3 scale = Vector3.one;

		public static void CopyRectTranformFromData(RectTransform rectTransform, RectTransformData data)
		{
			// A null transform or null data makes the call do nothing.
			if (rectTransform == null || data == null) { return; }

			rectTransform.anchoredPosition = data.anchoredPosition;
			rectTransform.sizeDelta = data.sizeDelta;

			rectTransform.anchorMin = data.anchorMin;
			rectTransform.anchorMax = data.anchorMax;

			rectTransform.pivot = data.pivot;

			// Rotation is applied as world-space Euler angles, while scale is local.
			rectTransform.eulerAngles = data.rotation;
			rectTransform.localScale = data.scale;
		}

		public static void CopyDataFromRectTransform(RectTransform rectTransform, RectTransformData data)
		{
			if (rectTransform == null || data == null) { return; }

			data.anchoredPosition = rectTransform.anchoredPosition;
			data.sizeDelta = rectTransform.sizeDelta;

			data.anchorMin = rectTransform.anchorMin;
			data.anchorMax = rectTransform.anchorMax;

			data.pivot = rectTransform.pivot;

			// Set changes the rotation field in place. This works because rotation is a field, not
			// a property.
			data.rotation.Set(rectTransform.eulerAngles.x, rectTransform.eulerAngles.y, rectTransform.eulerAngles.z);
			data.scale = rectTransform.localScale;
		}

		public object Clone()
		{
			// Every member is a value type, so the clone shares nothing with the source.
			RectTransformData rectTransformData = new RectTransformData();

			rectTransformData.anchoredPosition = anchoredPosition;
			rectTransformData.sizeDelta = sizeDelta;

			rectTransformData.anchorMin = anchorMin;
			rectTransformData.anchorMax = anchorMax;

			rectTransformData.pivot = pivot;

			rectTransformData.rotation = rotation;
			rectTransformData.scale = scale;

			return rectTransformData;
		}
	}
}
