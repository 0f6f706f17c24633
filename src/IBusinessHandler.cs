/// <summary>
/// Analytics for businesses on the map: bought, built, unlocked, removed, upgraded and used.
/// </summary>
public interface IBusinessHandler : IAnalyticsHandler
{
    void BusinessBuy(DTOBusiness data);
    void BusinessBuild(DTOBusiness data);
    void BusinessUnlock(DTOBusiness data);
    void BusinessRemove(DTOBusiness data);
    void BusinessUpgrade(DTOBusiness data);
    void BusinessUse(DTOBusiness data);
}
