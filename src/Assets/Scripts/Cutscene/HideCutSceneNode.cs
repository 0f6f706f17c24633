/*
 * Ends a cutscene. It hides the dialogue bubble and cutscene view, returns the camera to its
 * default target and unfreezes it, then waits until the dialogue window reports Closed before
 * restoring the game UI's default panel. ForceFinish does the hiding and the panel restore at once
 * instead of waiting.
 */
using System;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
	[Serializable][NodeGroup("CutScene")]
	public class HideCutSceneNode : ActionNode
	{

		private UICharacterDialogueWindow _dialogueWindow;

		public HideCutSceneNode():base()
		{
		}
		public override void Start()
		{
			base.Start();
			// HideCutScene also stores the dialogue window that Update polls, so Start has to run
			// before the first Update.
			HideCutScene();
		}

		public override void Finish()
		{
			ShowGameUIDefaultPanel();
			base.Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();

			HideCutScene();
			ShowGameUIDefaultPanel();
		}

		public override void Update()
		{
			// Finish, and with it the default game panel, only comes once the window's close has
			// fully completed.
			if(_dialogueWindow.CurrentState == UIBaseWindow.WindowState.Closed)
			{
				Finish();
			}
		}

		#region Utils
		/// <summary>
		/// Shared by Start and ForceFinish, so a skipped node leaves the camera and dialogue in the
		/// same state as a played one.
		/// </summary>
		private void HideCutScene()
		{
			_dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
			_dialogueWindow.DialogueBubble.Hide();
			_dialogueWindow.HideCutScene();

			var cameraController = CameraController.Instance;
			cameraController.ResetTargetTransform();
			cameraController.IsFreezed = false;

		}

		private void ShowGameUIDefaultPanel()
		{
			UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			gameWindow.ShowDefaultPanel();
		}
		#endregion
	}
}
