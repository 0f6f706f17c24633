/*
 * Sets the camera rect lock to useLock when the step completes, whether it finishes right after
 * Start or through ForceFinish.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Camera")]
	public class CameraRectNode : ActionNode
	{
		public bool useLock;

		public void LockCamera()
		{
			CameraController.Instance.LockCameraRect(useLock);
		}

		public override void Start()
		{
			base.Start();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			LockCamera();
		}

		public override void Finish()
		{
			base.Finish();
			LockCamera();
		}
	}
}
