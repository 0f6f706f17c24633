/*
 * Popup for the infinity-levels event that forwards its lifecycle to every
 * UIInfinityLevelsEventItemHandler in its event system. Handlers get OnInit once on the first
 * InitElements, UpdateProgress on each UpdateElements, and OnStartLevel after the base start-level
 * step. Closing is refused while sendingReward is set.
 */
using UnityEngine;

using Presets;

public class UIInfinityLevelsPopup : UISpecialEventPopup
{
    [Header("UIInfinityLevelsPopup")]
    public FUEShowMaskAction mask;
    public UIEventSystem eventSystem;
    public UIPresetManager presetManager;

    private bool isInit;
    [System.NonSerialized]
    public bool sendingReward;

    public override void InitElements()
    {
        base.InitElements();

        // isInit keeps handler OnInit from running more than once per popup instance, even if
        // InitElements is called again.
        if (!isInit)
        {
            if (eventSystem)
            {
                eventSystem.Call<UIInfinityLevelsEventItemHandler>((h) => h.OnInit((InfinityLevelsEventItem)m_Item));
            }

            isInit = true;
        }
    }

    public override void UpdateElements()
    {
        // The base method is not called; updates only go to the handlers.
        if (eventSystem)
        {
            eventSystem.Call<UIInfinityLevelsEventItemHandler>((h) => h.UpdateProgress((InfinityLevelsEventItem)m_Item));
        }
    }

    public override void OnStartLevel()
    {
        base.OnStartLevel();

        if (eventSystem)
        {
            eventSystem.Call<UIInfinityLevelsEventItemHandler>((h) => h.OnStartLevel((InfinityLevelsEventItem)m_Item));
        }
    }

    public override void CloseWindow()
    {
        // A close request during reward sending is dropped, not deferred.
        if (sendingReward)
        {
            return;
        }

        base.CloseWindow();
    }
}
