/// <summary>
/// Analytics handler for social actions: asking for and sending lives, rating, sharing, inviting,
/// and push popup answers.
/// </summary>
public interface ISocialHandler : IAnalyticsHandler
{
	void AskLives (int lives, DTOFBLives data);
	void SendLives (DTOFBLives data);
	void RateApp (DTORateApp data);
	void Share (DTOShare data);
	void Invite (DTOInvite data);

	void PushPopup(bool accepted, int levelId, bool isDepositor);
}
