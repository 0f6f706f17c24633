/*
 * While the event is not over, makes sure the player's progress holds the event currency, adding
 * it as a hidden zero balance if it is missing. It then raises a currency-changed notification
 * with equal old and new values, so listeners show the current balance.
 */
using UnityEngine;

[System.Serializable]
public class CurrencyPart : InGameEvents.EventPart
{
    public SoftCurrencyType currencyType;

    public override void OnInit()
    {
        if (!base.EventItem.IsEventEnd())
        {
            ProgressData progressData = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData;
            if (!progressData.HasCurrency(currencyType))
            {
                progressData.SetHiddenCurrency(0, currencyType);
                MonoSingleton<GameController>.Instance.UpdateCurrencyChanged();
            }
            int currency = progressData.GetCurrency(currencyType);
            MonoSingleton<GameController>.Instance.InvokeCurrencyChanged(currencyType, new ValueChangedArgs<int>
            {
                Old = currency,
                New = currency
            });
        }
    }

    public override void Save(EventData.SEvent sEvent)
    {
        base.Save(sEvent);
        // The currency type is written into the save record after the base data.
        sEvent.currencyType = currencyType;
    }
}
