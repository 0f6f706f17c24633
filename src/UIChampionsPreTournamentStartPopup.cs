/*
 * Pre-start popup for the champions tournament. Its text depends on whether the player has a team,
 * it reports its appearance to analytics, and it can swap itself for an info popup that returns to
 * it when denied.
 */
using Teams;
using TMPro;
using UnityEngine;

public class UIChampionsPreTournamentStartPopup : UISpecialEventPopup
{
	[SerializeField]
	private TMP_Text _popupText;

	[SerializeField]
	private KeySheetPair _textInTeam;

	[SerializeField]
	private KeySheetPair _textNotInTeam;

	public string _infoPopupName;

	public override void UpdateElements()
	{
		base.UpdateElements();
		UpdateDescriptionText();
	}

	public override void TrackPopupShowUp()
	{
		MonoSingleton<AnalyticsController>.Instance.Call<ITeamTournamentHandler>(delegate(ITeamTournamentHandler x)
		{
			ITeamTournamentHandler iTeamTournamentHandler = x;
			// isAuto and cutscene are sent as 1 or 0 flags, and timeToEnd is the event's seconds
			// left.
			DTOTournamentShowUp dtoData = new DTOTournamentShowUp
			{
				isAuto = ((!IsAutoOpen) ? 0 : 1),
				timeToEnd = m_Item.GetSecondsLeft(),
				cutscene = ((!m_Item.GetPart<StartCutscenePart>().Viewed) ? 0 : 1),
				idTournament = m_Item.id
			};
			iTeamTournamentHandler.TournamentShowUp(dtoData);
		});
	}

	private void UpdateDescriptionText()
	{
		TeamsController teamsController = MonoSingleton<GameController>.Instance.TeamsController;
		if (teamsController != null && teamsController.CurrentTeam != null)
		{
			_popupText.text = Language.Get(_textInTeam.key, _textInTeam.sheet);
		}
		else
		{
			_popupText.text = Language.Get(_textNotInTeam.key, _textNotInTeam.sheet);
		}
	}

	public void OpenInfoPopup()
	{
		UIPopupWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(_infoPopupName);
		// The info window is fetched before this popup closes; denying the info popup reopens this
		// one.
		CloseWindow();
		window.OpenPopup(delegate(PopupCallbackParameters x)
		{
			if (x.CallbackType == PopupCallbackType.Denied)
			{
				OpenWindow();
			}
		}, false);
		HideHUD();
	}
}
