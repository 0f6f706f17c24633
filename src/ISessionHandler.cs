/// <summary>
/// Analytics handler that reports session time as an integer.
/// </summary>
public interface ISessionHandler : IAnalyticsHandler
{
	void SessionTime (int time);
}
