/*
 * Opens the day-completed reward popup, filled with the product pack for this quest's chapter and
 * day, and finishes when the popup closes. ForceFinish opens the popup too.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	public class DailyRewardNode : ActionNode
	{
		public override void Start()
		{
			base.Start();
			GetReward();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			GetReward();
		}

		private void GetReward()
		{
			// Each missing link in the quest, day and chapter chain logs an error and finishes the
			// step at once, without opening a popup.
			if (ParentQuest == null)
			{
				UnityEngine.Debug.LogError("ParentQuest is null");
				Finish();
				return;
			}
			if (ParentQuest.ParentDay == null)
			{
				UnityEngine.Debug.LogError(ParentQuest.Id + " ParentDay is null");
				Finish();
				return;
			}
			if (ParentQuest.ParentDay.ParentChapter == null)
			{
				UnityEngine.Debug.LogError(ParentQuest.Id + " " + ParentQuest.ParentDay.Name + " ParentChapter is null");
				Finish();
				return;
			}
			string chapterId = ParentQuest.ParentDay.ParentChapter.Id;
			int dayId = ParentQuest.ParentDay.Id;
			UIBaseRewardPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>("DayCompletedRewardPopup");
			// The pack key joins chapter id and day id; for example chapter "A" and day 3 give
			// "ADay3Reward".
			string requestString = string.Format("{0}Day{1}Reward", chapterId, dayId);
			Products.ProductsPack pack = MonoSingleton<GameController>.Instance.ProductPackStorage.GetPack<Products.ProductsPack>(requestString);
			window.GiftsPack = pack;
			window.OpenPopup(OnClosePopupWindow, false);
		}

		private void OnClosePopupWindow(PopupCallbackParameters obj)
		{
			Finish();
		}
	}
}
