/*
 * Opens the reward popup named popupName with the tournament's reward and finishes when it closes.
 * SetTournament must supply the tournament part before Start or ForceFinish.
 */
namespace Assets.Scripts.Cutscene
{
	using System;
	using UnityEngine;

	[NodeGroup("Events/Tournaments")]
	[System.Serializable]
	public class TournamentResultWithRewardNode : ActionNode, ITournamentNode
	{
		public string popupName;
		[Tooltip("Text with {0} {1}, rank, score")]
		public string textKey = string.Empty;

		protected TournamentPart m_TournamentPart;

        public void SetTournament(TournamentPart tournament)
        {
            m_TournamentPart = tournament;
        }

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
			var mailpopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(popupName);
			mailpopup.GiftsPack = m_TournamentPart.GetReward();
			// When the popup has a text field, it shows textKey from the Tournaments sheet with
			// position as {0} and score as {1}, such as 3 and 120.
			if (mailpopup.text)
			{
				mailpopup.text.text = string.Format(
					Language.Get(textKey, "Tournaments"), 
					m_TournamentPart.Position, 
					m_TournamentPart.Scores);
			}
			mailpopup.OpenPopup(OnCloseMailPopupWindow);
		}

		private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
		{
			Finish();
		}
	}
}
