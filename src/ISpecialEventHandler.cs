/// <summary>
/// Analytics handler for special events, their show-up, opening and progress, each with its own
/// DTO.
/// </summary>
public interface ISpecialEventHandler : IAnalyticsHandler
{
	void SpecialEvent(DTOSpecialEvent data);
	void SpecialEventShowUp(DTOSpecialEventShowUp data);
	void SpecialEventOpen(DTOSpecialEventOpen data);
	void SpecialEventProgress(DTOSpecialEventProgress data);
}
