/*
 * Opens the chapter-completed reward popup for the chapter that owns this quest's day. The step
 * finishes when the popup closes, and ForceFinish opens the popup as well.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	public class ChapterRewardNode : ActionNode
	{
		private Mail _mail;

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
			// If the quest, its day or its chapter is missing, it returns without opening the
			// popup and without calling Finish.
			if (ParentQuest == null || ParentQuest.ParentDay == null || ParentQuest.ParentDay.ParentChapter == null)
			{
				return;
			}
			string id = ParentQuest.ParentDay.ParentChapter.Id;
			UIChapterCompletedRewardPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIChapterCompletedRewardPopup>("ChapterCompletedRewardPopup");
			window.chapter = id;
			window.OpenPopup(OnCloseMailPopupWindow, false);
		}

		private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
		{
			Finish();
		}
	}
}
