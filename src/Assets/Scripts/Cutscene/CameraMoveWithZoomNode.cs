/*
 * Freezes the camera and moves and zooms it toward a fixed X/Z point or toward a named character,
 * then finishes once the camera has stopped both moving and zooming. On Finish the freeze and
 * forced zoom are released and the speed is reset. If a character was found, the camera is frozen
 * again and set to follow that character's transform.
 */
using System;
using System.ComponentModel;
using UnityEngine;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Camera")]
	public class CameraMoveWithZoomNode : ActionNode {
		public float x;
		public float y;
		public float zoomValue;

		[Tooltip("Character name"), DefaultValue("")]
		public string CharacterToFollow;

		private CameraController _cameraController;
		private CharacterSystem.BaseCharacter _character;

		/// <summary>
		/// y maps to world Z, at height 0.
		/// </summary>
		public Vector3 Target => new Vector3(x, 0, y);

		public override void Start() {
			base.Start();

			_cameraController = CameraController.Instance;
			_cameraController.IsFreezed = true;
			_cameraController.ForceZoom = true;

			var targetPosition = Target;

			if(!string.IsNullOrEmpty(CharacterToFollow)) {
				_character = GameController.Instance.GetCharacterByName(CharacterToFollow);
				if(_character != null) {
					// The position is read once in Start; the camera follows the moving character
					// only after Finish.
					targetPosition = _character.transform.position;
				}
			}

			_cameraController.QuestMoveWithZoom(targetPosition, zoomValue);
		}

		public override void Finish() {
			base.Finish();

			_cameraController.IsFreezed = false;
			_cameraController.ForceZoom = false;
			_cameraController.ResetSpeed();

			if(_character != null) {
				_cameraController.IsFreezed = true;
				_cameraController.SetTargetTransform(_character.transform, _cameraController.defaultLerpValue, CameraController.CommandPriority.Default);
			}
		}

		public override void Update() {
			// Checked every frame; both the move and the zoom must be done.
			if(!_cameraController.IsMovingToTarget && !_cameraController.IsZooming) {
				Finish();
			}
		}
	}
}
