/*
 * Points the camera at a target for a cutscene step and finishes once the camera reports it is no
 * longer moving to that target. Start freezes the camera and picks what to follow: a named
 * character first, then a GameObject found by name, and otherwise the fixed world point built from
 * x and y. Finish optionally detaches the camera from the followed transform, unfreezes it and
 * resets its speed.
 */
using Assets.Scripts.Cutscene;
using System;
using System.ComponentModel;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Camera")]
	public class CameraNode : ActionNode
	{
		public float x;

		public float y;

		public float Speed = 1f;

		[Tooltip("Character name")]
		[DefaultValue("")]
		public string CharacterToFollow;

		[Tooltip("GameObject name\n(if \"CharacterToFollow\" null or empty)")]
		[DefaultValue("")]
		public string ObjectToFollow;

		public bool DetachCamera;

		private CameraController _cameraController;

		/// <summary>
		/// x maps to world X and y to world Z, with height 0; for example x=3, y=5 gives (3, 0, 5).
		/// </summary>
		public Vector3 Target
		{
			get
			{
				return new Vector3(x, 0f, y);
			}
		}

		public override void Start()
		{
			base.Start();
			_cameraController = CameraController.Instance;
			_cameraController.IsFreezed = true;
			// CharacterToFollow takes precedence; if no character has that name, no target is set
			// and the object name and fixed point are not tried.
			if (!string.IsNullOrEmpty(CharacterToFollow))
			{
				CharacterSystem.BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterToFollow, true);
				if (characterByName)
				{
					// Speed scales the controller's default lerp value, so Speed 2 doubles it and
					// Speed 0.5 halves it.
					_cameraController.SetTargetTransform(characterByName.transform, _cameraController.defaultLerpValue * Speed, CameraController.CommandPriority.Default);
				}
			}
			else if (!string.IsNullOrEmpty(ObjectToFollow))
			{
				GameObject gameObject = GameObject.Find(ObjectToFollow);
				_cameraController.SetTargetTransform(gameObject.transform, _cameraController.defaultLerpValue * Speed, CameraController.CommandPriority.Default);
			}
			else
			{
				_cameraController.MoveCameraByQuestTargetPosition(Target, Speed, CameraController.CommandPriority.Default);
			}
		}

		public override void Finish()
		{
			base.Finish();
			// Without DetachCamera the camera keeps following the transform after this step ends.
			if (DetachCamera)
			{
				_cameraController.ResetTargetTransform();
			}
			_cameraController.IsFreezed = false;
			_cameraController.ResetSpeed();
		}

		public override void Update()
		{
			if (!_cameraController.IsMovingToTarget)
			{
				Finish();
			}
		}
	}
}
