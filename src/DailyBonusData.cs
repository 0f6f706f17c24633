/*
 * Copies the day, lastTime and index fields between this save and DailyBonusController in both
 * directions, and does nothing when no controller instance exists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DailyBonusData : BaseData
{
    public int day;


    public int lastTime;

    public List<int> index = new List<int>();

    public override void Apply()
    {
        if (MonoSingleton<DailyBonusController>.HasInstance)
        {
            DailyBonusController controller = MonoSingleton<DailyBonusController>.Instance;
            controller.day = day;

            controller.lastTime = lastTime;
            // List is a reference type, so the controller and this save share one index list
            // afterwards.
            controller.index = index;
        }
    }

    public override void Update()
    {
        if (MonoSingleton<DailyBonusController>.HasInstance)
        {
            DailyBonusController controller = MonoSingleton<DailyBonusController>.Instance;
            day = controller.day;

            lastTime = controller.lastTime;
            index = controller.index;
        }
    }
}
