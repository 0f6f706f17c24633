/*
 * Shows the tournament result popup with type, scores and position, then on its close the reward
 * popup, and finishes when that closes. ForceFinish goes straight to the reward popup.
 * SetTournament must supply the tournament part first.
 */
namespace Assets.Scripts.Cutscene
{
	using Assets.Scripts.Quests;
	using Tournaments.UI;

	[NodeGroup("Events/Tournaments")]
	[System.Serializable]
	public class TournamentRewardNode : ActionNode, ITournamentNode
	{
		/// <summary>
		/// Names the window used for the reward step.
		/// </summary>
		public string popupName = "RewardPopup";
		
		protected TournamentPart m_TournamentPart;

		public void SetTournament(TournamentPart tournament)
		{
		    m_TournamentPart = tournament;
		}

		public override void Start()
		{
		    base.Start();
		    ShowResult();
		}

		public override void ForceFinish()
		{
		    base.ForceFinish();
		    GetReward();
		}

        public void ShowResult()
		{
            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UITournamentResultPopup>("TournamentResultPopup");
            popup.SetData(m_TournamentPart.type, m_TournamentPart.Scores, m_TournamentPart.Position);

            popup.OpenPopup(obj => {
                GetReward();
            });
		}

		private void GetReward()
		{
			var mailpopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(popupName);
			mailpopup.GiftsPack = m_TournamentPart.GetReward();

			mailpopup.OpenPopup(OnCloseMailPopupWindow);
		}

		private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
		{
			Finish();
		}
	}
}
