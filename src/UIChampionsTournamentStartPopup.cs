/*
 * Start pop-up for a champions tournament. UpdateElements picks a description text from team
 * membership and the champions part's cached leaderboard, TrackPopupShowUp reports the show-up to
 * analytics, and OpenInfoPopup swaps this window for an info pop-up.
 */
using UnityEngine;
using TMPro;

using Teams;
using Tournaments.Network;

public class UIChampionsTournamentStartPopup : UISpecialEventPopup
{
    [SerializeField] private TMP_Text _popupText;

    [SerializeField] private KeySheetPair _textInTeam;
    
    [SerializeField] private KeySheetPair _textNotInTeam;

    [SerializeField] private KeySheetPair _textNoTeam;

    public string _infoPopupName;

    public override void UpdateElements()
    {
        base.UpdateElements();

        // Skips the description when the item is not a champions tournament.
        ChampionsTournamentEventItem tournament = Item as ChampionsTournamentEventItem;
        if (tournament == null)
            return;
        
        UpdateDescriptionText();
    }

    public override void TrackPopupShowUp()
    {
        MonoSingleton<AnalyticsController>.Instance.Call<ITeamTournamentHandler>(x =>
        {
            // isAuto and cutscene are sent as 1 or 0, and cutscene reads the Viewed flag of the
            // item's StartCutscenePart.
            x.TournamentShowUp(new DTOTournamentShowUp
            {
                isAuto = IsAutoOpen ? 1 : 0,
                timeToEnd = m_Item.GetSecondsLeft(),
                cutscene = m_Item.GetPart<StartCutscenePart>().Viewed ? 1 : 0,
                idTournament = m_Item.id
            });
        });
    }

    /// <summary>
    /// Text priority: not in the same team, then a loaded board with no teams, then in team. A
    /// board not yet loaded (null) falls through to the in-team text.
    /// </summary>
    private void UpdateDescriptionText()
    {
        ChampionsTournamentEventItem item = m_Item as ChampionsTournamentEventItem;
        // The board is read from the part's cached field and not requested, so the text reflects
        // whatever was last loaded.
        ChampionsTournamentLeaderboardData leaderboardData = item.championsTournamentPart._leaderboardData;
        if (!item.InSameTeam())
        {
            _popupText.text = Language.Get(_textNotInTeam.key, _textNotInTeam.sheet);
        }
        else if(leaderboardData != null && leaderboardData.teams == null)
        {
            _popupText.text = Language.Get(_textNoTeam.key, _textNoTeam.sheet);
        }
        else
        {
            _popupText.text = Language.Get(_textInTeam.key, _textInTeam.sheet);
        }
    }

    public void OpenInfoPopup()
    {
        UIPopupWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(_infoPopupName);
        CloseWindow();

        // If the info pop-up is closed with Denied, this start pop-up opens again; any other
        // result leaves it closed.
        window.OpenPopup(x =>
        {
            if (x.CallbackType == PopupCallbackType.Denied)
            {
                OpenWindow();
            }
        }, false);
        HideHUD();
    }
}
