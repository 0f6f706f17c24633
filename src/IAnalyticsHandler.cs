/// <summary>
/// Marker of an analytics tracker that AnalyticsController fans events out to; the events are
/// declared by the handler interfaces derived from it (ILevelHandler, IIAPHandler, ...).
/// </summary>
public interface IAnalyticsHandler
{
}
