/// <summary>
/// Purchase metadata: localized price, currency code, and external and internal transaction ids.
/// </summary>
public struct MetaData
{
    public string localizedPrice;
    public string currencyCode;
    public string externalTxnId;
    public string internalTxnId;
}
