using System;
using UnityEngine;

/// <summary>
/// The game's own id of a purchase, one per product key: made when the transaction is sent and
/// read back when its result comes, so both analytics events carry the same id. Kept in
/// PlayerPrefs, so a result that arrives after a restart still finds it.
/// </summary>
public class IAPInternal
{
    public const string IAP_PREFIX = "iap.";

    public string GenerateInternalId(string productKey)
    {
        string id = Guid.NewGuid().ToString();
        PlayerPrefs.SetString(IAP_PREFIX + productKey, id);
        PlayerPrefs.Save();
        return id;
    }

    /// <summary>
    /// A key with no id yet gets a new one.
    /// </summary>
    public string GetInternalId(string productKey)
    {
        string id = PlayerPrefs.GetString(IAP_PREFIX + productKey);
        if (string.IsNullOrEmpty(id))
        {
            id = GenerateInternalId(productKey);
        }

        return id;
    }
}
