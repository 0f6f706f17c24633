/// <summary>
/// Analytics handler that tracks the player profile with a DTOTrackProfile.
/// </summary>
public interface IProfileHandler : IAnalyticsHandler {
	void TrackProfile (DTOTrackProfile data);
}
