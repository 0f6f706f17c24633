/*
 * Marker for a location building that is visible only while the building is in the configured
 * state, and that starts the building's interaction when tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocationCloud : UICloud
{
  public Image Icon;

  private Building building;
  private Building.State state;
  private bool isSet;
  private Vector3 offset;

  public void Init(Building building, Vector3 offset, Building.State state)
  {
    this.building = building;
    this.state = state;
    this.offset = offset;
  }

  public override void UpdateCloud()
  {
    // Until the building's scene object exists, the cloud stays hidden and the building is looked
    // up again by name. The cloud then attaches to the icon point once.
    if (!isSet)
    {
      gameObject.SetActive(false);
      
      if (building != null)
      {
        if (building.Object != null)
        {
          SetTarget(building.Object.iconAttachPoint, offset);
          isSet = true;
        }
        else
        {
          building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(building.buildingName);
        }
      }
    }
    
    if (isSet)
      gameObject.SetActive(building.CurrentState == state);
  }

  public override void Action()
  {
    base.Action();
    building.Object.buildingInteract.modifier.StartInteract();
  }
}
