/*
 * Renders one team in the bracket: name, score, badge sprites, and the win and own-team markers,
 * taken from the team data and its battle entry. SetEmptyData switches to the unknown skin and
 * clears the markers, leaving the text and icons as they were.
 */
using Teams;
using TMPro;
using Tournaments.Network;
using UnityEngine;
using UnityEngine.UI;

public class UIChampionsTournamentTeam : MonoBehaviour
{
    [SerializeField] private TMP_Text _teamName;
    [SerializeField] private TMP_Text _teamScore;

    [SerializeField] private Image _teamBackIcon;
    [SerializeField] private Image _teamIcon;

    [SerializeField] private GameObject _defaultSkin;
    [SerializeField] private GameObject _unknownSkin;

    [SerializeField] private GameObject _myBadge;

    [SerializeField] private GameObject[] _winBadges;
    [SerializeField] private GameObject[] _badgesForDisable;

    public void SetData(ChampionsTournamentTeamData teamData, ChampionsTournamentMember tournamentMember)
    {
        if (_defaultSkin != null)
        {
            _defaultSkin.SetActive(true);
        }
        if (_unknownSkin != null)
        {
            _unknownSkin.SetActive(false);
        }

        // A positive w counts as a win.
        UpdateWinBadge(tournamentMember.w > 0);
        UpdateMyBadge(IsMyTeam(teamData));
        
        _teamName.text = teamData.n;
        if (_teamScore != null)
        {
            _teamScore.text = tournamentMember.s.ToString();
        }

        TeamsController teamsController = MonoSingleton<GameController>.Instance.TeamsController;
        // Both sprite indices are derived from teamData.a through the controller's static helpers
        // and index into the controller's sprite arrays.
        int badgeIcon = TeamsController.getBadgeIcon(teamData.a);
        int badgeBack = TeamsController.getBadgeBack(teamData.a);

        _teamBackIcon.overrideSprite = teamsController.BadgeBacks.array[badgeBack];
        _teamIcon.overrideSprite = teamsController.BadgeIcons.array[badgeIcon];
    }

    public void SetEmptyData()
    {
        if (_defaultSkin != null)
        {
            _defaultSkin.SetActive(false);
        }
        if (_unknownSkin != null)
        {
            _unknownSkin.SetActive(true);
        }
        
        // Clearing the win flag also activates every object in _badgesForDisable, by the inverse
        // rule in UpdateWinBadge.
        UpdateWinBadge(false);
        UpdateMyBadge(false);
    }

    private void UpdateWinBadge(bool value)
    {
        if (_winBadges != null)
        {
            for (int i = 0; i < _winBadges.Length; i++)
            {
                // _winBadges follow value while _badgesForDisable take the opposite, so only one
                // of the two sets is active. Null arrays are skipped.
                _winBadges[i].SetActive(value);
            }
        }
        
        if (_badgesForDisable != null)
        {
            for (int i = 0; i < _badgesForDisable.Length; i++)
            {
                _badgesForDisable[i].SetActive(!value);
            }
        }
    }

    private void UpdateMyBadge(bool value)
    {
        if (_myBadge != null)
        {
            _myBadge.SetActive(value);
        }
    }

    private bool IsMyTeam(ChampionsTournamentTeamData teamData)
    {
        // Without a current team the id falls back to 0, so only a team with tid 0 is then marked
        // as the player's own.
        int myTeamId = 0;
        var teamsController = MonoSingleton<GameController>.Instance.TeamsController;
        if (teamsController.CurrentTeam != null)
        {
            myTeamId = teamsController.CurrentTeam.Id;
        }

        return myTeamId == teamData.tid;
    }
}
