/*
 * Icon variant for a building waiting for a button press; it adds only its type tag to the base
 * icon.
 */
using UnityEngine;

public class UIBuildingIconWaitingForButtonState : UIBuildingIconBase
{
    public override BuildingIconType GetIconType()
    {
        return BuildingIconType.WaitingForButton;
    }
}
