/*
 * Hides the game UI's blackout screen and keeps the node running until that screen's game object
 * has become inactive.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	public class HideBlackoutScreenNode:ActionNode
	{
		private UIBlackoutScreen _blackoutScreen;

		public HideBlackoutScreenNode():base()
		{
		}
		public override void Start()
		{
			base.Start();
			// The screen is cached here because Update checks its active state on every frame.
			_blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
			_blackoutScreen.Hide();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
			if (!_blackoutScreen.gameObject.activeSelf)
			{
				this.Finish();
			}
		}
	}
}
