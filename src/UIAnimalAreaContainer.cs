/*
 * Fills a pooled list of animal-area panels from the journal and keeps one of them selected.
 * Selecting an area points the shared AnimalAreaController.activeData at it and feeds that area's
 * data to the quest journal. The list is built in three passes: unlocked areas with available
 * quests, then unlocked areas without any, then locked areas. Striped backgrounds alternate across
 * all three passes. currentKey records the selection between rebuilds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimalAreaContainer : UIContainerWithPool<UIAnimalAreaObject, JournalAnimalArea, string>
{
    public UIQuestAnimalJournal animalJournal;
    public Sprite locked;
    public Sprite available_0;
    public Sprite available_1;
    public Sprite selected;
    public RectTransform emptyPanel;
    public string currentKey;

    protected override string GetKey(JournalAnimalArea origin)
    {
        return origin.Id;
    }

    public override void UpdateContainer()
    {
        IEnumerable<JournalAnimalArea> animalAreas = MonoSingleton<GameController>.Instance.Journal.GetAllJournalAnimalAreas();

        // A single odd flag runs across all three loops, so the stripes continue without a break.
        // Five areas come out as odd, even, odd, even, odd, whichever group each one falls in.
        bool odd = true;
        foreach(JournalAnimalArea animalArea in animalAreas)
        {
            if(!animalArea.Unlocked)
              continue;

            var availableQuestCount = MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.GetAnimalAreaPack(animalArea.Id).GetAvailableQuestsCount();
            if(availableQuestCount == 0)
              continue;

            AddAnimalArea(animalArea, odd, availableQuestCount);
            odd = !odd;
        }
        
        foreach(JournalAnimalArea animalArea in animalAreas)
        {
            if(!animalArea.Unlocked)
              continue;

            var availableQuestCount = MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.GetAnimalAreaPack(animalArea.Id).GetAvailableQuestsCount();
            if(availableQuestCount != 0)
              continue;
            
            AddAnimalArea(animalArea, odd, availableQuestCount);
            odd = !odd;
        }

        foreach(JournalAnimalArea animalArea in animalAreas)
        {
            if(animalArea.Unlocked)
              continue;              

            AddAnimalArea(animalArea, odd, 0);
            odd = !odd;
        }

        // When every area is unlocked, the empty filler panel takes the next stripe in the
        // sequence. It keeps its current sprite otherwise.
        if(animalAreas.All(a => a.Unlocked))
        {
            emptyPanel.GetComponentInChildren<Image>().sprite = odd ? available_0 : available_1;
        }

        // This fallback applies only when AddAnimalArea selected nothing, for example when no
        // unlocked area has quests. The first pooled element is then chosen.
        if(string.IsNullOrEmpty(currentKey))
            FirstOrDefault().Value.OnChoise();

        // The filler panel is moved to the end so it stays below every area panel.
        emptyPanel.SetAsLastSibling();

        base.UpdateContainer();
    }

    public void AddAnimalArea(JournalAnimalArea animalArea, bool odd, int questCount)
    {
        // Repeated updates reuse the pooled element for an area that is already present, rather
        // than adding a duplicate.
        if(!Contains(animalArea))
            Add(animalArea);

        var go = GetByOrigin(animalArea);

        go.UpdateObject();
        go.panelImage.sprite = animalArea.Unlocked ? (odd ? available_0 : available_1) : locked;
        go.odd = odd;

        // While nothing is selected, the first unlocked area that has quests becomes the
        // selection. OnChoiseArea sets currentKey, so later areas skip this branch.
        if(string.IsNullOrEmpty(currentKey) && animalArea.Unlocked && questCount > 0)
            OnChoiseArea(animalArea.Id, go);

        // The sprite was just reset to its stripe, so the current area is chosen again to bring
        // back the selected sprite.
        if(!string.IsNullOrEmpty(currentKey) && currentKey == animalArea.Id)
            OnChoiseArea(animalArea.Id, go);

        go.parentContainer = this;
    }

    public void OnExitFromAnimalQuestJournal()
    {
        MonoSingleton<GameController>.Instance.AnimalAreaController.activeData = null;
        animalJournal.SetActive(false);
        animalJournal.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void OnReturnFromQuestJournal()
    {
        // Exiting first clears activeData and hides everything. Choosing currentKey again then
        // shows the journal and restores activeData.
        OnExitFromAnimalQuestJournal();
        animalJournal.gameObject.SetActive(true);
        gameObject.SetActive(true);
        if(!string.IsNullOrEmpty(currentKey))
            OnChoiseArea(currentKey);
    }

    public void OnChoiseArea(string key)
    {
        var animalArea = MonoSingleton<GameController>.Instance.Journal.GetAnimalArea(key);
        var element = GetByOrigin(animalArea);

        OnChoiseArea(key, element);
    }

    public void OnChoiseArea(string key, UIAnimalAreaObject uiAreaOject)
    {
        // The previously selected panel gets its stripe back. A locked panel keeps its locked
        // sprite.
        if(!string.IsNullOrEmpty(currentKey))
        {
            var uiAreaLastObject = GetByOrigin(MonoSingleton<GameController>.Instance.Journal.GetAnimalArea(currentKey));
            if(uiAreaLastObject.Origin.Unlocked)
                uiAreaLastObject.panelImage.sprite = uiAreaLastObject.odd ? available_0 : available_1;
        }

        if(uiAreaOject.Origin.Unlocked)
        {
            uiAreaOject.panelImage.sprite = selected;

            AnimalAreaData animalData;
            // When no data exists for the key, the method returns early: the journal is not shown
            // or refreshed, and currentKey keeps its old value.
            if(!MonoSingleton<GameController>.Instance.AnimalAreaController.TryGetData(key, out animalData))
                return;

            MonoSingleton<GameController>.Instance.AnimalAreaController.activeData = animalData;
            animalJournal.AnimalArea = animalData;
        }
        else
        {
            // For a locked area the journal is still shown, but with no area data.
            animalJournal.AnimalArea = null;
        }

        animalJournal.gameObject.SetActive(true);
        animalJournal.SetActive(true);
        animalJournal.UpdateQuests();

        currentKey = key;
    }

    public void ClearContainer()
    {
        base.DestroyAllInstances();
    }
}
