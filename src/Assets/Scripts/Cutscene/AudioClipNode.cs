/*
 * Plays a scene sound by container and clip name, optionally after a delay, and finishes at once
 * without waiting for the sound.
 */
using System;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Other")]
	public class AudioClipNode : ActionNode {

		public string containerName;
		public string clipName;
		public float delay;

		public override void Start() {
			base.Start();

			// With no AudioManager instance nothing plays, but the node still finishes.
			if(AudioManager.HasInstance) {
				if(delay > 0) {
					InvokeHelper.Invoke(PlaySceneSound, delay, false);
				} else {
					PlaySceneSound();
				}
			}

			Finish();
		}

		public void PlaySceneSound() {
			AudioManager.Instance.PlaySceneSound(containerName, clipName);
		}
	}
}
