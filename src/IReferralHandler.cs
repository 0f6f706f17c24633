/// <summary>
/// Analytics handler for friend invitations, the friends window and friend actions.
/// </summary>
public interface IReferralHandler : IAnalyticsHandler
{
	void InvitationFriends (DTOInvitationFriends data);
	void FriendsWindow (DTOFriendsWindow data);
	void FriendAction (DTOFriendAction data);
}
