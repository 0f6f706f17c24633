/*
 * Unloads the FUE stage named stageName from the game FUE window, both on Start, which then
 * finishes, and on ForceFinish.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Fue")]
	public class HideFueNode : ActionNode
	{
		public string stageName;

		private UIGameFUEWindow _fueWindow;

		public override void Start()
		{
			base.Start();
			HideFUE();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			HideFUE();
		}

		public void HideFUE()
		{
			_fueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			_fueWindow.UnloadFUE(stageName);
		}
	}
}
