/*
 * Cutscene step that locks or unlocks the camera rect according to useLock. Start finishes at
 * once, and the lock is applied inside Finish or ForceFinish.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	public class ActionCameraRect : ActionBase 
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
