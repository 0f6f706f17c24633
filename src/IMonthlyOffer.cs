/// <summary>
/// Analytics handler that reports monthly offer reward collection with its DTO.
/// </summary>
public interface IMonthlyOffer : IAnalyticsHandler
{
    void MonthlyOfferGetReward(DTOMonthlyOfferGetReward data);
}
