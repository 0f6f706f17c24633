/// <summary>
/// Analytics for A/B event tests: the player entered a test group, or left it.
/// </summary>
public interface IAbEventTestHandler : IAnalyticsHandler
{
    void SetAbGroup(DTOABGroup data);

    void EndAbGroup(DTOABGroup data);
}
