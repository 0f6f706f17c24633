using System;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using NewJournal;
using UnityEngine;
using UnityEngine.EventSystems.StandIn;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The town map's jobs, each from the host start to the map on a fresh save, as a player would.</summary>
    public class TownJobsTests : GameTest
    {
        static UIMainController UI => UIMainController.Instance;

        [Fact]
        public void Journal_CompletingATaskSpendsItsStarsAndMovesTheStoryOn()
        {
            StartToMap(online: true);
            QuestSystem quests = QuestSystem.Instance;
            Assert.Equal("training", quests.CurrentChaperId);

            // The journal lists the day's tasks, each row with its icon; its other tabs are hidden.
            // Mending the fence ends the day: it is offered once the day's other tasks are done.
            OpenJournal();
            var rows = UI.GetWindow("Journal").GetComponentsInChildren<UIQuestElement>().Where(x => x.Quest != null).ToArray();
            Assert.Equal(new[] { "q_gate", "q_fountain", "q_keeper", "q_fountain_fix" }, rows.Select(x => x.Quest.Id));
            Assert.All(rows, x => Assert.True(x.questImage.enabled));
            TabGroup tabs = UI.GetWindow<UIQuestJournalWindow>("Journal").TabGroup;
            Assert.All(new[] { "Business", "Shop", "Training" }, id => Assert.False(((MonoBehaviour)tabs.GetTab(id)).gameObject.activeInHierarchy));
            Assert.Equal(new[] { "Open the gate", "Build a fountain", "Hire a keeper", "Fix the fountain" }, rows.Select(x => x.questTitle.text));
            DoTask("q_fountain", "CustomizeBuilding", AcceptSkin);
            DoTask("q_keeper");
            // Mending the fountain takes an hour, sped up for 400 coins.
            SetInTheTestMenu(SoftCurrencyType.Coins, 700);
            UIQuestElement fix = StartTask("q_fountain_fix");
            OpenJournalTab<UIQuestTab>("Quests");
            Assert.True(Tap(fix, "400"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("Journal") == "Closed", 300));
            FinishTask("q_fountain_fix");
            Assert.False(global::Shop.ShopController.Instance.isAvailable);
            // The keeper, hired, tells the gate's line, his bubble over him; nothing throws.
            var thrown = Logged(LogType.Exception);
            DoTask("q_gate", "CharacterDialogue", () =>
            {
                var dialogue = UI.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
                Assert.True(GameStart.RunUntil(() => dialogue.dialogueTextElement.text == "Welcome to the zoo! Let's open the gate.", 600));
                Assert.True(dialogue.DialogueBubble.gameObject.activeSelf && dialogue.DialogueBubble.dialogueTextElement.text == "...");
                Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("AreaRewardPopup"), 600));
                TakeAreaReward();
            }, ShopTutorial);
            Assert.Empty(thrown);
            SetInTheTestMenu(SoftCurrencyType.Stars, 1);
            OpenJournalTab<UIQuestTab>("Quests");
            UIQuestElement task = JournalTask("q_fence");

            // One star of two: refused, nothing spent.
            Assert.True(Tap(task, "Start"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("NotEnoughKeys"), 300));
            Assert.Equal(1, GameController.Instance.GetCurrency(SoftCurrencyType.Stars));
            Assert.Equal(Quest.State.Available, task.Quest.Status);

            // With three stars: the task starts and its price is spent, and the stars' rating
            // points (50 a star) bring the zoo's next level; finishing the task ends the chapter's
            // last day and the story goes on in the next chapter, and is saved.
            Assert.True(Tap(UI.GetWindow("NotEnoughKeys"), "Close"));
            SetInTheTestMenu(SoftCurrencyType.Stars, 3);
            OpenJournal();
            Assert.True(Tap(task, "Start"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("Journal") == "Closed", 300));
            Assert.Equal(Quest.State.Building, task.Quest.Status);
            Assert.Equal(1, GameController.Instance.GetCurrency(SoftCurrencyType.Stars));
            CollectRatingReward(2);

            OpenJournal();
            Assert.True(Tap(task, "Finish"));
            GameStart.RunUntil(() => false, 60);
            Assert.Equal(Quest.State.Complete, quests.GetQuestByName("q_fence").Status);
            Assert.Equal("chapter1", quests.CurrentChaperId);
            Assert.Equal(Quest.State.Available, quests.GetQuestByName("q_pond").Status);
            Assert.Equal("chapter1", StorageController.Instance.data.questData.currentChapter);

            // The pond's three stars bring level 3; both are kept: the next launch has the pond's
            // task under way, its stars not asked again, on level 3, with no reward again.
            SetInTheTestMenu(SoftCurrencyType.Stars, 3);
            StartTask("q_pond");
            int coins = CollectRatingReward(3);
            Relaunch();
            GameStart.RunUntil(() => false, 120);
            Assert.Equal(Quest.State.Building, QuestSystem.Instance.GetQuestByName("q_pond").Status);
            Assert.Equal(3, GameController.Instance.RatingController.CurrentLevel);
            Assert.False(GameStart.WindowOpen("RatingRewardPopup"));
            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
        }

        // The zoo's next rating level: its reward window shows the level, and a tap on it raises
        // the level and pays the reward, 50 coins, once. Returns the coins then.
        static int CollectRatingReward(int level)
        {
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("RatingRewardPopup"), 300));
            var reward = UI.GetWindow<UIRewardPopupNew>("RatingRewardPopup");
            Assert.Equal((level.ToString(), "Your zoo is on a new level!"), (reward.text.text, reward.title.text));
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Pointer.Click(reward.gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("RatingRewardPopup") == "Closed", 300));
            Assert.Equal(level, GameController.Instance.RatingController.CurrentLevel);
            Assert.Equal(coins + 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            return coins + 50;
        }

        // The task row of the open journal that shows the quest.
        static UIQuestElement JournalTask(string questId)
        {
            return UI.GetWindow("Journal").GetComponentsInChildren<UIQuestElement>().Single(x => x.Quest != null && x.Quest.Id == questId);
        }

        [Fact]
        public void Journal_ATimedTaskIsSpedUpForThePriceTheRulesSetForTheTimeLeft()
        {
            StartToMap(online: true);
            OpenJournal();
            UIQuestElement task = JournalTask("q_fountain_fix");

            // Mending the fountain takes an hour once started.
            Assert.True(Tap(task, "Start"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("Journal") == "Closed", 300));
            Assert.True(GameStart.RunUntil(() => !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning, 300));
            Assert.Equal(Quest.State.Building, task.Quest.Status);
            Assert.InRange(task.Quest.GetRemainingTime(), 3590, 3600);

            // Ten minutes or more left costs 400 coins: with 300 the bank opens, nothing is spent.
            OpenJournal();
            Assert.True(Tap(task, "400"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BankPopup"), 300));
            Assert.Equal(300, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(task.Quest.TimerActive);

            // With 500 coins the speed-up is bought: 400 spent and the building done.
            Assert.True(Tap(UI.GetWindow("BankPopup"), "Close"));
            SetInTheTestMenu(SoftCurrencyType.Coins, 500);
            OpenJournal();
            Assert.True(Tap(task, "400"));
            Assert.Equal(100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.False(task.Quest.TimerActive);
        }

        [Fact]
        public void Cutscene_AQuestsActionNodesRunInOrderAndTheQuestGoesOnWhenTheyEnd()
        {
            StartToMap(online: true);
            OpenJournal();
            UIQuestElement task = JournalTask("q_gate");

            // The task costs nothing: starting it plays its cut-scene. The camera moves to the
            // spot first, then the keeper speaks; the journal stays shut while the scene runs.
            Assert.True(Tap(task, "Start"));
            var actions = Assets.Scripts.Cutscene.ActionManager.Instance;
            var dialogue = UI.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            Assert.True(GameStart.RunUntil(() => dialogue.dialogueTextElement.text != "", 600));
            Assert.Equal(("Keeper", "Welcome to the zoo! Let's open the gate."), (dialogue.characterNameTextElement.text, dialogue.dialogueTextElement.text));
            Assert.Equal(4f, CameraController.Instance.transform.position.x, 2);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("Journal") == "Closed", 60));
            Assert.True(TapOnTheMap("JournalButton"));
            Assert.Equal("Closed", GameStart.WindowState("Journal"));

            // The dialogue is hidden and the lions' area unlocked, with its reward shown; closing
            // that ends the scene, and the quest is under way.
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("AreaRewardPopup"), 600));
            Assert.False(dialogue.IsDialoguePanelShown);
            Assert.True(GameController.Instance.Journal.UnlockAnyAnimalArea());
            Assert.True(actions.IsRunning);
            TakeAreaReward();
            Assert.True(GameStart.RunUntil(() => !actions.IsRunning, 600));
            Assert.Equal(305, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(Quest.State.Building, task.Quest.Status);

            // The unlock is kept: a new launch finds the lions' area open.
            Relaunch();
            Assert.True(GameController.Instance.Journal.GetAnimalArea("lions").Unlocked);
        }

        [Fact]
        public void Building_PressingItOpensCustomizationAndTheChosenSkinIsBoughtAndSaved()
        {
            StartToMap(online: true);
            var errors = Logged(LogType.Error);
            Building fountain = GameController.Instance.Locations.GetBuildingByName("fountain");

            // The fountain's quest makes it customizable and offers its skins, each tile with its icon; the free one is taken.
            OpenJournal();
            Assert.True(Tap(JournalTask("q_fountain"), "Start"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("CustomizeBuilding"), 600));
            Assert.DoesNotContain(errors, e => e.StartsWith("Not found object"));
            Assert.True(TapSkin("fountain_stone"));
            AcceptSkin();
            Assert.True(GameStart.RunUntil(() => !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning
                && GameStart.WindowState("CustomizeBuilding") == "Closed", 600));
            Assert.Equal("fountain_stone", fountain.CurrentSkin);

            // Pressing the fountain on the map opens the skins again; the gold one costs 50 coins.
            GameObject building = fountain.Object.gameObject;
            BuySkinOnTheMap(fountain, "fountain_gold");
            Assert.Equal("fountain_gold", fountain.CurrentSkin);
            Assert.Equal(250, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(building.GetComponent<BuildingGameObject>().buildingSkins.Single(x => x.activeSelf).name == "fountain_gold");

            // The two skins' rating points (5 and 10) reach the zoo's next rating level.
            Assert.Equal(300, CollectRatingReward(2));
            Assert.Equal(0, GameController.Instance.GetCurrency(SoftCurrencyType.Rating));

            // Mending the fountain puts up its scaffold for an hour, sped up for 400 coins, and the
            // camera turns to the fountain; a tap on it then finishes the task, and the gold skin is
            // back.
            SetInTheTestMenu(SoftCurrencyType.Coins, 700);
            OpenJournal();
            UIQuestElement fix = JournalTask("q_fountain_fix");
            Assert.True(Tap(fix, "Start"));
            Assert.True(GameStart.RunUntil(() => !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning && GameStart.WindowState("Journal") == "Closed", 600));
            Assert.Equal("fountain_scaffold", fountain.CurrentSkin);
            OpenJournal();
            Assert.True(Tap(fix, "400"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("Journal") == "Closed", 300));
            Assert.True(GameStart.RunUntil(() => Vector2.Distance(CameraController.Instance.transform.position, new Vector2(2, 0)) < 0.05f, 300));
            Assert.DoesNotContain("Wrong targetPosition", errors);
            Assert.True(Pointer.Click(building));
            Assert.True(GameStart.RunUntil(() => fix.Quest.Status == Quest.State.Complete && !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning, 600));
            Assert.Equal("fountain_gold", fountain.CurrentSkin);

            // The player leaves the game once the save the coins started has been written.
            GameStart.RunUntil(() => false, 30);
            GameStart.Pause();
            Assert.Equal(300, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            string saved = JsonUtility.ToJson(GlobalStorageController.Instance.LocalStorage.GetLocalSaves());
            Assert.Contains("\"Name\":\"fountain\",\"CurrentSkin\":\"fountain_gold\"", saved);
            Assert.Contains("\"rt\":2", saved);

            // The next launch shows the gold fountain, the gold skin owned.
            Relaunch();
            fountain = GameController.Instance.Locations.GetBuildingByName("fountain");
            Assert.True(fountain.SkinOptions["fountain_gold"].Purchased);
            Assert.Equal("fountain_gold", fountain.Object.buildingSkins.Single(x => x.activeSelf).name);
        }

        [Fact]
        public void Characters_TheKeeperWalksHisWaypointsFromTheGateToThePond()
        {
            StartToMap(online: true);
            OpenJournal();

            // The keeper's quest brings him in at the gate (0, 0, 0) and sends him to the pond
            // (4, 0, 4): he keeps to the path, by its bend at (4, 0, 0), and the scene ends there.
            Assert.True(Tap(JournalTask("q_keeper"), "Start"));
            CharacterSystem.BaseCharacter keeper = null;
            Assert.True(GameStart.RunUntil(() => (keeper = GameController.Instance.GetCharacterByName("Keeper")) != null, 600));
            var route = new System.Collections.Generic.List<Vector3>();
            Assert.True(GameStart.RunUntil(() =>
            {
                route.Add(keeper.transform.position);
                return !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning;
            }, 600));
            Assert.True(Vector3.Distance(Vector3.zero, route[0]) < 0.5f && route.Count > 180); // 8 units at 2 a second
            Assert.True(Vector3.Distance(new Vector3(4, 0, 4), keeper.transform.position) < 0.5f);
            Assert.Contains(route, p => Vector3.Distance(p, new Vector3(4, 0, 0)) < 0.5f);
            Assert.All(route, p => Assert.True(p.x >= -0.01f && p.z <= p.x + 0.01f));
            Assert.Equal(Assets.Scripts.Quests.Quest.State.Building, QuestSystem.Instance.GetQuestByName("q_keeper").Status);

            // The player leaves: the game is saved with the keeper and his skin, and the next
            // launch brings him back where he stood, his task under way and finished from the journal.
            GameStart.Pause();
            string saved = JsonUtility.ToJson(GlobalStorageController.Instance.LocalStorage.GetLocalSaves());
            Assert.Contains("\"CharacterName\":\"Keeper\"", saved);
            Assert.Contains("\"skin\":\"default\"", saved);
            Relaunch();
            Assert.True(GameStart.RunUntil(() => (keeper = GameController.Instance.GetCharacterByName("Keeper")) != null, 300));
            Assert.True(Vector3.Distance(new Vector3(4, 0, 4), keeper.transform.position) < 0.5f);
            FinishTask("q_keeper");
        }

        [Fact]
        public void Shop_ListsWhatTheControllerAllowsAndBuyingWithCoinsGivesTheItem()
        {
            StartToMap(online: true);

            // The gate's task done (its scene's lions reward: 5 coins), its closing scene shows the
            // shop tutorial, which the player follows.
            DoTask("q_gate", "AreaRewardPopup", TakeAreaReward, ShopTutorial);
            var shop = global::Shop.ShopController.Instance;
            Building fountain = GameController.Instance.Locations.GetBuildingByName("fountain");
            Assert.Equal(305, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(shop.isShopFUEWatched);

            // The Shop tab, from its toggle, shows one tab a pack type: the marble fountain, for
            // sale since the tutorial.
            global::Shop.UIShopItem[] rows = ShopRows();
            Assert.Equal(new[] { "fountain_marble" }, rows.Select(x => x.Origin.key));
            Assert.Equal(new[] { "Marble fountain" }, rows.Select(x => x.name.text));
            Assert.True(rows[0].unlockedStatus.gameObject.activeSelf);
            Assert.Equal("800", rows[0].prices[0].priceText.text);

            // With enough coins (the journal closed, and them set) the fountain shows the marble
            // skin; accepting buys it.
            Assert.True(Tap(UI.GetWindow("Journal"), "Close"));
            SetInTheTestMenu(SoftCurrencyType.Coins, 800);
            BuyFromTheShop(ShopRows()[0], "fountain_marble");
            Assert.Equal(0, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(global::Shop.Status.bought, shop.shopItems[0].status);
            Assert.True(fountain.SkinOptions["fountain_marble"].Purchased);

            // The fountain's quest done (its free stone skin taken, and finished), the gold skin is
            // bought on the fountain for 50 coins; the shop does not offer it.
            DoTask("q_fountain", "CustomizeBuilding", AcceptSkin);
            SetInTheTestMenu(SoftCurrencyType.Coins, 50);
            BuySkinOnTheMap(fountain, "fountain_gold");
            Assert.True(fountain.SkinOptions["fountain_gold"].Purchased);
            Assert.Equal(new[] { "fountain_marble" }, ShopRows().Select(x => x.Origin.key));

            // The purchase is kept: a new launch finds the shop open and the item bought.
            Relaunch();
            Assert.True(global::Shop.ShopController.Instance.isAvailable);
            Assert.Equal(global::Shop.Status.bought, global::Shop.ShopController.Instance.shopItems[0].status);
        }

        // The player starts the journal's task, answers the window its scene opens (if any), and
        // once the scene is over finishes the task.
        internal static void DoTask(string questId, string sceneWindow = null, Action answer = null, Action finishScene = null)
        {
            StartTask(questId, sceneWindow, answer);
            FinishTask(questId, finishScene);
        }

        // The player finishes the journal's started task and follows what its closing scene shows (if any).
        internal static void FinishTask(string questId, Action finishScene = null)
        {
            OpenJournalTab<UIQuestTab>("Quests");
            UIQuestElement task = JournalTask(questId);
            Assert.True(Tap(task, "Finish"));
            finishScene?.Invoke();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("Journal") == "Closed" && !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning, 600));
            Assert.Equal(Quest.State.Complete, task.Quest.Status);
        }

        // The gate's closing scene shows the shop tutorial, which opens the shop: the journal's button
        // (the player's way to the journal while it shows), then the Shop tab, which it opens; its last
        // step buys the shop's first item, the marble fountain, 800 coins: with fewer the bank opens
        // instead, nothing is spent, and the tutorial is over. The player closes the bank and the journal.
        static void ShopTutorial()
        {
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("GameFUE"), 300));
            var fue = UI.GetWindow("GameFUE").GetComponentInChildren<UIFUEObjectOpenShop>();
            Assert.True(Pointer.Click(TutorialStage(fue, 0, "The shop is open! Open your journal.")));
            Assert.True(global::Shop.ShopController.Instance.isAvailable);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Journal"), 300));
            Assert.True(Pointer.Click(TutorialStage(fue, 1, "Tap the Shop tab.")));
            GameObject item = TutorialStage(fue, 2, "New looks for your buildings are sold here. Tap one to buy it!");
            Assert.True(UI.GetWindow<UIQuestJournalWindow>("Journal").TabGroup.GetTab("Shop").IsOpened);
            Assert.True(Pointer.Click(item));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BankPopup") && GameStart.WindowState("GameFUE") == "Closed", 300));
            Assert.True(Tap(UI.GetWindow("BankPopup"), "Close"));
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowState("Journal") == "Closed", 300)); // Back: the tutorial holds the journal no more
        }

        // The player taps the map's journal button and waits for the journal.
        static void OpenJournal()
        {
            Assert.True(TapOnTheMap("JournalButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Journal"), 300));
        }

        // A test build (its game settings with the test functions on): the player closes what stands
        // over the map, sets the currency to the amount in the settings' test menu, and closes both.
        internal static void SetInTheTestMenu(SoftCurrencyType type, int amount)
        {
            JsonUtility.FromJsonOverwrite("{\"testFunctionality\":true}", ResourceManager.GetGameSettings());
            Assert.True(CloseFrontWindowsUntil(() => UI.GetLastWindow().nameId == "GameUI", 600));
            Assert.True(TapOnTheMap("SettingsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Settings"), 300));
            Assert.True(Tap(UI.GetWindow("Settings"), "Test menu"));
            var cheats = UI.GetWindow<TestPopup>("TestPopup");
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TestPopup"), 300));
            Assert.True(Pointer.Click(cheats.transform.Find("TestCurrencyCaption").gameObject) && Tap(cheats.transform.Find("TestCurrencyDropDown"), type.ToString()));
            cheats.transform.Find("TestCurrencyInput").GetComponent<TMPro.TMP_InputField>().text = amount.ToString();
            Assert.True(Tap(cheats, "Set currency"));
            Assert.True(CloseFrontWindowsUntil(() => UI.GetLastWindow().nameId == "GameUI", 600));
        }

        // The player taps the skin's element in the customization window.
        static bool TapSkin(string skin)
        {
            var element = UI.GetWindow("CustomizeBuilding").GetComponentsInChildren<UICustomizeBuildingElement>().Single(x => x.SkinOption != null && x.SkinOption.Name == skin);
            return Pointer.Click(element.button.gameObject);
        }

        // The player presses the building on the map, which opens its skins, and buys the skin.
        static void BuySkinOnTheMap(Building building, string skin)
        {
            GameObject o = building.Object.gameObject;
            Pointer.Down(o, Pointer.ScreenPositionOf(o));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("CustomizeBuilding"), 120));
            Pointer.Up();
            Assert.True(TapSkin(skin));
            AcceptSkin();
        }

        // The player takes a quest's free skin (the selected one) in the customization window.
        static void AcceptSkin() => Assert.True(Tap(UI.GetWindow("CustomizeBuilding"), "OK"));

        // The player taps the area's reward window, which takes the reward.
        static void TakeAreaReward() => Assert.True(Pointer.Click(UI.GetWindow("AreaRewardPopup").gameObject));

        // The player starts the journal's task, answers the window its scene opens (if any), and
        // waits for the scene's end.
        internal static UIQuestElement StartTask(string questId, string sceneWindow = null, Action answer = null)
        {
            OpenJournalTab<UIQuestTab>("Quests");
            UIQuestElement task = JournalTask(questId);
            Assert.True(Tap(task, "Start"));
            if (sceneWindow != null)
            {
                Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen(sceneWindow), 600));
                answer();
            }
            Assert.True(GameStart.RunUntil(() => !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning && GameStart.WindowState("Journal") == "Closed", 600));
            return task;
        }

        // A tutorial's stage as the player sees it: its button inside the tutorial window, and the
        // stage's text in the window's text box.
        internal static GameObject TutorialStage(UIFUEObject fue, int stage, string text)
        {
            var window = UI.GetWindow<UIGameFUEWindow>("GameFUE");
            GameObject button = fue.stages[stage].stageElements;
            Assert.True(GameStart.RunUntil(() => button.activeInHierarchy, 300));
            Assert.True(button.transform.IsChildOf(window.transform) && button.GetComponent<UnityEngine.UI.Button>() != null);
            Assert.All(fue.stages, x => Assert.Equal(x.stageElements == button, x.stageElements.activeSelf));
            Assert.True(window.textPanel.gameObject.activeInHierarchy && window.textElement.transform.IsChildOf(window.transform));
            Assert.Equal(text, window.textElement.text);
            return button;
        }

        // The map's tutorial to level 2: Play on the map, the level's goals, their Play.
        internal static void PressStartMatch3Stages(UIFUEObjectStartMatch3 fue)
        {
            Assert.True(Pointer.Click(TutorialStage(fue, 0, "Tap Play to start the next level!")));
            Assert.True(Pointer.Click(TutorialStage(fue, 1, "Here are the level's goals.")));
            GameObject start = TutorialStage(fue, 2, "Tap Play to start the level!");
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TasksForLevel"), 300));
            Assert.Equal("Level 2", UI.GetWindow<UIMatch3TaskWindow>("TasksForLevel").LevelNum.text);
            Assert.True(Pointer.Click(start));
        }

        // The item rows of the journal's Shop tab, which the player opens.
        static global::Shop.UIShopItem[] ShopRows()
        {
            UIShopTypeContainer types = OpenJournalTab<UIShopTab>("Shop").Shop;
            return types.itemContainer.GetComponentsInChildren<global::Shop.UIShopItem>().Where(x => x.Origin != null).ToArray();
        }

        // The player presses the row's price: the fountain shows the skin, and accepting buys it.
        static void BuyFromTheShop(global::Shop.UIShopItem row, string skin)
        {
            Assert.True(Pointer.Click(row.prices[0].button.gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("CustomizeBuildingShop"), 300));
            Assert.Equal(skin, GameController.Instance.Locations.GetBuildingByName("fountain").CurrentSkin);
            Assert.True(Tap(UI.GetWindow("CustomizeBuildingShop"), "Buy"));
            Assert.True(GameStart.RunUntil(() => !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning, 300));
        }

        [Fact]
        public void Tutorials_AfterTheFirstLevelTheMapsAndTheNextLevelsTutorialsRunOnceOnly()
        {
            StartToMap(online: true);

            // The first level, finished with a test build's finish button, and back to the map.
            SettingsJobsTests.StartLevelInATestBuild();
            SettingsJobsTests.Press<FinishLevelButton>();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LevelComplete"), 1800));
            Assert.True(Tap(UI.GetWindow("LevelComplete"), "Continue"));

            // Level 2 reached: on the map the tutorial points at Play, the map held still; then at
            // the level's goals, and at their Play button, which starts the level.
            Assert.True(GameStart.RunUntil(() => GameStart.MapUp() && GameStart.WindowOpen("GameFUE"), 1800));
            var fue = UI.GetWindow("GameFUE").GetComponentInChildren<UIFUEObjectStartMatch3>();
            Assert.True(CameraController.Instance.IsFreezed);
            // Back goes past the tutorial to the windows under it: the popups queued on the map close in
            // turn, then the map offers to quit; No leaves the tutorial at its stage.
            for (int back = 0; back < 6 && !GameStart.RunUntil(() => GameStart.WindowOpen("QuitGamePopup"), 120); back++) PressBack();
            Assert.True(GameStart.WindowOpen("QuitGamePopup") && Tap(UI.GetWindow("QuitGamePopup"), "No"));
            PressStartMatch3Stages(fue);
            Assert.True(GameStart.RunUntil(() => Match3Engine.FieldCamera.HasInstance && Match3Engine.FieldCamera.Instance.IsFieldShown, 1200));
            Assert.Equal(2, Match3Engine.LevelLoadController.CurrentLevel);
            Assert.False(CameraController.Instance != null && CameraController.Instance.IsFreezed);

            // Level 2's own tutorial shows its goals; a tap on the lit spot ends it, and it is kept as done.
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Match3FUE"), 600));
            Assert.NotNull(Match3Engine.FUEController.fueInProgress);
            Assert.True(Pointer.Click(UI.GetWindow<UIMatch3FUEWindow>("Match3FUE").mask.gameObject));
            Assert.True(GameStart.RunUntil(() => Match3Engine.FUEController.fueInProgress == null, 300));

            // Level 2 finished, the tutorial followed to its end: Back closes the next level's goals window again.
            SettingsJobsTests.Press<FinishLevelButton>();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LevelComplete"), 1800));
            Match3JobsTests.ContinueToTheMap();
            Assert.True(TapOnTheMap("Match3Button"));
            Assert.True(EventsJobsTests.BackUntilOpen("TasksForLevel"));
            PressBack();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("TasksForLevel") == "Closed", 300));

            // The next launch goes to the map without the map's tutorial, the level's kept as done.
            Relaunch();
            GameStart.RunUntil(() => false, 120);
            Assert.False(GameStart.WindowOpen("GameFUE"));
            Assert.Empty(StorageController.Instance.Progress.ScheduledFUEs);
            Assert.True(StorageController.Instance.data.fueData.IsFueCompleted("Goals"));
        }

        [Fact]
        public void MapScenes_TheNavigationTakesThePlayerToAnotherLocationAndBack()
        {
            StartToMap(online: true);

            // The map's signpost takes the player to the safari, which then loads as the map.
            GoByTheSignpost("SafariScene");
            Assert.Equal("SafariScene", SceneLoader.Instance.MainSceneSettings.sceneName);
            Assert.Equal("SafariScene", StorageController.Instance.data.progressData.s);
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("ZooScene").isLoaded);

            // The navigation lists the town and the safari, the safari marked as here; the town's
            // button takes the player back.
            Assert.True(TapOnTheMap("SceneNavigationButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("SceneNavigationPopup"), 300));
            var items = UI.GetWindow("SceneNavigationPopup").GetComponentsInChildren<SceneNavigationItem>();
            Assert.Equal(new[] { "ZooScene", "SafariScene" }, items.Select(x => x.realSceneName).ToArray());
            Assert.True(items[0].goButton.interactable && !items[1].goButton.interactable);
            Assert.Equal("Coming soon!", items[0].transform.parent.GetChild(2).GetComponent<TMPro.TMP_Text>().text); // after the two
            Assert.True(Tap(items[0], "Go"));
            Assert.True(GameStart.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "ZooScene" && GameStart.MapUp(), 1800));
            Assert.Null(StorageController.Instance.data.progressData.s);
            Assert.Equal("Closed", GameStart.WindowState("SceneNavigationPopup"));
        }

        [Fact]
        public void Business_BuiltOnAPlotForCoinsItEarnsOnItsTimerCollectingPaysAndItMoves()
        {
            StartToMap(online: true);
            var builder = GameController.Instance.BuildManager;
            Business.BusinessItem cafe = builder.GetItemById("cafe");
            Assert.Equal(Business.BusinessItem.State.Available, cafe.CurrentState);

            // The fountain's task done, the next start opens building: the journal's Business tab
            // lists the cafe; its Buy puts the cafe on the first free plot and asks to confirm.
            DoTask("q_fountain", "CustomizeBuilding", AcceptSkin);
            Assert.False(builder.available);
            Relaunch();
            builder = GameController.Instance.BuildManager;
            cafe = builder.GetItemById("cafe");
            var exceptions = Logged(LogType.Exception);
            var errors = Logged(LogType.Error);
            UIBusinessTab tab = OpenJournalTab<UIBusinessTab>("Business");
            Business.UIBusinessItem row = tab.Store.GetItemById("cafe");
            Assert.True(Tap(row, "100"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BuildWindow"), 300));
            Assert.Equal(300, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(Tap(UI.GetWindow("BuildWindow"), "Place here"));
            Assert.Equal(Business.BusinessItem.State.Built, cafe.CurrentState);
            Assert.Equal(200, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(1, cafe.BuildZoneID);
            Assert.False(builder.FindBuildZoneByID(1).empty);

            // Collecting before its second is up gives nothing; after it (its button lit), the 25
            // coins it earns. Its row shows the timer with no exception.
            OpenJournalTab<UIBusinessTab>("Business");
            Assert.True(Tap(row, "Earns coins over time"));
            Assert.Equal(200, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(GameStart.RunUntil(() => row.GetComponentsInChildren<UnityEngine.UI.Button>().Any(b => b.name == "BusinessAction" && b.interactable), 300));
            Assert.True(Tap(row, "Earns coins over time"));
            Assert.Equal(225, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.False(cafe.Ready());
            Assert.Empty(exceptions);
            Assert.True(Tap(UI.GetWindow("Journal"), "Close"));

            // To the safari and back: the town's map comes with its own plots, the cafe on the first.
            GoByTheSignpost("SafariScene");
            GoByTheSignpost("ZooScene");
            builder = GameController.Instance.BuildManager;
            cafe = builder.GetItemById("cafe");
            Assert.Equal(1, cafe.BuildZoneID);

            // A long press on the cafe picks it up; the next plot and Confirm move it there, for free.
            GameObject building = cafe.BusinessBuilding.gameObject;
            Pointer.Down(building, Pointer.ScreenPositionOf(building));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("BuildWindow"), 120));
            Pointer.Up();
            Assert.True(Pointer.Click(UI.GetWindow("BuildWindow").transform.Find("BuildMoveButtons/BuildNext").gameObject));
            Assert.True(Tap(UI.GetWindow("BuildWindow"), "Place here"));
            Assert.Equal(2, cafe.BuildZoneID);
            Assert.Equal(new Vector3(6, 0, 2), building.transform.position);
            Assert.True(builder.FindBuildZoneByID(1).empty);
            Assert.Equal(225, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(GameStart.RunUntil(() => Vector2.Distance(CameraController.Instance.transform.position, new Vector2(6, 0)) < 0.05f, 300));
            Assert.DoesNotContain("Wrong targetPosition", errors);

            // Kept: the next launch has the cafe standing on the second plot.
            Relaunch();
            Assert.Equal(new Vector3(6, 0, 2), GameController.Instance.BuildManager.GetItemById("cafe").BusinessBuilding.transform.position);
        }

        // The player opens the journal (closing what stands in front of the map) and presses the tab's toggle.
        internal static T OpenJournalTab<T>(string id) where T : MonoBehaviour, ITab
        {
            Assert.True(TapOnTheMap("JournalButton"));
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowOpen("Journal"), 600), GameStart.WindowState("Journal"));
            var tabs = (ToggleTabGroup)UI.GetWindow<UIQuestJournalWindow>("Journal").TabGroup;
            var tab = (T)tabs.GetTab(id);
            Pointer.Click(tabs.GetToggleByTab(tab).gameObject);
            Assert.True(tab.IsOpened);
            return tab;
        }

        // The player presses the map's signpost and waits for the other location's map.
        static void GoByTheSignpost(string scene)
        {
            Assert.True(Pointer.Click(UnityEngine.Object.FindObjectOfType<SceneButton>().gameObject));
            Assert.True(GameStart.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == scene && GameStart.MapUp(), 1800));
        }

        [Fact]
        public void MapCamera_DraggingAFingerPansAndTwoFingersZoomTheMapWithinItsBounds()
        {
            StartToMap(online: true);
            Transform camera = CameraController.Instance.transform;
            float start = camera.position.x;

            // A finger drawn right to left across the map moves the view right by as much.
            SwipeLeft();
            float moved = camera.position.x - start;
            Assert.InRange(moved, 4.5f, 5.5f);

            // Swiping on, the view stops at the map's right edge (x 20, less half the view's width).
            for (int i = 0; i < 3; i++) SwipeLeft();
            float halfWidth = Camera.main.orthographicSize * Screen.width / Screen.height;
            Assert.Equal(20f - halfWidth, camera.position.x, 1);

            // Two fingers spread from 300 to 330 px apart: the view shrinks by the square of that.
            Assert.Equal(5f, Camera.main.orthographicSize, 2);
            Pinch(300, 330);
            Assert.Equal(5f * (300f / 330) * (300f / 330), Camera.main.orthographicSize, 1);

            // Far apart, then pinched close: the view stops at its smallest, then at its largest size.
            Pinch(200, 1000);
            Assert.Equal(3f, Camera.main.orthographicSize, 1);
            Pinch(1000, 100);
            Assert.Equal(8f, Camera.main.orthographicSize, 1);
        }

        // Two fingers about the middle of the map, moved from one gap to another, held, lifted one by one.
        static void Pinch(float fromGap, float toGap)
        {
            var middle = new Vector2(Screen.width / 2f, 960);
            Input.StandIn.TouchDown(0, middle - Vector2.right * fromGap / 2);
            Input.StandIn.TouchDown(1, middle + Vector2.right * fromGap / 2);
            GameStart.RunUntil(() => false, 2);
            for (int i = 1; i <= 10; i++)
            {
                float gap = fromGap + (toGap - fromGap) * i / 10;
                Input.StandIn.TouchMove(0, middle - Vector2.right * gap / 2);
                Input.StandIn.TouchMove(1, middle + Vector2.right * gap / 2);
                GameStart.RunUntil(() => false, 1);
            }
            GameStart.RunUntil(() => false, 150);
            Input.StandIn.TouchUp(1, middle + Vector2.right * toGap / 2);
            GameStart.RunUntil(() => false, 1);
            Input.StandIn.TouchUp(0, middle - Vector2.right * toGap / 2);
            GameStart.RunUntil(() => false, 10);
        }

        // One finger from x 1000 to x 40 of the screen, held still, lifted, and the view left to settle.
        static void SwipeLeft()
        {
            Input.StandIn.TouchDown(0, new Vector2(1000, 960));
            GameStart.RunUntil(() => false, 2);
            for (int x = 1000; x >= 40; x -= 80)
            {
                Input.StandIn.TouchMove(0, new Vector2(x, 960));
                GameStart.RunUntil(() => false, 1);
            }
            GameStart.RunUntil(() => false, 3); // held still: no fling
            Input.StandIn.TouchUp(0, new Vector2(40, 960));
            GameStart.RunUntil(() => false, 45);
        }
    }
}
