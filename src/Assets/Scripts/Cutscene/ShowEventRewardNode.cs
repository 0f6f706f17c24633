/*
 * Opens a reward popup for one reward of a composite event and finishes when it closes, marking
 * that reward received. A missing popup, event or reward part, an already received reward, or an
 * exception ends the node without the popup.
 */
namespace Assets.Scripts.Cutscene
{
	using System;
	using UnityEngine;
	using InGameEvents;

	[NodeGroup("UI/ShowReward")]
	public class ShowEventRewardNode : ActionNode 
	{
		public string windowId;
		public string eventId;
		public int rewardIndex;

		public override void Start()
		{
			OpenWindow();
			
			base.Start();
		}

		/// <summary>
		/// Forcing the node still opens the popup, so the reward is offered on this path too.
		/// </summary>
		public override void ForceFinish()
		{
			OpenWindow();
			
			base.ForceFinish();
		}

		protected void OpenWindow()
		{
			try
			{
				var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(windowId);
				if(popup == null)
				{
					Finish();
					return;
				}
				
				var item = MonoSingleton<GameController>.Instance.EventController.GetByKey(eventId) as CompositeEventItem;
				if(item == null)
				{
					Finish();
					return;
				}

				var part = item.GetPart<RewardPart>();
				if(part == null)
				{
					Finish();
					return;
				}

				var reward = part.rewards[rewardIndex];
				if (!reward.Received)
				{
					popup.GiftsPack = reward.pack;
                    popup.OpenPopup(_ =>
					{
						part.ReceivedReward(rewardIndex);
						Finish();
					});
				}
				else
				{
					Finish();
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				Finish();
			}
			
			// With DoNotWaitForFinish the node finishes right after opening, and the popup
			// callback can still call Finish later.
			if(DoNotWaitForFinish)
			{
				Finish();
			}
		}
	}
}
