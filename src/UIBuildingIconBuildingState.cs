/*
 * Building-state icon whose progress bar shows the elapsed share of the building's total duration.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Quests;

public class UIBuildingIconBuildingState : UIBuildingIconBase
{
    public Image progressBarImage;
    public float minValue = 0.05f;

    protected override void UpdateState()
    {
        base.UpdateState();

        var building = _parent.Parent;
        // Elapsed fraction: total 100 with 75 remaining gives 0.25; the float cast keeps the
        // division from truncating.
        float currentValue = 1 - (float)building.GetRemainingTime() / building.DurationTotal;

        // A just-started build (fraction 0) still shows minValue, e.g. 0.05.
        progressBarImage.fillAmount = Mathf.Clamp(currentValue, minValue, 1f);
    }

    public override BuildingIconType GetIconType()
    {
        return BuildingIconType.BuildingState;
    }
}
