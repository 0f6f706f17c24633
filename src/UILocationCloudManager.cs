/// <summary>
/// Creates one location cloud per settings entry that has an icon, once the game controller and its
/// locations exist, then passes every update on to the base manager.
/// </summary>
public class UILocationCloudManager : CloudManager<UILocationCloud>
{
  public LocationBuildingsCloudSettings settings;
  private bool isInit;

  protected override void Init()
  {
    base.Init();
    // Clearing the flag makes the next UpdateClouds create the clouds again.
    isInit = false;
  }

  public override void UpdateClouds()
  {
    if (!isInit)
    {
      if (!MonoSingleton<GameController>.HasInstance)
        return;
      
      if (MonoSingleton<GameController>.Instance.Locations == null)
        return;

      for (int i = 0; i < settings.items.Count; i++)
      {
        LocationItem item = settings.items[i];

        if (item.icon)
        {
          Building building = GameController.Instance.Locations.GetBuildingByName(item.buildingKey);
          UILocationCloud c = this.InstantiateClone(cloudTemplate);
          c.Icon.sprite = item.icon;
          c.Init(building, item.offset, item.state);
          clouds.Add(c);
        }
      }

      isInit = true;
    }
    
    base.UpdateClouds();
  }
}
