/*
 * Shakes the camera for `duration` seconds by handing one CameraShake object to the controller as
 * both its movement and its zoom source. CameraShake records the camera's start position,
 * orthographic size and start time, and maps elapsed time onto a normalized 0-to-1 range. Each
 * frame the controller can read the x and y curves as position offsets and the z curve as an
 * orthographic-size offset at that normalized time. The node's Update finishes once normalized
 * time reaches 1, and Finish unfreezes the camera, clears ForceZoom and resets speed.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[NodeGroup("Camera")]
	public class CameraShakeNode : ActionNode
	{
		public class CameraShake : ICameraMovement, ICameraZoom
		{
			private Vector3 _startPosition;

			private float _startOrthograpicSize;

			private float _startTime;

			private float _scale;

			private AnimationCurve _xCurve;

			private AnimationCurve _yCurve;

			private AnimationCurve _zCurve;

			/// <summary>
			/// Normalized progress: with duration 2 and 1 second elapsed, this is 1 × 0.5 = 0.5.
			/// </summary>
			public float time
			{
				get
				{
					return (Time.time - _startTime) * _scale;
				}
			}

			public CameraShake(CameraController cameraController, float duration, AnimationCurve xCurve, AnimationCurve yCurve, AnimationCurve zCurve)
			{
				_startPosition = cameraController.transform.position;
				_startOrthograpicSize = cameraController.MainCamera.orthographicSize;
				_startTime = Time.time;
				_scale = 1f / duration;
				_xCurve = xCurve;
				_yCurve = yCurve;
				_zCurve = zCurve;
			}

			public bool IsMoving(CameraController cameraController)
			{
				return time < 1f;
			}

			/// <summary>
			/// Both arguments are ignored; the offsets are relative to the recorded start position,
			/// so a curve at 0 leaves that axis at the start value.
			/// </summary>
			public Vector2 Move(Transform currentTransform, Vector2 targetPosition)
			{
				float x = _startPosition.x + _xCurve.Evaluate(time);
				float y = _startPosition.y + _yCurve.Evaluate(time);
				return new Vector2(x, y);
			}

			/// <summary>
			/// Returning null leaves the controller's target position unchanged.
			/// </summary>
			public Vector2? ShouldUpdateTargetPosition(CameraController cameraController)
			{
				return null;
			}

			/// <summary>
			/// Both arguments are ignored; the result is the start orthographic size plus the z
			/// curve offset.
			/// </summary>
			public float Zoom(float currentZoom, float targetZoom)
			{
				float zOffset = _zCurve.Evaluate(time);
				return _startOrthograpicSize + zOffset;
			}
		}

		private CameraController _cameraController;

		private CameraShake _cameraShake;

		public float duration = 1f;

		/// <summary>
		/// The default curves are flat at zero over 0 to 1, so the camera does not move until they
		/// are edited.
		/// </summary>
		public AnimationCurve x = AnimationCurve.Constant(0f, 1f, 0f);

		public AnimationCurve y = AnimationCurve.Constant(0f, 1f, 0f);

		public AnimationCurve z = AnimationCurve.Constant(0f, 1f, 0f);

		public override void Start()
		{
			base.Start();
			_cameraController = CameraController.Instance;
			_cameraController.IsFreezed = true;
			_cameraController.ForceZoom = true;
			_cameraShake = new CameraShake(_cameraController, duration, x, y, z);
			_cameraController.SetMoveWithZoom(_cameraShake, _cameraShake, CameraController.CommandPriority.Default);
		}

		public override void Update()
		{
			base.Update();
			if (_cameraShake.time >= 1f)
			{
				Finish();
			}
		}

		public override void Finish()
		{
			base.Finish();
			_cameraController.IsFreezed = false;
			_cameraController.ForceZoom = false;
			_cameraController.ResetSpeed();
		}
	}
}
