/*
 * Data for an in-app purchase event: product, price, source ids, transaction ids, and currency and
 * booster balances from before and after the purchase. The constructor only creates the four empty
 * balance dictionaries. Unlike most of the other Track classes, it does not fill levelId or
 * levelMatId, so callers must set them.
 */
using System.Collections.Generic;

using Match3Engine;

public class TrackBuyIAPData
{
    public IAPProduct iapProduct;

    public string purchaseName;
    public float price;
    public int levelId;
    public int levelMatId;
    public string sourceId;
    public string sourceTypeId;

    public Dictionary<int, int> preCurrencyBalance;
    public Dictionary<int, int> postCurrencyBalance;

    public Dictionary<BoosterType, int> preBoosterBalance;
    public Dictionary<BoosterType, int> postBoosterBalance;

    public int friendsCount;
    public bool newDepositor;

    public string internalTransactionId;
    public string transactionId;

    public TrackBuyIAPData()
    {
        preCurrencyBalance = new Dictionary<int, int>();
        postCurrencyBalance = new Dictionary<int, int>();
        preBoosterBalance = new Dictionary<BoosterType, int>();
        postBoosterBalance = new Dictionary<BoosterType, int>();
    }
}
