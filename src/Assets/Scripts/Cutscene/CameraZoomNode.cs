/*
 * Zooms the camera to zoomValue. With `immediately` set, the zoom is applied at once and the step
 * finishes inside Start. Otherwise Update polls IsZooming and finishes once the zoom is done.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Camera")]
	public class CameraZoomNode : ActionNode
	{
		public float zoomValue;

		public bool immediately;

		private CameraController _cameraController;

		public override void Start()
		{
			base.Start();
			_cameraController = CameraController.Instance;
			if (immediately)
			{
				_cameraController.ZoomCameraImmediately(zoomValue);
				Finish();
			}
			else
			{
				_cameraController.ZoomCameraByQuest(zoomValue, false, false);
			}
		}

		public override void Update()
		{
			if (!_cameraController.IsZooming)
			{
				Finish();
			}
		}
	}
}
