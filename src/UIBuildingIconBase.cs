/*
 * Base for icons pinned to a building on the map: AttachToBuilding stores the building and anchors
 * the icon at its icon attach point with zero offset, and a click is passed back to that building,
 * so attaching must come first.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UIBuildingIconBase : UIMapAttachedElement
{
    protected Building _parent;

    public void AttachToBuilding(Building building)
    {
        _parent = building;
        SetTarget(building.Object.iconAttachPoint, default(Vector3));
    }

    public abstract BuildingIconType GetIconType();

    public void OnIconClick()
    {
        _parent.OnBuildingClick();
    }
}
