/*
 * Opens a service popup with a localized title and accept and cancel buttons. On the reply it
 * either finishes this node or force-completes the running sequence through ActionManager. With
 * breakOnAccept false, Accept continues and any other reply breaks; with it true, every reply
 * breaks.
 */
using Assets.Scripts.UI;

namespace Assets.Scripts.Cutscene {
	[NodeGroup("UI")]
	public class BreakDialogueNode : ActionNode {
		public bool breakOnAccept;
		public KeySheetPair titleText;
		public string servicePopupName = "ServicePopup";

		/// <summary>
		/// These texts are virtual so that subclasses can replace the title and button strings.
		/// </summary>
		public virtual string TitleText => Language.Get(titleText.key, titleText.sheet);
		public virtual string ButtonAcceptedText => Language.Get("LostConnectionPopup.OK", "Common");
		public virtual string DeniedText => Language.Get("Cancel", "Common");

		public override void Start() {
			var popup = UIMainController.Instance.GetWindow<UIServicePopup>(servicePopupName);
			// If the popup window is missing, the node finishes and the sequence goes on.
			if(popup == null) {
				Finish();
				return;
			}

			popup.OpenPopup(DialogCallback, TitleText, ButtonAcceptedText, DeniedText);
		}

		private void DialogCallback(PopupCallbackParameters callbackParameters) {
			if(callbackParameters.CallbackType == PopupCallbackType.Accepted && !breakOnAccept) {
				Finish();
				return;
			}

			ActionManager.Instance.DoForceComplete();
		}
	}
}
