/*
 * Popup with two buttons that turn push notifications on or off through GameController and close
 * the window as Accepted or Denied. Each button then logs the choice to analytics together with
 * the current match-3 level and depositor status.
 */
using Assets.Scripts.Core;

public class UIPushEnablePopup : UIPopupWindow
{
    #region Button click

    public void EnablePushNotifications()
    {
        MonoSingleton<GameController>.Instance.EnablePushNotifications();
        // The callback type tells the caller which choice was made.
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
        MonoSingleton<AnalyticsController>.Instance.Call<ISocialHandler>(x => x.PushPopup(true, MonoSingleton<GameController>.Instance.GetMatch3Level(), MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor()));
    }

    public void DisablePushNotifications()
    {
        MonoSingleton<GameController>.Instance.DisablePushNotifications();
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Denied });
        MonoSingleton<AnalyticsController>.Instance.Call<ISocialHandler>(x => x.PushPopup(false, MonoSingleton<GameController>.Instance.GetMatch3Level(), MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor()));

    }
    #endregion
}
