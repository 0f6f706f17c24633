/*
 * Keeps at most one map icon per building name, instantiating icons under iconsRoot from the
 * prefab registered for each icon type and destroying them when replaced or removed. An icon of
 * the same type is left in place; a type change swaps in a new icon. A single separate arrow icon
 * is moved between building interacts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildingIconsContainer : MonoBehaviour
{
    public UIBuildingIconBuildingState buildingStatePrefab;
    public UIBuildingIconWaitingForButtonState waitingForButtonStatePrefab;
    public Transform iconsRoot;
    public UIBuildingArrowIcon buildingArrowIcon;

    /// <summary>
    /// Filled in Awake, so icons can only be created after Awake; a type missing from this map
    /// makes the lookup throw.
    /// </summary>
    private Dictionary<BuildingIconType, UIBuildingIconBase> _prefabs;
    private Dictionary<string, UIBuildingIconBase> _icons = new Dictionary<string, UIBuildingIconBase>();

    private void Awake()
    {
        _prefabs = new Dictionary<BuildingIconType, UIBuildingIconBase>()
        {
            { BuildingIconType.BuildingState, buildingStatePrefab },
            { BuildingIconType.WaitingForButton, waitingForButtonStatePrefab }
        };
    }

    public void AddBuildingIcon(Building building, BuildingIconType type)
    {
        var name = building.buildingName;
        
        // Buildings sharing a name share one slot, so the later call keeps or replaces the earlier
        // one's icon.
        if (_icons.ContainsKey(name))
        {
            // modify existing icon
            var oldIcon = _icons[name];
            if (type != oldIcon.GetIconType())
            {
                // The new icon is attached and stored before the old one is destroyed, so the
                // entry never points at a destroyed icon.
                var newIcon = CreateBuildingIcon(type);
                newIcon.AttachToBuilding(building);
                _icons[name] = newIcon;

                DestoryBuildingIcon(oldIcon);
            }
        }
        else
        {
            // create new icon
            var newIcon = CreateBuildingIcon(type);
            newIcon.AttachToBuilding(building);
            _icons.Add(name, newIcon);
        }
    }

    public void RemoveBuildingIcon(Building building)
    {
        var name = building.buildingName;
        if (_icons.ContainsKey(name))
        {
            var icon = _icons[name];
            _icons.Remove(name);
            DestoryBuildingIcon(icon);
        }
    }

    public void ShowPressArrow(CustomizeInteract buildingInteract)
    {
        buildingArrowIcon.AttachToBuildingInteract(buildingInteract);
    }

    public void HidePressArrow(CustomizeInteract buildingInteract)
    {
        buildingArrowIcon.DetachIcon();
    }

    private UIBuildingIconBase CreateBuildingIcon(BuildingIconType type)
    {
        var icon = Instantiate(_prefabs[type].gameObject).GetComponent<UIBuildingIconBase>();
        icon.transform.SetParent(iconsRoot, false);
        MakeDirtyIconsRoot();
        icon.parentRectTransform = this.transform as RectTransform;
        return icon;
    }

    private void DestoryBuildingIcon(UIBuildingIconBase icon)
    {
        Destroy(icon.gameObject);
    }

    private void MakeDirtyIconsRoot()
    {
        // Turning the root off and on makes its components run their disable and enable handling,
        // which refreshes the layout after a child is added.
        iconsRoot.gameObject.SetActive(false);
        iconsRoot.gameObject.SetActive(true);
    }
}
