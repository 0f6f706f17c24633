/*
 * Uses the gift product and tracks it with the Cutscene location, either in Start or in
 * ForceFinish.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	public class GiftActionNode : ActionNode
	{
		public Products.BaseProduct gift;

		public override void Start()
		{
			base.Start();
			gift.Use();
			gift.Track(ProductLocation.Cutscene);
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			gift.Use();
			gift.Track(ProductLocation.Cutscene);
		}
	}
}
