/// <summary>
/// Analytics handler for rating and rating icon events, each with its own DTO.
/// </summary>
public interface IRatingHandler : IAnalyticsHandler
{
    void Rating(DTORating data);
    void RatingIcon (DTORatingIcon data);
}
