/*
 * Abstract base for bank (shop) popups. Opening first asks IapController to initialize payments.
 * On failure the lost-connection popup waits for IAP with this popup's callback, and this window
 * does not open. The overloads store the source type, source id and item id on IapController
 * before opening. Every close path resets IsForceOpen and sets windowOpenType back to AutoOpen.
 */
using System;
using Assets.Scripts.Core;

public abstract class UIBankPopup : UIPopupWindow
{
    public bool IsForceOpen { get; set; }
    public UIBankPopup.WindowOpenType windowOpenType;

    public abstract SpecialOfferLocation Location();

    public override void OpenWindow()
    {
        if (MonoSingleton<IapController>.Instance.TryInitializePaymentSystem())
        {
            base.OpenWindow();
            OpenInit();
        }
        else
        {
            var lostConnection = MonoSingleton<UIMainController>.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
            lostConnection.OpenPopupWaitForIAPInitialized(_callback);
        }

        // The bank event is tracked whether or not the window actually opened, except in debug
        // mode.
        if (!ResourceManager.GetGeneralSettings().DebugMode)
        {
            MonoSingleton<AnalyticsController>.Instance.Call<IIAPHandler>(x => x.TrackBankPopupEvents());
        }
    }

    public void OpenWindow(IntConstant sourceTypeID, IntConstant sourceID, string itemId)
    {
        MonoSingleton<IapController>.Instance.CurrentSourceTypeIDConst = sourceTypeID;
        MonoSingleton<IapController>.Instance.CurrentSourceIDConst = sourceID;
        MonoSingleton<IapController>.Instance.CurrentItemId = itemId;
        OpenWindow();
    }

    public void OpenPopup(IntConstant sourceTypeID, IntConstant sourceID, string itemId, Action<PopupCallbackParameters> callback, bool queue = false)
    {
        MonoSingleton<IapController>.Instance.CurrentSourceTypeIDConst = sourceTypeID;
        MonoSingleton<IapController>.Instance.CurrentSourceIDConst = sourceID;
        MonoSingleton<IapController>.Instance.CurrentItemId = itemId;
        OpenPopup(callback, queue);
    }

    public void CloseWindowAction()
    {
        // Resets the same fields as CloseWindow(), but goes through the overload that takes
        // callback parameters.
        CloseWindow(default(PopupCallbackParameters));
        IsForceOpen = false;
        windowOpenType = WindowOpenType.AutoOpen;
    }

    public override void CloseWindow()
    {
        // The callback gets default parameters before the base close runs.
        EventHelper.SafeCall(_callback, default(PopupCallbackParameters));
        base.CloseWindow();
        IsForceOpen = false;
        windowOpenType = WindowOpenType.AutoOpen;
    }

    public virtual void OpenInit()
    {
        // Runs only after payments initialized. It loads the bank offers for the location the
        // subclass returns.
        MonoSingleton<GameController>.Instance.SpecialOffers.InitBankOffers(Location());
    }

    public virtual void AddPack(UIBaseSpecialOfferPopup pack)
    {
        AddChildPopup(pack);
    }

    public abstract void RemovePack(UIBaseSpecialOfferPopup pack);

    /// <summary>
    /// The field starts as UnintendedOpen (0) and becomes AutoOpen after the first close.
    /// </summary>
    public enum WindowOpenType
    {
        UnintendedOpen = 0,
        IntendedOpen = 1,
        AutoOpen = 2,
    }
}
