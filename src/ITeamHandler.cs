/// <summary>
/// Analytics handler for team creation, joining, leaving, friend invites and lives requests.
/// </summary>
public interface ITeamHandler : IAnalyticsHandler
{
    void CreateTeam(DTOCreateTeam data);
    void JoinTeam(DTOJoinTeam data);
    void LeaveTeam(DTOLeaveTeam data);
    void InviteFriendToTeam(DTOInviteFriendToTeam data);
    void RequestLives(DTORequestLives data);
}
