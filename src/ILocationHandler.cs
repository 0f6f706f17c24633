/// <summary>
/// Analytics handler for location opened and restored events with DTOLocation data.
/// </summary>
public interface ILocationHandler : IAnalyticsHandler
{
	void LocationRestored (DTOLocation data);
	void LocationOpened (DTOLocation data);
}
