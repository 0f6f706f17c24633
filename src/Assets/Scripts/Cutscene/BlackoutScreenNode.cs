/*
 * Shows the game UI's blackout screen with a text key and keeps the node running until Duration
 * plus the screen's animation time has passed.
 */
using System;
using System.ComponentModel;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Cutscene {
	[Serializable]
	public class BlackoutScreenNode : ActionNode {
		[DefaultValue("")]
		public string TextKey;
		public int Duration;

		protected UIBlackoutScreen _blackoutScreen;
		protected float _endTime;

		public override void Start() {
			base.Start();

			_endTime = float.MaxValue;
			_blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
			// Duration is whole seconds. With Time.time 10, Duration 3 and animDuration 0.5, the
			// end time is 13.5, and Update finishes on the first frame after it.
			_endTime = Time.time + Duration + _blackoutScreen.animDuration;
			_blackoutScreen.Show(TextKey);
		}

		public override void Finish() {
			base.Finish();
		}

		public override void Update() {
			if(_endTime < Time.time) {
				Finish();
			}
		}
	}
}
