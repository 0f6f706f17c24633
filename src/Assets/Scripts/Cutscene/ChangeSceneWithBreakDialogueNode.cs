/*
 * Asks for confirmation in the service popup before switching scene. Accepting runs the base scene
 * switch. Any other answer stops the running actions, softly when useSoftStop is set and by
 * forcing completion otherwise. The text properties are virtual, so subclasses can change the
 * popup wording.
 */
namespace Assets.Scripts.Cutscene
{
	[NodeGroup("Other/Scene")]
	public class ChangeSceneWithBreakDialogueNode : ChangeSceneNode
	{
		public bool useSoftStop;

		public virtual string TitleText
		{
			get
			{
				return Language.Get("ChangeScene.Title", "Common");
			}
		}

		public virtual string ButtonAcceptedText
		{
			get
			{
				return Language.Get("LostConnectionPopup.OK", "Common");
			}
		}

		public virtual string DeniedText
		{
			get
			{
				return Language.Get("Cancel", "Common");
			}
		}

		public override void SwitchScene()
		{
			UIServicePopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIServicePopup>("ServicePopup");
			// With no popup window available, the step finishes without changing scene.
			if (window == null)
			{
				Finish();
			}
			else
			{
				window.OpenPopup(DialogCallback, TitleText, ButtonAcceptedText, DeniedText, null);
			}
		}

		/// <summary>
		/// Any callback type other than Accepted counts as a refusal.
		/// </summary>
		private void DialogCallback(PopupCallbackParameters callbackParameters)
		{
			if (callbackParameters.CallbackType == PopupCallbackType.Accepted)
			{
				base.SwitchScene();
			}
			else if (useSoftStop)
			{
				MonoSingleton<ActionManager>.Instance.SoftStop();
			}
			else
			{
				MonoSingleton<ActionManager>.Instance.DoForceComplete();
			}
		}
	}
}
