/*
 * Each frame after Update, scales this object uniformly by the camera's orthographic size, floored
 * at minSize, times multiplier.
 */
using UnityEngine;


namespace Match3Engine
{
	public class BackgroundScaler : MonoBehaviour
	{
		public Camera targetCamera;
		public float minSize = 5;
		public float multiplier = 0.2f;

		private void LateUpdate()
		{
			// For example, an orthographic size of 3 gives max(5, 3) × 0.2 = 1.
			transform.localScale = Vector3.one * Mathf.Max(minSize, targetCamera.orthographicSize) * multiplier;
		}
	}
}
