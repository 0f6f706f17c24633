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

            AddQuestTabToJournalPrefab();

            GameController.Instance.AddCurrency(1, SoftCurrencyType.Stars);
            UI.GetWindow<UIGameWindow>("GameUI").OpenJournal();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Journal"), 300));
            UIQuestElement task = JournalTask("q_fence");

            // One star of two: refused, nothing spent.
            task.OnButtonCompleteClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("NotEnoughKeys"), 300));
            Assert.Equal(1, GameController.Instance.GetCurrency(SoftCurrencyType.Stars));
            Assert.Equal(Quest.State.Available, task.Quest.Status);

            // With three stars: the task starts and its price is spent; finishing it ends the
            // chapter's last day and the story goes on in the next chapter, and is saved.
            UI.GetWindow("NotEnoughKeys").CloseWindow();
            GameController.Instance.AddCurrency(2, SoftCurrencyType.Stars);
            UI.GetWindow<UIGameWindow>("GameUI").OpenJournal();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Journal"), 300));
            task.OnButtonCompleteClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("Journal") == "Closed", 300));
            Assert.Equal(Quest.State.Building, task.Quest.Status);
            Assert.Equal(1, GameController.Instance.GetCurrency(SoftCurrencyType.Stars));

            UI.GetWindow<UIGameWindow>("GameUI").OpenJournal();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Journal"), 300));
            task.OnButtonFinishClick();
            GameStart.RunUntil(() => false, 60);
            Assert.Equal(Quest.State.Complete, quests.GetQuestByName("q_fence").Status);
            Assert.Equal("chapter1", quests.CurrentChaperId);
            Assert.Equal(Quest.State.Available, quests.GetQuestByName("q_pond").Status);
            Assert.Equal("chapter1", StorageController.Instance.data.questData.currentChapter);
        }

        // The journal prefab holds its quest tab, and a task row's key icon path (a prefab's
        // children are not data here).
        static void AddQuestTabToJournalPrefab()
        {
            var journalPrefab = (UIQuestJournalWindow)Host.Asset<UIBaseWindow>("UIQuestJournalWindow");
            int depth = Host.PlaceholderDepth;
            Host.PlaceholderDepth = 5;
            var questJournal = Host.CreateRoot("Quests", typeof(RectTransform), typeof(UIQuestTab), typeof(UIQuestJournal)).GetComponent<UIQuestJournal>();
            Host.PlaceholderDepth = depth;
            questJournal.transform.SetParent(journalPrefab.TabGroup.transform, false);
            UIQuestElement row = questJournal.questsContainer.elementTemplate;
            row.KeyWaypoints = new[] { row.KeyIcon };
        }

        // The task row of the open journal that shows the quest.
        static UIQuestElement JournalTask(string questId)
        {
            return UI.GetWindow("Journal").GetComponentsInChildren<UIQuestElement>().Single(x => x.Quest != null && x.Quest.Id == questId);
        }

        [Fact]
        public void Cutscene_AQuestsActionNodesRunInOrderAndTheQuestGoesOnWhenTheyEnd()
        {
            StartToMap(online: true);
            AddQuestTabToJournalPrefab();
            UI.GetWindow<UIGameWindow>("GameUI").OpenJournal();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Journal"), 300));
            UIQuestElement task = JournalTask("q_gate");

            // The task costs nothing: starting it plays its cut-scene. The camera moves to the
            // spot first, then the keeper speaks; the journal stays shut while the scene runs.
            task.OnButtonCompleteClick();
            var actions = Assets.Scripts.Cutscene.ActionManager.Instance;
            var dialogue = UI.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            Assert.True(GameStart.RunUntil(() => dialogue.dialogueTextElement.text != "", 600));
            Assert.Equal(4f, CameraController.Instance.transform.position.x, 2);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("Journal") == "Closed", 60));
            UI.GetWindow<UIGameWindow>("GameUI").OpenJournal();
            Assert.Equal("Closed", GameStart.WindowState("Journal"));

            // The dialogue is hidden and the lions' area unlocked, with its reward shown; closing
            // that ends the scene, and the quest is under way.
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("AreaRewardPopup"), 600));
            Assert.False(dialogue.IsDialoguePanelShown);
            Assert.True(GameController.Instance.Journal.UnlockAnyAnimalArea());
            Assert.True(actions.IsRunning);
            UI.GetWindow<UIAreaRewardPopup>("AreaRewardPopup").ClosePopupAccepted();
            Assert.True(GameStart.RunUntil(() => !actions.IsRunning, 600));
            Assert.Equal(305, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(Quest.State.Building, task.Quest.Status);
        }

        [Fact]
        public void Building_PressingItOpensCustomizationAndTheChosenSkinIsBoughtAndSaved()
        {
            StartToMap(online: true);
            AddQuestTabToJournalPrefab();
            var customize = UI.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
            Building fountain = GameController.Instance.Locations.GetBuildingByName("fountain");

            // The fountain's quest makes it customizable and offers its skins; the free one is taken.
            UI.GetWindow<UIGameWindow>("GameUI").OpenJournal();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Journal"), 300));
            JournalTask("q_fountain").OnButtonCompleteClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("CustomizeBuilding"), 600));
            customize.SelectBuildingSkin(0);
            customize.OnAcceptButtonClick();
            Assert.True(GameStart.RunUntil(() => !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning
                && GameStart.WindowState("CustomizeBuilding") == "Closed", 600));
            Assert.Equal("fountain_stone", fountain.CurrentSkin);

            // Pressing the fountain on the map opens the skins again; the gold one costs 50 coins.
            GameObject building = fountain.Object.gameObject;
            Pointer.Down(building, Pointer.ScreenPositionOf(building));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("CustomizeBuilding"), 120));
            Pointer.Up();
            var gold = customize.GetComponentsInChildren<UICustomizeBuildingElement>().Single(x => x.SkinOption != null && x.SkinOption.Name == "fountain_gold");
            Assert.True(Pointer.Click(gold.button.gameObject));
            customize.OnAcceptButtonClick();
            Assert.Equal("fountain_gold", fountain.CurrentSkin);
            Assert.Equal(250, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(building.GetComponent<BuildingGameObject>().buildingSkins.Single(x => x.activeSelf).name == "fountain_gold");

            // The player leaves the game once the save the coins started has been written.
            GameStart.RunUntil(() => false, 30);
            GameStart.Pause();
            string saved = JsonUtility.ToJson(GlobalStorageController.Instance.LocalStorage.GetLocalSaves());
            Assert.Contains("\"Name\":\"fountain\",\"CurrentSkin\":\"fountain_gold\"", saved);
        }

        [Fact]
        public void MapCamera_DraggingAFingerPansTheMapWithinItsBounds()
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
