/*
 * Journal window for a single AnimalArea. Opening it loads that area's quest pack from the quest
 * system into the quest container and sets the daily progress bar. Closing it shows the HUD again
 * when a "GameUI" window exists. The play button makes the area's data the active data, then
 * closes the window. AnimalArea must be set before OpenWindow, or the refresh only logs an error.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Quests;

[System.Obsolete("Окно больше не используется, так-как в журнале одна вкладка для всех квестов.")]
public class UIAnimalAreaWindow : UIBaseJournalWindow
{
    //======================================================================|
    // VARIABLES                                                            |
    //======================================================================|

    // references
	public UIAnimalQuestsContainer questsContainer;
    public UIProgressBar dailyQuestProgress;
    public TMP_Text DayNumberText;


    public AnimalArea AnimalArea
    {
        get;
        set;
    }

	//======================================================================|
	// PROTECTED                                                            |
	//======================================================================|

	// awake
	protected override void CreateWindow()
	{
		base.CreateWindow();
	}

    //======================================================================|
    // PUBLIC                                                               |
    //======================================================================|

	// opening
	public override void OpenWindow()
	{
		base.OpenWindow();

        UpdateQuests();
    }

    // closing
    public override void CloseWindow()
    {
        base.CloseWindow();

        // show hud
        UIMainController mainController = MonoSingleton<UIMainController>.Instance;
        // The HUD is shown only if the window is registered and GetWindow returns a non-null
        // instance of the right type.
        if (mainController.HasWindow("GameUI"))
        {
            UIGameWindow gameWindow = mainController.GetWindow<UIGameWindow>("GameUI");
            if (gameWindow != null)
            {
                gameWindow.ShowHUD();
            }
        }
    }

    private void UpdateQuests()
    {
        if (AnimalArea == null)
        {
            Debug.LogError("AnimalArea == null");
            return;
        }

        // The pack is looked up by the area's key, so each area shows its own quest set.
        AnimalAreaPack animalAreaPack = MonoSingleton<QuestSystem>.Instance.GetAnimalAreaPack(AnimalArea.key);

        questsContainer.SetQuestPack(animalAreaPack);
        // The day title is a localization key built from the area key, in the "Quests" table: key
        // "farm" gives "Day.farm".
        DayNumberText.text = Language.Get(string.Format("Day.{0}", AnimalArea.key), "Quests");
        questsContainer.UpdateAllTexts();
        questsContainer.AddAvalailableQuests(false);
        questsContainer.RemoveCompletedQuests();

        // The previous value is one less than completed, floored at zero. For example, 3 of 5 done
        // gives SetData(5, 3, 2) and 0 of 5 gives SetData(5, 0, 0).
        int completed = animalAreaPack.GetCompletedQuestsCount();
        int previousCompleted = 0;
        if (completed > 0)
        {
            previousCompleted = completed - 1;
        }

        int total = animalAreaPack.GetTotalQuestsCount();

        dailyQuestProgress.SetData(total, completed, previousCompleted, false, false);
    }

    // play button
    public void OnPlayButton()
    {
        // This needs AnimalArea to be set. The area becomes active before the window closes and
        // the HUD returns.
        MonoSingleton<GameController>.Instance.AnimalAreaController.activeData = AnimalArea.data;

        CloseWindow();
    }
}
