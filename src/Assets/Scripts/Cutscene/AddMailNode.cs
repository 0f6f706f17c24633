/*
 * Adds a mail item by name through MailManager when the node finishes, whether by the
 * Start-then-Finish path or by ForceFinish.
 */
using System;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("UI/Mail")]
	public class AddMailNode : ActionNode {
		public string mailName = string.Empty;

		public override void Start() {
			base.Start();

			Finish();
		}

		public override void Finish() {
			base.Finish();

			// The mail is added only after base.Finish has run.
			AddMail();
		}

		public override void ForceFinish() {
			base.ForceFinish();

			AddMail();
		}

		private void AddMail() {
			MailManager.Instance.AddMail(mailName);
		}
	}
}
