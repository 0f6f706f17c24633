/*
 * Holds a product movement record; the constructor reads the level, major bundle version and
 * depositor flag and computes userCost, leaving the product fields for the caller.
 */
using Assets.Scripts.Core;

public class DTOProduct
{
    public int productId;
    public string productName;
    public int product_action_id;
    public int movement_source_type_id;
    public string movement_source_id;
    public int amount;
    public int priceCoins;
    public string offerId;
    public bool isReward;
    public string ads_placement;
    public int product_balance;
    public string triggerId;
    public string triggerSourceId;

    // Params
    public AnalyticsConstants.ProductMovementAction action;
    public int levelId;
    public int bundleVer;
    public bool isDepositorClient;
    public int userCost;

    public DTOProduct()
    {
        this.levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
        // Only the major version is stored here, as an int, not the combined string built
        // elsewhere.
        bundleVer = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        isDepositorClient = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
        userCost = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins);
        // userCost adds each booster's single price times its count to the coin balance: 500 coins
        // plus 2 boosters at 100 and 1 at 300 gives 1000.
        foreach (var booster in MonoSingleton<GameController>.Instance.GetBoosters())
        {
            userCost += MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterPriceSingle(booster.Key) * booster.Value;
        }
    }
}
