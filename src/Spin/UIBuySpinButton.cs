/*
 * Purchase button for a spin event. When the spin is already Ready, it shows a ready label instead
 * of a price, and a click starts the spin without buying. Otherwise it defers to the base IAP
 * button after a connectivity check.
 */
using InGameEvents;
using TMPro;
using UnityEngine;

namespace Spin
{
    public class UIBuySpinButton : UIBuyEventIap
    {
        public KeySheetPair readyText;

        private SpinEventItem _spinEvent;

        public override void OnEnable()
        {
            // _spinEvent is set here and read again in OnBuyClick, so OnEnable must run before a
            // purchase click.
            _spinEvent = eventWindow.Item as SpinEventItem;
            if (_spinEvent.Progress == SpinEventItem.State.Ready)
            {
                priceText.text = Language.Get(readyText.key, readyText.sheet);
            }
            else
            {
                base.OnEnable();
            }
        }

        public override void OnBuyClick()
        {
            var item = eventWindow.Item as SpinEventItem;
            if (item.Progress == SpinEventItem.State.Ready)
            {
                (eventWindow as UISpinEventPopup).StartSpin();
            }
            else
            {
                if (CheckConnection())
                {
                    // The IAP source comes from the event's BuyIapEventPart, and the item id is
                    // cleared before the base purchase starts.
                    MonoSingleton<IapController>.Instance.CurrentSourceIDConst =
                        _spinEvent.GetPart<BuyIapEventPart>().buySourceId;
                    MonoSingleton<IapController>.Instance.CurrentItemId = string.Empty;
                    base.OnBuyClick();
                }
                else
                {
                    UIHintPopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
                    popup.OpenPopup((PopupCallbackParameters popupParams) => { }, Language.Get("Teams.NoInternet", "Journal"), 2f);
                }
            }
        }

        bool CheckConnection()
        {
            // Both the reachability check and the online check must pass.
            if (!GameServer.Instance.CheckReachability())
            {
                return false;
            }
            if (!GameServer.Instance.IsOnline())
            {
                return false;
            }
            return true;
        }
    }
}
