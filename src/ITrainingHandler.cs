/// <summary>
/// Analytics hook for training events, passing DTOTraining.
/// </summary>
public interface ITrainingHandler : IAnalyticsHandler
{
    void Training(DTOTraining data);
}
