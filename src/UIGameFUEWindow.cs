/*
 * Tutorial step controllers derived from UIFUEObject, each guiding the player through one feature
 * by switching numbered stages from button callbacks and opening or forcing game windows through
 * the UIMainController singleton. While a step runs, most of them lock the windows they open with
 * PreventWindowEscape(true), and release the lock with false before or while closing the tutorial
 * window held in the inherited _fueWindow. Several wait for the journal to report
 * IsWindowCompletelyOpen through InvokeHelper before reading its tabs and moving a mask or anchor
 * onto the target button. Others poll in Update and end the step on a left click or when a watched
 * window changes state, disabling themselves so the tutorial window is closed once. Button
 * handlers rely on references cached by OnOpen or by earlier handlers, so the stage callbacks must
 * fire in their designed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ads;
using Assets.Scripts.Core;
using NewJournal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Quest tutorial: stage 1 while the journal opens, stage 2 once it is fully open with an anchor
/// over the quest's complete button, then a click completes that quest and ends the step.
/// </summary>
public class UIFUEObjectAnimalAreas : UIFUEObject
{
    /// <summary>
    /// When non-empty, OnOpen records this id in the saved fue data; null or empty saves nothing.
    /// </summary>
    public string nameId;
    public string area;
    /// <summary>
    /// Id of the quest to point at; if the first quest journal has no element with it, the tutorial
    /// closes itself.
    /// </summary>
    public string questId;
    /// <summary>
    /// Moved to the complete button's world position so the stage 2 visuals line up with it.
    /// </summary>
    public RectTransform lastButtonAnchor;
    UIQuestJournalWindow _journalWindow;
    UIQuestElement questElement;

    public override void OnOpen(string key, UIGameFUEWindow fueWindow)
    {
        base.OnOpen(key, fueWindow);

        if (!string.IsNullOrEmpty(nameId))
        {
            MonoSingleton<StorageController>.Instance.data.fueData.SaveFue(nameId);
        }
    }

    public void OnJournalButtonClick()
    {
        SwitchStage(1);

        // The journal is locked before it is forced open, so the player cannot dismiss it
        // mid-step; both exits below release the lock.
        _journalWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();

        // Deferred until IsWindowCompletelyOpen returns true, so the quest tab and its elements
        // are read only after the journal has finished opening.
        InvokeHelper.Invoke(OnJournalCompletelyOpen, new WaitUntil(_journalWindow.IsWindowCompletelyOpen));
    }

    public void OnJournalCompletelyOpen()
    {
        SwitchStage(2);

        var tab = _journalWindow.TabGroup.GetTab("Quests") as UIQuestTab;
        // If the Quests tab is missing or is not a UIQuestTab, stage 2 stays shown with the anchor
        // unmoved.
        if(tab == null)
        {
            return;
        }

        // Only the first quest journal is searched, so QuestJournals must hold at least one entry.
        var questJournal = tab.QuestJournals[0];
        // Quest not listed: close the tutorial and release the journal lock so the player is not
        // left stuck.
        if (!questJournal.questsContainer.HasQuestElement(questId))
        {
            _fueWindow.CloseWindow();
            _journalWindow.PreventWindowEscape(false);
            return;
        }
        questElement = questJournal.questsContainer.GetQuestElement(questId);
        var rectTransform = (RectTransform)questElement.goCompleteButton.transform;
        lastButtonAnchor.position = rectTransform.position;
    }

    /// <summary>
    /// Ignored once the tutorial window is hidden, so a repeated click does nothing; any exception
    /// is logged with the method name instead of escaping the UI event.
    /// </summary>
    public void OnStartQuestButtonClick()
    {
        try
        {
            if (!_fueWindow.IsWindowVisible())
            {
                return;
            }

            _fueWindow.CloseWindow();
            _journalWindow.PreventWindowEscape(false);
            // questElement was cached by OnJournalCompletelyOpen, so that stage must have run
            // first.
            questElement.OnButtonCompleteClick();
        }
        catch (Exception ex)
        {
            Debug.LogException(new Exception($"{nameof(OnStartQuestButtonClick)}: {ex}"));
        }
    }
}


/// <summary>
/// Match-3 tutorial reached from the journal: stage 1 opens the journal, after which Update watches
/// for the moment the step should end.
/// </summary>
public class UIFUEObjectAnimalAreasMatch3 : UIFUEObject
{
    public string area;

    UIQuestJournalWindow _journalWindow;
    UIQuestJournal _questJournal;
    GraphicRaycaster _graphicRaycaster;

    /// <summary>
    /// Reused for every raycast so no list is allocated per click; cleared before each use.
    /// </summary>
    private List<RaycastResult> _cachedList = new List<RaycastResult>();
    /// <summary>
    /// Gates Update; set only after the journal and quest journal references are captured.
    /// </summary>
    bool lastStage;

    public void OnJournalButtonClick()
    {
        SwitchStage(1);

        _journalWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();

        var tab = _journalWindow.TabGroup.GetTab("Quests") as UIQuestTab;
        if (tab)
        {
            _questJournal = tab.QuestJournals[0];
        }

        lastStage = true;
    }

    void Update()
    {
        if (lastStage)
        {
            // The raycast runs only on the frame the left button goes down; otherwise the step
            // ends as soon as the journal or the first quest journal is no longer active and
            // enabled.
            if ((Input.GetMouseButtonDown(0) && CheckUIRaycast(Input.mousePosition)) ||
                    !_journalWindow.isActiveAndEnabled ||
                    !_questJournal.isActiveAndEnabled)
            {
                // Disabling the component stops Update, so CloseWindow is called once.
                enabled = false;

                _fueWindow.CloseWindow();
            }
        }
    }

    public void CloseFue()
    {
        enabled = false;

        _fueWindow.CloseWindow();
    }

    /// <summary>
    /// Builds pointer data at the screen point with no EventSystem, raycasts it through the cached
    /// GraphicRaycaster, and returns true if any graphic was hit; returns false when no raycaster
    /// is cached.
    /// </summary>
    private bool CheckUIRaycast(Vector2 screenPoint)
    {
        if (_graphicRaycaster == null)
        {
            return false;
        }

        PointerEventData eventDataCurrentPosition = new PointerEventData(null);
        eventDataCurrentPosition.position = screenPoint;

        _cachedList.Clear();

        _graphicRaycaster.Raycast(eventDataCurrentPosition, _cachedList);

        return _cachedList.Any();
    }

    public void OnStartMatch3ButtonClick()
    {
        var uiGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        // Starts an Additional-type match-3, passing the currency name as a string; nameof yields
        // "Materials".
        uiGameWindow.OnStartMatch3ButtonClick(Match3Engine.Match3Type.Additional, nameof(SoftCurrencyType.Materials));
    }
}

/// <summary>
/// Business tutorial: stage 1 opens the journal with a mask on the Business tab, stage 2 opens that
/// tab, stage 4 follows choosing a place, and stage 5 appears after a delay only when an ad is
/// ready.
/// </summary>
public class UIFUEObjectBusiness : UIFUEObject
{
    UIQuestJournalWindow _journalWindow;
    Business.UIBuildPanel buildPanel;
    GraphicRaycaster _graphicRaycaster;

    /// <summary>
    /// Makes the Update auto-advance into OnChoisePlaceClick happen only once.
    /// </summary>
    bool placeClick;
    /// <summary>
    /// Set by OnAgreeButtonClick; from then on the next left mouse press anywhere closes the
    /// tutorial.
    /// </summary>
    bool lastStage;

    public UIMapAttachedElement buildZoneAttach;
    private Business.BuildZone buildZone;
    public Vector3 cameraTarget;

    public UIMapAttachedElement adsAttach;
    public Vector3 adsCameraTarget;
    public FUEShowMaskAction businessTabFue;

    private List<RaycastResult> _cachedList = new List<RaycastResult>();

    public override void OnOpen(string key, UIGameFUEWindow fueWindow)
    {
        // If the build manager is already available, the tutorial window is closed without calling
        // base.OnOpen.
        bool have = MonoSingleton<GameController>.Instance.BuildManager.available;
        if (have)
        {
            fueWindow.CloseWindow();
            return;
        }

        base.OnOpen(key, fueWindow);
    }

    public void OnJournalButtonClick()
    {
        SwitchStage(1);
        // Unlocks the business feature and raises the business notifier with the number of build
        // items.
        MonoSingleton<GameController>.Instance.BuildManager.available = true;
        MonoSingleton<GameController>.Instance.UINotificationController.AddNotifier(UINotificationNames.Names.BusinessNode, MonoSingleton<GameController>.Instance.BuildManager.items.Count, string.Empty);

        _journalWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();

        InvokeHelper.Invoke(OnJournalCompletelyOpen, new WaitUntil(_journalWindow.IsWindowCompletelyOpen));
    }

    public void OnJournalCompletelyOpen()
    {
        // The mask can only be placed when TabGroup is a ToggleTabGroup with a Business tab;
        // otherwise nothing is shown.
        var group = _journalWindow.TabGroup as ToggleTabGroup;
        if (!group)
        {
            return;
        }

        var tab = _journalWindow.TabGroup.GetTab("Business");
        if (tab == null)
        {
            return;
        }

        var toggle = group.GetToggleByTab(tab);
        var rt = toggle.transform as RectTransform;
        if (rt)
        {
            // The mask root and its data copy the toggle's position and pivot so the highlight
            // sits exactly over it.
            businessTabFue.root.position = rt.position;
            businessTabFue.root.pivot = rt.pivot;
            businessTabFue.data.pivot = rt.pivot;

            var size = rt.sizeDelta;
            // Height is grown by 10 percent and width is unchanged; for example a 200 by 80 toggle
            // gives a 200 by 88 mask.
            size.y = size.y * 1.1f;

            businessTabFue.data.size = size;
        }

        // Also reached when the toggle has no RectTransform, in which case the mask keeps its
        // previous placement.
        businessTabFue.ShowMask();
    }

    public void OnBusinessTabClick()
    {
        SwitchStage(2);
        _journalWindow.PreventWindowEscape(true);
        _journalWindow.TabGroup.OpenTab("Business");
    }

    public void OnChoiseBusinessClick()
    {
        // Force-builds the first build item with argument 1, hides the journal at once, then
        // follows the same path as the agree button.
        MonoSingleton<GameController>.Instance.BuildManager.ForceBuild(MonoSingleton<GameController>.Instance.BuildManager.items[0], 1);
        _journalWindow.HideWindowImmediately ();
        OnAgreeButtonClick();
    }

    void Update()
    {
        // Once a build panel exists and its zone is no longer empty, the step advances to stage 4
        // one time.
        if(buildPanel != null && !buildZone.empty && !placeClick)
        {
            placeClick = true;
            OnChoisePlaceClick();
        }

        if (Input.GetMouseButtonDown(0) && lastStage)
        {
            // Disabling stops Update so the tutorial window is closed only once.
            enabled = false;

            _fueWindow.CloseWindow();
        }
    }

    public void OnChoisePlaceClick()
    {
        SwitchStage(4);
        _journalWindow.PreventWindowEscape(true);
        _journalWindow.HideWindowImmediately ();
    }

    public void OnAgreeButtonClick()
    {
        // With an ad ready for "Business_tab", stage 2 is hidden and stage 5 is shown after a
        // delay; otherwise the tutorial closes. The journal lock is released on both paths.
        var advert = MonoSingleton<AdvertisementManager>.Instance.IsReady("Business_tab");
        if(advert)
        {
            HideStage(2);
            ShowStageWithDelay(5);
        }
        else
        {
            _fueWindow.CloseWindow();
        }
        _journalWindow.PreventWindowEscape(false);

        var gwindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        gwindow.ShowBottomElements();

        // The attach element is switched on and made to follow the first business building at its
        // income button offset, while the camera moves to adsCameraTarget.
        adsAttach.enabled = true;
        var businessBuilding = MonoSingleton<GameController>.Instance.BuildManager.items[0].BusinessBuilding;
        adsAttach.SetTarget(businessBuilding.buildingObject.transform, businessBuilding.incomeBtnOffset);
        var cameraController = CameraController.Instance;
        cameraController.MoveCameraByTargetPosition(adsCameraTarget, cameraController.defaultLerpValue, CameraController.CommandPriority.Default);

        _graphicRaycaster = MonoSingleton<UIMainController>.Instance.GetComponent<GraphicRaycaster>();

        lastStage = true;

        // Unity's bool conversion: confirms only when a build panel exists and has not been
        // destroyed.
        if (buildPanel)
        {
            buildPanel.Confirm();
        }
    }

    private bool CheckUIRaycast(Vector2 screenPoint)
    {
        if (_graphicRaycaster == null)
        {
            return false;
        }

        PointerEventData eventDataCurrentPosition = new PointerEventData(null);
        eventDataCurrentPosition.position = screenPoint;

        _cachedList.Clear();

        _graphicRaycaster.Raycast(eventDataCurrentPosition, _cachedList);

        return _cachedList.Any();
    }
}

/// <summary>
/// Champions tournament tutorial: moves the first stage mask onto the event's notification, then
/// opens the battle popup locked against escape, and can open its results.
/// </summary>
public class UIFUEObjectChampionsTournament : UIFUEObject
{
    UIChampionsTournamentPopup _battlePopup;
    public string eventID = "ChampionsEventItem";

    public override void OnOpen(string fueKey, UIGameFUEWindow fueWindow)
    {
        var gameUIWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUIWindow.ShowHUD();

        Vector3 notifyTransform = gameUIWindow.eventNotificationController.notifications[eventID].transform.position;
        RectTransform stageRootSize = stages[0].stageElements.GetComponent<FUEShowMaskAction>().root;
        // The mask root takes the notification's x and y but keeps its own z, and is moved before
        // base.OnOpen runs.
        stageRootSize.transform.position = new Vector3(notifyTransform.x, notifyTransform.y, stageRootSize.transform.position.z );

        base.OnOpen(fueKey, fueWindow);
    }

    public void OpenBattleWindow()
    {
        // Proceeds only when the event with this key is a CompositeEventItem; otherwise nothing
        // opens and _battlePopup stays null, so OpenResultPopup does nothing.
        if (MonoSingleton<GameController>.Instance.EventController.GetByKey(eventID) is InGameEvents.CompositeEventItem championshipEvent)
        {
            _battlePopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIChampionsTournamentPopup>("ChampionsTournamentBattleWindow");
            _battlePopup.Init(championshipEvent);
            _battlePopup.OpenWindow();
            _battlePopup.PreventWindowEscape(true);
        }  
    }

    public void OpenResultPopup()
    {
        if(_battlePopup != null)
        {
            _battlePopup.OpenResultsPopup();
        }
    }
}

/// <summary>
/// Customization tutorial: choosing a skin advances to stage 1 and forwards the index to the
/// customize window; accepting closes the tutorial first and then forwards the accept.
/// </summary>
public class UIFUEObjectCustomization : UIFUEObject
{
    public GameObject stage1Elements;
    public GameObject stage2Elements;
    public RectTransform stage1TextPanelPosition;
    public RectTransform stage2TextPanelPosition;

    public void OnCustomizeButtonClick(int index)
    {
        SwitchStage(1);
        UICustomizeBuildingWindow uiCustomizeBuildingWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
        uiCustomizeBuildingWindow.SelectBuildingSkin(index);
    }
    
    public void OnAcceptCustomizationButtonClick()
    {
        _fueWindow.CloseWindow();
        UICustomizeBuildingWindow uiCustomizeBuildingWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
        uiCustomizeBuildingWindow.OnAcceptButtonClick();
    }
}

/// <summary>
/// Halloween shop tutorial: Awake starts it through OnOpen with a null fue window, then it grants
/// currency, opens the event popup and points at the first shop item.
/// </summary>
public class UIFUEObjectHalloween : UIFUEObject
{
    UIShopSpecialEventPopup _halloweenWindow;
    public string eventID = "Halloween2019";
    public SoftCurrencyType softType = SoftCurrencyType.Halloween2019;
    /// <summary>
    /// Amount of softType currency granted each time SwitchToSecondState runs.
    /// </summary>
    public int count = 15;
    Shop.UIShopItem uiShopItem;

    public override void OnOpen(string fueKey, UIGameFUEWindow fueWindow)
    {
        var gameUIWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUIWindow.ShowHUD();

        Vector3 notifyTransform = gameUIWindow.eventNotificationController.notifications[eventID].transform.position;
        RectTransform stageRootSize = stages[0].stageElements.GetComponent<FUEShowMaskAction>().root;
        // Only x follows the notification; the mask keeps its own y and z.
        stageRootSize.transform.position = new Vector3(notifyTransform.x, stageRootSize.transform.position.y, stageRootSize.transform.position.z);

        base.OnOpen(fueKey, fueWindow);
    }

    public void OnHalloweenButtonClick()
    {
        // The popup comes from the event item and must be a UIShopSpecialEventPopup, or the cast
        // gives null.
        _halloweenWindow = MonoSingleton<GameController>.Instance.EventController.GetByKey(eventID).GetSpecialEventPopup() as UIShopSpecialEventPopup;
        _halloweenWindow.PreventWindowEscape(true);
        _halloweenWindow.OpenWindow();

        SwitchToSecondState();
    }

    protected void SwitchToSecondState()
    {
        // Each call grants count units, 15 by default, before moving to stage 1.
        MonoSingleton<GameController>.Instance.AddCurrency(count, softType);
        SwitchStage(1);
    }

    public void SwitchToThirdState()
    {
        // GetComponentInChildren returns the first matching component found under the container,
        // and the stage 2 mask is moved onto that item's x and y.
        uiShopItem = _halloweenWindow.itemsContainer.GetComponentInChildren<Shop.UIShopItem>();

        RectTransform stageRootSize = stages[2].stageElements.GetComponent<FUEShowMaskAction>().root;
        stageRootSize.transform.position = new Vector3(uiShopItem.transform.position.x, uiShopItem.transform.position.y, stageRootSize.transform.position.z);

        SwitchStage(2);
    }

    public void BuyFirstItem()
    {
        // Buys at the item's first price; uiShopItem is set by SwitchToThirdState, which must run
        // first.
        uiShopItem.Origin.Buy(uiShopItem.Origin.prices[0]);
    }

    public void CloseFUEWindow()
    {
        // Guarded because this step can be started from Awake with a null fue window.
        if(_fueWindow != null)
        {
            _fueWindow.CloseWindow();
        }

        this.gameObject.SetActive(false);
        _halloweenWindow.PreventWindowEscape(false);
    }

    public void Awake()
    {
        // Starts the step as soon as the object wakes, using its own Key and no fue window.
        OnOpen(Key, null);
    } 

}

/// <summary>
/// Match-3 start tutorial: OnOpen prepares the default level and locks both the game window and the
/// matching task window until the start button is pressed.
/// </summary>
public class UIFUEObjectMatch3Button : UIFUEObject
{
    UIGameWindow uiGameWindow;
    UIMatch3TaskWindow uiMatch3TaskWindow;

    public override void OnOpen(string key, UIGameFUEWindow fueWindow)
    {
        base.OnOpen(key, fueWindow);
        uiGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        // The order matters: GetMatch3Level reads the type and empty key set just above, and
        // complexity is read only after LoadLevelBalance.
        Match3Engine.LevelLoadController.Match3Type = Match3Engine.Match3Type.Default;
        Match3Engine.LevelLoadController.LevelKey = string.Empty;
        Match3Engine.LevelLoadController.CurrentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(Match3Engine.LevelLoadController.LevelKey, Match3Engine.LevelLoadController.Match3Type);
        Match3Engine.LevelLoadController.CurrentOverrideLevel = 0;
        Match3Engine.LevelLoadController.LoadLevelBalance();
        var complexity = Match3Engine.LevelLoadController.currLevelBalance.complexity;
        // Complexity 0 selects "TasksForLevel"; any other value is appended, so complexity 2
        // selects "TasksForLevel2".
        var tasksWindowKey = complexity == 0 ? "TasksForLevel" : "TasksForLevel" + complexity;
        uiMatch3TaskWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3TaskWindow>(tasksWindowKey);
        uiGameWindow.PreventWindowEscape(true);
        uiMatch3TaskWindow.PreventWindowEscape(true);
    }

    public void OnStartMatch3ButtonClick()
    {
        uiGameWindow.OnStartMatch3ButtonClick();
        // Both locks are released before the tutorial window closes.
        uiGameWindow.PreventWindowEscape(false);
        uiMatch3TaskWindow.PreventWindowEscape(false);
        _fueWindow.CloseWindow();
    }
}

/// <summary>
/// Journal and first-quest tutorial that reports each show and hide to the tutorial analytics
/// handler.
/// </summary>
public class UIFUEObjectOpenJournal : UIFUEObject
{
    UIQuestJournalWindow _journalWindow;
    UIQuestJournal _questJournal;
    UIQuestElement questElement;
    public RectTransform taskAnchor;

    public override void OnOpen(string fueKey, UIGameFUEWindow fueWindow)
    {
        base.OnOpen(fueKey, fueWindow);
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(delegate (ITutorialHandler x)
        {
            x.TutorialSequence("fue_dictionary_show");
        });
    }
    public void OnJournalButtonClick()
    {
        _journalWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);

        var tab = _journalWindow.TabGroup.GetTab("Quests") as UIQuestTab;
        // If the Quests tab is not a UIQuestTab, _questJournal stays unset for SwitchToFirstStage.
        if (tab)
        {
            _questJournal = tab.QuestJournals[0];
        }

        MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();

        // Waiting while the window is not completely open is the same as waiting until it is.
        var wt = new WaitWhile(() => !_journalWindow.IsWindowCompletelyOpen());
        InvokeHelper.Invoke(SwitchToFirstStage, wt);
        // Sent immediately, not after the wait above.
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(delegate (ITutorialHandler x)
        {
            x.TutorialSequence("fue_dictionary_hide");
        });
    }

    void SwitchToFirstStage()
    {
        // Points the task anchor at the complete button of the first quest element before
        // switching to stage 1.
        questElement = _questJournal.questsContainer.GetFirstQuestElement();
        var rectTransform = (RectTransform)questElement.goCompleteButton.transform;
        taskAnchor.position = rectTransform.position;

        SwitchStage(1);
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(delegate (ITutorialHandler x)
        {
            x.TutorialSequence("fue_quest_show");
        });
    }

    public void OnStartQuestButtonClick()
    {
        // Ignored once the tutorial window is hidden, so the quest is completed only once.
        if (!_fueWindow.IsWindowVisible())
        {
            return;
        }

        _fueWindow.CloseWindow();
        _journalWindow.PreventWindowEscape(false);
        questElement.OnButtonCompleteClick();
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(delegate (ITutorialHandler x)
        {
            x.TutorialSequence("fue_quest_hide");
        });
    }
}

/// <summary>
/// Shop tutorial: makes the shop available and unlocks its first item, opens the journal at stage
/// 1, the Shop tab at stage 2, and buys the item to finish.
/// </summary>
public class UIFUEObjectOpenShop : UIFUEObject
{
    UIQuestJournalWindow _journalWindow;
    Shop.ShopItem item;
    public FUEShowMaskAction tabFue;

    public void OnJournalAction()
    {
        SwitchStage(1);

        Shop.ShopController.Instance.isAvailable = true;

        // shopItems must be non-empty; the first item is both unlocked here and bought later.
        item = Shop.ShopController.Instance.shopItems[0];
        Shop.ShopController.Instance.UnlockShopItem(item.key);

        _journalWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();
    }

    public void OnShopAction()
    {
        SwitchStage(2);

        _journalWindow.TabGroup.OpenTab("Shop");
    }

    public void OnShopItemAction()
    {
        _fueWindow.CloseWindow();
        _journalWindow.PreventWindowEscape(false);
        // Bought at its first price after the lock is released; the watched flag is set only after
        // the purchase call returns.
        item.Buy(item.prices[0]);

        Shop.ShopController.Instance.isShopFUEWatched = true;
    }
}


/// <summary>
/// Training tutorial: same flow as the shop step, plus an optional saved fue id and a choice
/// between playing the item and its cut scene.
/// </summary>
public class UIFUEObjectOpenTraining : UIFUEObject
{
    public string nameId;
    UIQuestJournalWindow _journalWindow;
    Training.TrainingItem item;
    public FUEShowMaskAction tabFue;

    public override void OnOpen(string key, UIGameFUEWindow fueWindow)
    {
        base.OnOpen(key, fueWindow);

        // Null or empty nameId saves nothing.
        if (!string.IsNullOrEmpty(nameId))
        {
            MonoSingleton<StorageController>.Instance.data.fueData.SaveFue(nameId);
        }
    }

    public void OnJournalAction()
    {
        SwitchStage(1);

        Training.TrainingController.Instance.isAvailable = true;

        item = Training.TrainingController.Instance.trainingItems[0];
        Training.TrainingController.Instance.UnlockTrainingItem(item.key);

        _journalWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _journalWindow.PreventWindowEscape(true);
        MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenJournal();
    }

    public void OnTrainingAction()
    {
        SwitchStage(2);

        _journalWindow.TabGroup.OpenTab("Training");
    }

    public void OnTrainingItemAction()
    {
        // The journal is closed, and InvokeHelper is given a 0.12 delay before switching its tab
        // back to Quests.
        _journalWindow.CloseWindow();
        InvokeHelper.Invoke(() =>
        {
            _journalWindow.TabGroup.OpenTab("Quests");
        }, 0.12f, false);
        _fueWindow.CloseWindow();
        _journalWindow.PreventWindowEscape(false);
        // In progress while current progress is below the target; for example 2 of 5 calls
        // PlayAction, while 5 of 5 plays the cut scene.
        var isInProgress = item.upgrade.upgrade.currentProgress < item.upgrade.upgrade.progress;
        if (isInProgress)
        {
            item.PlayAction();
        }
        else
        {
            item.PlayCutSceneAction();
        }
        Training.TrainingController.Instance.isTrainingFUEWatched = true;
    }
}

/// <summary>
/// Rating tutorial: closes its window and deactivates its own GameObject.
/// </summary>
public class UIFUEObjectRating : UIFUEObject
{
    public void CloseFUEWindow()
    {
        _fueWindow.CloseWindow();
        this.gameObject.SetActive(false);
    }
}

/// <summary>
/// Bench recustomization tutorial: moves and freezes the camera, pins an attach element to a world
/// point, and ends on a click over UI or a change in the customize window.
/// </summary>
public class UIFUEObjectRecustomization : UIFUEObject
{
    public UIMapAttachedElement benchAttach;
    public Vector3 cameraTarget;
    public Vector3 worldPosition;
    GraphicRaycaster _graphicRaycaster;
    UICustomizeBuildingWindow _customizeBuildingWindow;
    CameraController cameraController;
    private List<RaycastResult> _cachedList = new List<RaycastResult>();

    public override void OnOpen(string key, UIGameFUEWindow fueWindow)
    {
        base.OnOpen(key, fueWindow);

        cameraController = CameraController.Instance;
        cameraController.MoveCameraByTargetPosition(cameraTarget, cameraController.defaultLerpValue, CameraController.CommandPriority.Default);
        cameraController.IsFreezed = true;
        benchAttach.enabled = true;
        // The attach element gets no transform to follow, only worldPosition.
        benchAttach.SetTarget(null, worldPosition);
        _graphicRaycaster = MonoSingleton<UIMainController>.Instance.GetComponent<GraphicRaycaster>();
        _customizeBuildingWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
    }

    private void Update()
    {
        // Ends on a left press that hits UI, or as soon as the customize window is no longer
        // completely closed.
        if ((Input.GetMouseButtonDown(0) && CheckUIRaycast(Input.mousePosition)) || !_customizeBuildingWindow.IsWindowCompletelyClosed())
        {
            enabled = false;
            // The camera is unfrozen here, the only place in this step that does so.
            cameraController.IsFreezed = false;

            _fueWindow.CloseWindow();
        }
    }

    private bool CheckUIRaycast(Vector2 screenPoint)
    {
        if (_graphicRaycaster == null)
        {
            return false;
        }

        PointerEventData eventDataCurrentPosition = new PointerEventData(null);
        eventDataCurrentPosition.position = screenPoint;

        _cachedList.Clear();

        _graphicRaycaster.Raycast(eventDataCurrentPosition, _cachedList);
        return _cachedList.Any();
    }
}

/// <summary>
/// Referral tutorial: moves the first stage mask to the referral notification and opens the
/// referral popup locked against escape.
/// </summary>
public class UIFUEObjectReferrals : UIFUEObject
{
    public string eventID = "Referral";

    public override void OnOpen(string fueKey, UIGameFUEWindow fueWindow)
    {
        var gameUIWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUIWindow.ShowHUD();

        Vector3 notifyTransform = gameUIWindow.eventNotificationController.notifications[eventID].transform.position;
        RectTransform stageRootSize = stages[0].stageElements.GetComponent<FUEShowMaskAction>().root;
        // Only x follows the notification; y and z stay as laid out.
        stageRootSize.transform.position = new Vector3(notifyTransform.x, stageRootSize.transform.position.y, stageRootSize.transform.position.z);

        base.OnOpen(fueKey, fueWindow);
    }

    public void OpenReferralsPopup()
    {
        UIReferralWindow popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIReferralWindow>("ReferralsPopup");
        popup.OpenWindow();
        popup.PreventWindowEscape(true);
    }

    /// <summary>
    /// Only releases the popup's escape lock; it does not close the tutorial window.
    /// </summary>
    public void CloseFUEWindow()
    {
        UIReferralWindow popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIReferralWindow>("ReferralsPopup");
        popup.PreventWindowEscape(false);
    }
}

/// <summary>
/// Sharing tutorial: triggers the game window's share action, then closes.
/// </summary>
public class UIFUEObjectSharing : UIFUEObject
{
    public void OnFinishButtonClick()
    {
        var uiGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        uiGameWindow.OnShareButtonClick();
        _fueWindow.CloseWindow();
    }
}

/// <summary>
/// First match-3 tutorial: OnOpen prepares the default level, start shows stage 1, the task hint
/// moves to stage 2 after a delay or a click, and starting the level ends the step.
/// </summary>
public class UIFUEObjectStartMatch3 : UIFUEObject
{
    /// <summary>
    /// Delay passed to InvokeHelper before OnTasksClick runs on its own.
    /// </summary>
    public float tasksShowTime = 5f;
    UIGameWindow uiGameWindow;
    UIMatch3TaskWindow uiMatch3TaskWindow;
    /// <summary>
    /// Ensures stage 2 is entered once, whether reached by the timer or by an earlier click.
    /// </summary>
    bool tasksClickTrigger;
    public override void OnOpen(string key, UIGameFUEWindow fueWindow)
    {
        base.OnOpen(key, fueWindow);
        uiGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        Match3Engine.LevelLoadController.Match3Type = Match3Engine.Match3Type.Default;
        Match3Engine.LevelLoadController.LevelKey = string.Empty;
        Match3Engine.LevelLoadController.CurrentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(Match3Engine.LevelLoadController.LevelKey, Match3Engine.LevelLoadController.Match3Type);
        Match3Engine.LevelLoadController.CurrentOverrideLevel = 0;
        Match3Engine.LevelLoadController.LoadLevelBalance();
        var complexity = Match3Engine.LevelLoadController.currLevelBalance.complexity;
        var tasksWindowKey = complexity == 0 ? "TasksForLevel" : "TasksForLevel" + complexity;
        uiMatch3TaskWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3TaskWindow>(tasksWindowKey);
        uiGameWindow.PreventWindowEscape(true);
        uiMatch3TaskWindow.PreventWindowEscape(true);
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(delegate (ITutorialHandler x)
        {
            x.TutorialSequence("fue_1_start");
        });
    }

    public void OnStartMatch3ButtonClick()
    {
        
        SwitchStage(1);
        
        uiGameWindow.OnStartMatch3ButtonClick();
        // Schedules the automatic move to stage 2 in case the player does not click the tasks
        // first.
        InvokeHelper.Invoke(OnTasksClick, tasksShowTime, false);
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(delegate (ITutorialHandler x)
        {
            x.TutorialSequence("play1_btn_press");
        });
    }

    public void OnTasksClick()
    {
        if (!tasksClickTrigger)
        {
            SwitchStage(2);
            tasksClickTrigger = true;
        }
    }

    public void OnStartLevelButtonClick()
    {
        if (!_fueWindow.IsWindowVisible())
        {
            return;
        }
        _fueWindow.CloseWindow();
        uiGameWindow.PreventWindowEscape(false);
        uiMatch3TaskWindow.PreventWindowEscape(false);
        // The analytics singleton is checked for an instance only here before use.
        if (MonoSingleton<AnalyticsController>.HasInstance)
        {
            MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(delegate (ITutorialHandler x)
            {
                x.TutorialSequence("play2_btn_press");
            });
        }
        // The level starts only after the locks are released and the tutorial window is closed.
        uiMatch3TaskWindow.StartLevel();
    }
}
