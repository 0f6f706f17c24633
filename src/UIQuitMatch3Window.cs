/*
 * Shows a match-3 pause window that lists collecting-task progress and lets the player resume or
 * quit the level. OpenWindow matches the lives description to the infinite-lives flag, subscribes
 * to changes of that flag, and swaps the HUD for the inventory. CloseWindow destroys the task rows
 * built by SetData and unsubscribes. Quitting through ButtonCloseAction records one more fail for
 * the current level and match-3 type, then hands Exit and ForceExit to ITryAgainHandler listeners.
 * Exit subtracts a heart and then either opens the try-again window or, when no hearts remain,
 * leaves the level.
 */
using System.Collections.Generic;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using UnityEngine;

public class UIQuitMatch3Window : UIBaseWindow
{
    public GameObject TaskItemTemplate;
    public Transform TaskItemsContainer;
    public GameObject livesDescription;

    public UIQuitMatch3Window()
    {
    }

    public override void OpenWindow()
    {
        // Applied before subscribing, so the description is correct even if the flag never changes
        // while the window is open.
        OnInfinityLivesChanged(GameController.Instance.IsInfiniteLives);
        base.OpenWindow();

        GameController.Instance.OnIsInfiniteLivesChange += OnInfinityLivesChanged;
        
        HUDController.ShowInventory();
        HUDController.HideHUD();
        HUDController.ShowAlice(false);
    }

    public override void CloseWindow()
    {
        // SetData only adds rows and never clears them, so removing them here keeps the next
        // SetData from stacking new rows on top of old ones.
        foreach (Transform obj in TaskItemsContainer)
            Destroy(obj.gameObject);

        // Pairs with the subscription in OpenWindow; without it the closed window would still
        // toggle livesDescription.
        GameController.Instance.OnIsInfiniteLivesChange -= OnInfinityLivesChanged;
        base.CloseWindow();
    }

    public void ButtonPlayAction()
    {
        if (GameController.HasInstance)
        {
            SessionAssistant.main.ContinueSession();
            CloseWindow();
        }
    }

    public void SetData(List<CollectingTask> collectingData)
    {
        foreach (var collectingTask in collectingData)
        {
            var uiCollectTaskInfo = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
            uiCollectTaskInfo.GetComponent<UICollectTaskInfo>().SetIcon(collectingTask.TargetId);
            uiCollectTaskInfo.GetComponent<UICollectTaskInfo>().SetData(collectingTask.Collected, collectingTask.Need);
        }
    }

    public void ButtonCloseAction()
    {
        if (!IsWindowVisible())
            return;
        
        // The fail count rises once per quit attempt, before any handler chooses an exit path; a
        // stored 2 becomes 3.
        var fails = GameController.Instance.GetMatch3Fails(LevelLoadController.LevelKey, LevelLoadController.Match3Type) + 1;
        GameController.Instance.SetMatch3Fails(LevelLoadController.LevelKey, LevelLoadController.Match3Type, fails);

        // Each queued handler gets CanShow as its test and receives Exit and ForceExit as the two
        // ways out; the handler decides which one runs.
        EventManager.NotifyResponsibilityQueue<ITryAgainHandler>(
            ah => ah.CanShow(),
            
            ah => ah.Exit(Exit, ForceExit),
            
            true);
    }

    public virtual void OnInfinityLivesChanged(bool isInfinityLives)
    {
        livesDescription.SetActive(!isInfinityLives);
    }

    protected virtual void Exit()
    {
        CloseWindow();
        MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(false, true);
        SessionAssistant.main.EndSession();
        MonoSingleton<GameController>.Instance.TrySubstractHeart();
        // Hearts are checked after the subtraction, so a player who had exactly one heart goes to
        // the else branch.
        if (MonoSingleton<GameController>.Instance.GetHearts() >= 1)
        {
            UITryLevelAgainWindow tryLevelAgainWindow =
                MonoSingleton<UIMainController>.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            tryLevelAgainWindow.OpenWindow();
        }
        else
        {
            // Must run before QuitMatch3Level, because it hooks the offer onto the next main-scene
            // load.
            CheckForNoLivesSpecialOffer();
            GameController.Instance.QuitMatch3Level();
        }
    }

    protected virtual void ForceExit()
    {
        MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(false, false);
        SessionAssistant.main.EndSession();
        MonoSingleton<GameController>.Instance.TrySubstractHeart();
        CloseWindow();
        GameController.Instance.QuitMatch3Level();
    }

    /// <summary>
    /// Escape is ignored until the window is fully open, so a half-opened window cannot add a fail.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
        if (IsWindowCompletelyOpen())
        {
            ButtonCloseAction();
        }
    }
    
    protected virtual void CheckForNoLivesSpecialOffer()
    {
        // The offer applies only when the player has no hearts and owns no booster.
        if (MonoSingleton<GameController>.Instance.GetHearts() > 0)
            return;

        if (MonoSingleton<GameController>.Instance.IsAnyBoosterExists())
            return;

        MonoSingleton<GameController>.Instance.OnMainSceneLoaded += ShowNoLivesSpecialOffer;
    }

    protected virtual void ShowNoLivesSpecialOffer()
    {
        MonoSingleton<GameController>.Instance.SpecialOffers.ShowRandomSpecialOffer(SpecialOfferLocation.NoLives);
    }
}
