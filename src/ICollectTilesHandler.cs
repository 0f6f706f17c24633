/// <summary>
/// Analytics handler that reports tile collection with a DTOCollect payload.
/// </summary>
public interface ICollectTilesHandler : IAnalyticsHandler
{
    void Collect(DTOCollect data);
}
