/*
 * Invokes an assigned Action through EventHelper.SafeCall when the node finishes, whether normally
 * or forced. OnEnable sets DoNotWaitForFinish, so the sequence need not wait on this node.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene {
	public class CallbackNode : ActionNode {

		public Action callback;

		private void OnEnable() {
			DoNotWaitForFinish = true;
		}

		public override void Start() {
			base.Start();
			Finish();
		}

		public override void Finish() {
			base.Finish();

			EventHelper.SafeCall(callback);
		}

		public override void ForceFinish() {
			base.ForceFinish();

			EventHelper.SafeCall(callback);
		}
	}
}
