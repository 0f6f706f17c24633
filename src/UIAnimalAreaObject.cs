using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A single panel in the animal-area list, bound to a JournalAnimalArea. When its origin is set, it
/// fills the area's level counts from the quest pack and refreshes its label, lock icon and
/// completion checkmark. A click hands the panel to its parent container for selection.
/// </summary>
public class UIAnimalAreaObject : UIObject<JournalAnimalArea>
{
    public UIAnimalAreaContainer parentContainer;
    public Image panelImage;
    public TMP_Text textElement;
    public GameObject lockImage;
    public bool odd;
    public Button button;
    public GameObject checkmark;

    public AnimalAreaData data;
    bool unlocked;

    private void Start() 
    {
        // This uses the data filled in by OnOriginSet to tag the child notification with the
        // area's key.
        GetComponentInChildren<UINotification>().specialID = data.key;
    }

    protected override void OnOriginSet()
    {
         if(MonoSingleton<GameController>.Instance.AnimalAreaController.TryGetData(Origin.Id, out data))
         {
            Origin.MaxLevels = data.questPack.GetTotalQuestsCount();
            // Completed quests count as levels. With 10 quests in total and 3 still available,
            // CurrentLevel becomes 7 of 10.
            Origin.CurrentLevel = data.questPack.GetTotalQuestsCount() - data.questPack.GetAvailableQuestsCount();
         }

         UpdateObject();
    }

    public void UpdateObject()
    {
        textElement.text = Origin.LocalizedName;
        unlocked = Origin.Unlocked;

        lockImage.SetActive(!Origin.Unlocked);
        // The checkmark appears only when the area is unlocked and every quest is done, for
        // example 10 of 10.
        checkmark.SetActive(Origin.Unlocked && Origin.CurrentLevel == Origin.MaxLevels);
    }

    public void OnChoise()
    {
        parentContainer.OnChoiseArea(Origin.Id, this);
    }
}
