/*
 * Pauses the cutscene until the player has clicked every listed building that can raise click
 * events. Start finds each building by name and keeps those whose interact component has a
 * BuildingInteractEventModifier. It hooks that modifier's event to OnClick and records the
 * building in waitForClick. Each click removes its building, and IsDone reports done once the list
 * is empty. Finish and ForceFinish both resume the cutscene.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine.Events;

namespace Assets.Scripts.Cutscene
{

  public class InteractFindObjectNode : SkipNode
  {
    public List<string> buildingNames;

    /// <summary>
    /// Cleared in Start, so a restarted node only waits for the buildings found on that run.
    /// </summary>
    private List<Building> waitForClick = new List<Building>();

    /// <summary>
    /// Returns null when no locations are loaded, and such names are skipped in Start.
    /// </summary>
    protected Building Building(string buildingName)
    {
      return GameController.Instance.Locations == null
        ? null
        : GameController.Instance.Locations.GetBuildingByName(buildingName);
    }

    public override void Start()
    {
      base.Start();

      UICharacterDialogueWindow window = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
      window.PauseCutScene(true);

      waitForClick.Clear();

      foreach (string buildingName in buildingNames)
      {
        Building building = Building(buildingName);
        if (building != null)
        {
          BuildingInteract interactComponent = building.Object.buildingInteract;
          if (!interactComponent)
            continue;

          BuildingInteractEventModifier modifier = interactComponent.modifier as BuildingInteractEventModifier;
          if (!modifier)
            continue;

          // building is declared inside the loop body, so each listener captures its own building.
          UnityAction action = () => OnClick(building);
          waitForClick.Add(building);
          modifier.m_event.AddListener(action);
        }
      }
    }

    public override void Finish()
    {
      base.Finish();

      UICharacterDialogueWindow window = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
      window.PauseCutScene(false);
    }

    public override void ForceFinish()
    {
      base.ForceFinish();

      UICharacterDialogueWindow window = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
      window.PauseCutScene(false);
    }

    public override bool IsDone()
    {
      // If no listed building qualifies, the list is empty right after Start and the node counts
      // as done at once.
      return base.IsDone() || waitForClick.Count == 0;
    }

    #region Callbacks

    public void OnClick(Building building)
    {
      if (waitForClick.Contains(building))
        waitForClick.Remove(building);
    }
    #endregion
  }

}
