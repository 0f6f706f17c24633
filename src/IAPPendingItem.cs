using UnityEngine.Purchasing;

/// <summary>
/// A store purchase waiting for the server's verification: the store's product, the receipt
/// payload and the deposit data sent for verification.
/// </summary>
public class IAPPendingItem
{
    public Product Product;
    public string Payload;
    public DepositDTO DepositData;
}
