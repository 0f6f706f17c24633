/*
 * On Awake, reports the event window's item as shown to special-event handlers through the
 * analytics controller.
 */
using UnityEngine;

public class SpecialEventItemAnalyticsTest : MonoBehaviour
{
    [SerializeField] private UIEventWindow eventWindow;

    public void Awake()
    {
        MonoSingleton<AnalyticsController>.Instance.Call<ISpecialEventHandler>(x=>
                       x.SpecialEventShowUp(new DTOSpecialEventShowUp(eventWindow.Item)));
    }
}
