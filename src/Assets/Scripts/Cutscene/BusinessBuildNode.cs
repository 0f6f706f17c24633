/*
 * Force-builds a named business in a zone through the build manager; Build itself calls Finish, so
 * both Start and ForceFinish end the node through it.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene {
	[NodeGroup("Building")]
	public class BusinessBuildNode : ActionNode {
		public string BusinessName;
		public int ZoneId;

		public override void Start() {
			base.Start();

			Build();
		}

		public override void ForceFinish() {
			base.ForceFinish();

			Build();
		}

		private void Build() {
			GameController.Instance.BuildManager.ForceBuild(BusinessName, ZoneId);

			Finish();
		}
	}
}
