/*
 * Holds an in-app purchase record with currency and booster balances from before and after the
 * purchase.
 */
using System.Collections.Generic;

public class DTOBuyIap
{
    public IAPProduct iapProduct;
    public string purchaseName;
    public float price;
    public int levelId;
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

    /// <summary>
    /// All four balance maps start empty rather than null, so callers can add entries at once;
    /// every other field, including levelId, is left for the caller.
    /// </summary>
    public DTOBuyIap()
    {
        preCurrencyBalance = new Dictionary<int, int>();
        postCurrencyBalance = new Dictionary<int, int>();
        preBoosterBalance = new Dictionary<BoosterType, int>();
        postBoosterBalance = new Dictionary<BoosterType, int>();
    }
}
