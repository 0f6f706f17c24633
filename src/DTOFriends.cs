/// <summary>
/// Declares three record types: the invitation record has only a sender id, and the window and
/// action records add their own fields to AnalyticsBaseParameters.
/// </summary>
public class DTOInvitationFriends
{
    public string userIdInvitationSender;

    public DTOInvitationFriends()
    {
    }
}

public class DTOFriendsWindow : AnalyticsBaseParameters
{
    public int currentFriendsAmount;
    public string actionId;
}

public class DTOFriendAction : AnalyticsBaseParameters
{
    public string friendUserId;
    public int friendLevelId;
    public string actionId;
}
