/*
 * Opens the reward popup named windowId with a preset products pack and finishes when its callback
 * fires. With no popup found, nothing opens and the node waits unless DoNotWaitForFinish is set;
 * an exception is logged and ends the node.
 */
namespace Assets.Scripts.Cutscene
{
	using UnityEngine;
	using System;

	[Serializable]
	[NodeGroup("UI/ShowReward")]
	public class ShowRewardNode : ActionNode 
	{
		public string windowId;
		public Products.ProductsPack pack;

		public override void Start()
		{
			OpenWindow();
			base.Start();
		}

		public override void ForceFinish()
		{
			OpenWindow();
			base.ForceFinish();
		}

		protected void OpenWindow()
		{
			try {
				var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(windowId);
				if (popup != null) {
					popup.GiftsPack = pack;
					popup.OpenPopup (OnGotReward);
				}
			} catch (Exception e) {
				Debug.LogException (e);
				Finish ();
			}
			
			if(DoNotWaitForFinish)
			{
				Finish();
			}
		}

		private void OnGotReward(PopupCallbackParameters obj)
		{
			Finish();
		}
	}
}
