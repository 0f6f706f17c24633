/*
 * Shows reward products as cloned UI elements and grants them when the window closes. OpenPopup
 * first fires any pending callback as Accepted. Products without UI are used and tracked at once,
 * and if none has UI the window closes right away. On close each shown element is used and
 * tracked, after its flight or immediately, and the action id resets to default.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRewardPopupNew : UIBaseRewardPopup
{
    public Transform rewardsLayour;

    protected List<UIBaseProduct> gifts = new List<UIBaseProduct>();
    /// <summary>
    /// Analytics action id for the next grant; it can be set before opening and is reset on every
    /// close.
    /// </summary>
    public int overridedActionId = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD;

    public override void OpenPopup(System.Action<PopupCallbackParameters> callback, bool queue = false)
    {
        if (_callback != null)
        {
            EventHelper.SafeCall(_callback, new PopupCallbackParameters()
            {
                CallbackType = PopupCallbackType.Accepted,
            });

            _callback = null;
        }

        base.OpenPopup(callback, queue);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        transform.SetAsLastSibling();

        UpdateRewardsElements(Products);
    }

    private void UpdateRewardsElements(List<Products.Product> products)
    {
        if (rewardsLayour != null)
        {
            foreach (var product in products)
            {
                var ui = product.Source.GetUI();

                if (ui != null)
                {
                    var p = rewardsLayour.InstantiateClone(ui, rewardsLayour.transform);
                    p.Origin = product;
                    gifts.Add(p);
                }
                else
                {
                    product.Use();
                    product.Track(overridedActionId);
                }
            }

            // gifts is only emptied on close, so it counts elements shown since then.
            if (gifts.Count == 0)
                CloseWindow();
        }
    }

    public override void CloseWindow()
    {
        SendElements();

        gifts.Clear();

        overridedActionId = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD;

        base.CloseWindow();
    }

    public virtual void SendElements()
    {
        for (int i = 0; i < gifts.Count; i++)
        {
            var rewardItem = gifts[i];
            // Copied so a delayed flight callback tracks with the id in force when sent, not the
            // default restored by CloseWindow.
            var idStat = overridedActionId;

            UIFlightElement flyElement = rewardItem.GetComponent<UIFlightElement>();

            if (flyElement)
            {
                flyElement.Send(() =>
                {
                    rewardItem.Origin.Use();
                    rewardItem.Origin.Track(idStat);
                });
            }
            else
            { 
                rewardItem.Origin.Use();
                rewardItem.Origin.Track(idStat);
                // Without a flight component, the element is destroyed only once the window is
                // fully closed.
                InvokeHelper.Invoke(() => Destroy(rewardItem.gameObject), new WaitUntil(IsWindowCompletelyClosed));
            }
        }
    }
}
