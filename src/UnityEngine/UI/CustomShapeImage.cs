namespace UnityEngine.UI
{
	/// <summary>
	/// An image whose clickable area is decided by the subclass (IsRaycastLocationValid);
	/// isRaycasting keeps the answer of the last hit test.
	/// </summary>
	public class CustomShapeImage : Image
	{
		protected bool isRaycasting;

		public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
		{
			isRaycasting = base.IsRaycastLocationValid(screenPoint, eventCamera);
			return isRaycasting;
		}
	}
}
