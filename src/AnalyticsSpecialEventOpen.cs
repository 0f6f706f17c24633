/*
 * Sends one special-event-open analytics event. After the game reports ready, it waits for the
 * next scene load and looks up the event and the popup named by its two inspector fields. It
 * reports only when both lookups succeed.
 */
using UnityEngine;
using InGameEvents;

public class AnalyticsSpecialEventOpen : MonoBehaviour
{
    public string eventName;
    public string popupName;

    public void Awake()
    {
        GameController.OnGameReady += CallProgressLoaded;
    }

    private void CallProgressLoaded()
    {
        GameController.OnGameReady -= CallProgressLoaded;
        GameController.OnSceneLoaded += SendAnalytics;
    }

    private void SendAnalytics(string name)
    {
        var eventItem = GameController.Instance.EventController.GetByKey(eventName) as SpecialEventItem;
        var popup = UIMainController.Instance.GetWindow(popupName) as IIsAutoOpen;
        if (popup != null && eventItem != null)
        {
            AnalyticsController.Instance.Call<ISpecialEventHandler>(x =>
            {
                var data = new DTOSpecialEventOpen(eventItem);
                // isAuto is 0 when the popup opened automatically and 1 otherwise.
                data.isAuto = popup.IsAutoOpen ? 0 : 1;
                var shopItem = (object)eventItem as ShopEventItem;
                // The cast goes through object so the as check runs against the item's actual
                // type. For example, level 120 with an event started at level 100 gives
                // eventLevelId 20.
                if (shopItem != null) data.eventLevelId = GameController.Instance.GetMatch3Level() - shopItem.LevelOnEventStart;
                x.SpecialEventOpen(data);
            });
        }

        // Unsubscribes even when nothing was sent, so later scene loads never report again.
        GameController.OnSceneLoaded -= SendAnalytics;
    }
}
