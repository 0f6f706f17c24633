/*
 * Treats the team chest tournament as ended when its chest part is unavailable or the base team
 * tournament has ended.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SpecialEvent/TeamChestTournamentItem")]
public class TeamChestTournamentEventItem : TeamsTournamentEventItem
{
    protected TeamsChestPart GetActivePart()
    {
        return GetPart<TeamsChestPart>();
    }

    public override bool IsEventEnd()
    {
        return !GetActivePart().IsAvailable || base.IsEventEnd();
    }
}
