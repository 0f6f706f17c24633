/*
 * Spawns a cloud for each built business that is ready and has no cloud yet. It clears the cloud
 * flag of every item that is not built, so that item's cloud destroys itself on its next
 * UpdateCloud. The base manager's update runs afterward.
 */
using Business;
using UnityEngine;

namespace Business
{
  public class UIBusinessCloudManager : CloudManager<UIBusinessCloud>
  {
    public override void UpdateClouds()
    {
      // Returns quietly until the game controller and its build list exist.
      if (!MonoSingleton<GameController>.HasInstance)
        return;
      
      if (MonoSingleton<GameController>.Instance.BuildManager == null)
        return;

      if (MonoSingleton<GameController>.Instance.BuildManager.items == null)
        return;

      for (int i = 0; i < MonoSingleton<GameController>.Instance.BuildManager.items.Count; i++)
      {
        BusinessItem item = MonoSingleton<GameController>.Instance.BuildManager.items[i];

        if (item.CurrentState == BusinessItem.State.Built)
        {
          if (!item.activeCloud && item.Ready())
          {
            UIBusinessCloud c = this.InstantiateClone(cloudTemplate);
            c.gameObject.SetActive(true);
            Sprite icon = item.storeIcon.GetSource();
            // The template's sprite is kept when the store icon has no source sprite.
            if (icon)
              c.Icon.sprite = icon;

            c.Init(item, item.BusinessBuilding.incomeBtnOffset);
            clouds.Add(c);
          }
        }
        else
        {
          item.activeCloud = false;
        }
      }

      base.UpdateClouds();
    }

  }

}
