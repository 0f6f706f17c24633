using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Area730.Notifications;
using Assets.Scripts.Core;
using Match3Engine;
using Match3Engine.NewCreator;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems.StandIn;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The settings and test-build jobs, each from the host start on a fresh save, as a player would.</summary>
    public class SettingsJobsTests : GameTest
    {
        static UIMainController UI => UIMainController.Instance;

        internal static UISettingsWindow OpenSettings()
        {
            Assert.True(TapOnTheMap("SettingsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Settings"), 300));
            return UI.GetWindow<UISettingsWindow>("Settings");
        }

        // From the map into the player's level, in a build with the test functions on.
        internal static void StartLevelInATestBuild()
        {
            JsonUtility.FromJsonOverwrite("{\"testFunctionality\":true}", ResourceManager.GetGameSettings());
            Match3JobsTests.PlayTheNextLevel();
            Assert.True(GameStart.RunUntil(() => FieldCamera.HasInstance && FieldCamera.Instance.IsFieldShown, 1200));
        }

        // In a build with the test functions on, the settings' level menu sets this level and opens its goals window.
        internal static void OpenLevelInATestBuild(int level)
        {
            JsonUtility.FromJsonOverwrite("{\"testFunctionality\":true}", ResourceManager.GetGameSettings());
            var menu = OpenSettings().GetComponentsInChildren<UIChangeLevelMenu>().Single();
            menu.match3LevelInput.text = level.ToString();
            Assert.True(Pointer.Click(menu.transform.Find("SetLevelButton").gameObject));
        }

        // No text shown, nor reminder scheduled, is a key that its language's sheet lacks.
        static void NoTextKey()
        {
            var texts = Object.FindObjectsOfType<TMP_Text>().Select(t => t.text).Concat(AndroidNotifications.Scheduled.SelectMany(n => new[] { n.Title, n.Body }));
            Assert.DoesNotContain(texts, text => Regex.IsMatch(text, @"^\w+(\.\w+)+$"));
        }

        // A button of the level scene that a test build shows.
        internal static void Press<T>() where T : BaseTestObject
        {
            Assert.True(Pointer.Click(UnityEngine.Object.FindObjectOfType<T>().gameObject));
        }

        // Settings' language button (showing the current code), then the language at this index; the languages offered.
        internal static string[] SwitchLanguage(UISettingsWindow settings, string code, int index)
        {
            Assert.True(Tap(settings, code));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LanguageWindow"), 300));
            UILanguageButton[] languages = UI.GetWindow<UILanguageWindow>("LanguageWindow").GetComponentsInChildren<UILanguageButton>();
            Assert.True(Pointer.Click(languages[index].button.gameObject));
            Assert.False(GameStart.WindowOpen("LanguageWindow"));
            return languages.Select(b => b.text.text).ToArray();
        }

        // Settings' share button (with this label) opens the share window in place of the settings; its texts, read
        // before Back closes it and the settings are opened again.
        static string ShareTexts(UISettingsWindow settings, string label)
        {
            Assert.True(Tap(settings, label));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("ZooShareWindow"), 300));
            string texts = string.Join(" | ", UI.GetWindow("ZooShareWindow").GetComponentsInChildren<TMP_Text>().Select(t => t.text));
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowState("ZooShareWindow") == "Closed", 300));
            OpenSettings();
            return texts;
        }

        [Fact]
        public void Settings_MusicSoundLanguageAndNotificationsAreSwitchedAndKeptForTheNextStart()
        {
            StartToMap(online: true);
            var errors = Logged(LogType.Error);
            UISettingsWindow settings = OpenSettings();
            Assert.DoesNotContain(errors, e => e.StartsWith("asset is null")); // the player's avatar among them

            // The music and sound toggles, switched off.
            Assert.True(Pointer.Click(settings.transform.Find("Music").gameObject));
            Assert.True(Pointer.Click(settings.transform.Find("Sound").gameObject));
            Assert.False(AudioManager.Instance.gameMusic.enabled);
            Assert.False(AudioManager.Instance.uiAudioSource.enabled);

            // The share window, opened and closed before each switch, shows the new language when opened again.
            Assert.Equal("Share your zoo | Take a photo | Share", ShareTexts(settings, "Share"));
            Assert.Equal(new[] { "English", "Deutsch" }, SwitchLanguage(settings, "EN", 1));
            Assert.Contains(settings.GetComponentsInChildren<TMP_Text>(), t => t.text == "Benachrichtigungen an");
            Assert.Equal("Teile deinen Zoo | Foto machen | Teilen", ShareTexts(settings, "Teilen"));
            SwitchLanguage(settings, "DE", 0);
            Assert.Equal("Share your zoo | Take a photo | Share", ShareTexts(settings, "Share"));
            SwitchLanguage(settings, "EN", 1);
            GameStart.Pause();
            NoTextKey(); // the settings, the map's timers, the reminders scheduled on pause
            Host.Pause(false);

            Toggle push = settings.GetComponentsInChildren<Toggle>().Single(t => t.name == "Push");
            Assert.True(Pointer.Click(push.gameObject));
            Assert.False(GameController.PushEnabled);
            Assert.Contains(settings.GetComponentsInChildren<TMP_Text>(), t => t.text == "Benachrichtigungen aus");

            Relaunch(() => Server.ReleaseBuild(2));
            Assert.False(AudioManager.Instance.IsMusicOn());
            Assert.False(AudioManager.Instance.IsSoundOn());
            Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
            Assert.False(OpenSettings().GetComponentsInChildren<Toggle>().Single(t => t.name == "Push").isOn);
            Assert.True(TapOnTheMap("Match3Button"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TasksForLevel") && GameStart.WindowOpen("UpdatePopup"), 300));
            NoTextKey(); // the update popup (before the texts' bundle), the map, the level window
        }

        [Fact]
        public void Cheats_InATestBuildTheTestPopupSetsCurrencyLivesAndLevelAndStartsANewGame()
        {
            StartToMap(online: true);
            Assert.False(OpenSettings().testButton.activeSelf);
            Assert.Empty(UI.GetWindow<UISettingsWindow>("Settings").GetComponentsInChildren<UIChangeLevelMenu>());
            Assert.True(Pointer.Click(UI.GetWindow("Settings").transform.Find("Close").gameObject));

            // A test build: its game settings have the test functions on; the settings' test button opens the test popup.
            JsonUtility.FromJsonOverwrite("{\"testFunctionality\":true}", ResourceManager.GetGameSettings());
            UISettingsWindow settings = OpenSettings();
            Assert.True(settings.testButton.activeSelf);
            var errors = Logged(LogType.Error);
            Assert.True(Tap(settings, "Test menu"));
            TestPopup cheats = UI.GetWindow<TestPopup>("TestPopup");
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TestPopup"), 300));
            Assert.DoesNotContain(errors, e => e.StartsWith("asset is null")); // the AB test controller its start reads

            // The panel's children: a tap on a drop-down's caption opens it, a tap on an option picks it, and its fields take typing.
            void Type(string field, string text) => cheats.transform.Find(field).GetComponent<TMP_InputField>().text = text;
            Assert.True(Tap(cheats, "Set currency")); // nothing picked: nothing set
            Assert.Equal(300, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(Tap(cheats, "CurrencyType") && Tap(cheats, "Coins"));
            Type("TestCurrencyInput", "4321");
            Assert.Equal("Enter text", cheats.currencyInput.placeholder.GetComponent<TMP_Text>().text);
            Assert.True(Tap(cheats, "Set currency"));
            Assert.Equal(4321, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(Tap(cheats, "Coins") && Tap(cheats, "Stars"));
            Type("TestCurrencyInput", "17");
            Assert.True(Tap(cheats, "Set currency"));
            Assert.Equal(new[] { "17", "4321" }, UI.GetWindow("GameUI").GetComponentsInChildren<UICurrencyItem>().Select(c => c.text.text).Take(2)); // the map's stars and coins

            Type("TestTimeInput", "900");
            Assert.True(Tap(cheats, "Unlimited lives"));
            Assert.True(GameController.Instance.IsInfiniteLives);
            Assert.InRange(GameController.Instance.GetInfinityLivesTimeLeft(), 890, 900);

            Type("TestMatch3LevelInput", "3");
            Assert.True(Tap(cheats, "Set level")); // nothing picked: no level set
            Assert.Equal(1, GameController.Instance.GetMatch3Level());
            Assert.True(Tap(cheats, "Match3Type") && Tap(cheats, "Default") && Tap(cheats, "Match3Key") && Tap(cheats, "")); // the default key: blank
            Assert.True(Tap(cheats, "Set level"));
            Assert.Equal(3, GameController.Instance.GetMatch3Level());
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TasksForLevel"), 300));

            // A new game (from the test popup again): the server is asked to forget the player, the game forgets its account,
            // and the next start signs in as a new player.
            Assert.True(Tap(UI.GetWindow("TasksForLevel"), "Close"));
            Assert.True(Tap(OpenSettings(), "Test menu"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TestPopup"), 300));
            string id = GameServer.Instance.GetActualId;
            Assert.True(Tap(cheats, "New game"));
            Assert.True(GameStart.RunUntil(() => Server.Requests.Contains("tools.remove.user"), 300));
            Assert.True(GameStart.RunUntil(() => string.IsNullOrEmpty(GlobalStorageController.Instance.LocalStorage.GetGameToken()), 300));
            Relaunch();
            Assert.NotEqual(id, GameServer.Instance.GetActualId);
        }

        [Fact]
        public void SoomlaTraceback_TheHostStartListsEachAddOnWithItsVersionAndItsNativeLibraryForBothPlatforms()
        {
            // The host's start, cut short after its first lines: the add-ons come before any frame.
            string output = RunHost("--offline", "--frames", "0", "--data", Host.PersistentDataPath);

            var expected = new[] { ("AdMob", "admob", "2.0.2"), ("HyprMX", "hyprmx", "1.1.0"), ("UnityAds", "unityads", "3.0.0") }
                .Select(a => "[host] Soomla Traceback add-on " + a.Item1 + " (" + a.Item2 + ") " + a.Item3
                    + ": Plugins/iOS/SoomlaTraceback/lib" + a.Item1 + "TracebackIntegration.a, Plugins/Android/SoomlaTraceback/libs/"
                    + a.Item1 + "TracebackIntegration.jar");
            Assert.Equal(expected, output.Split(System.Environment.NewLine).Where(l => l.Contains("Soomla Traceback add-on")));
        }

        [Fact]
        public void Support_TheHelpButtonSendsTheGameLogAndAnIssueReportIsMailedToSupport()
        {
            StartToMap(online: true);
            UISettingsWindow settings = OpenSettings();

            // Support gets the session's log from the game's start on, under the player's id.
            string id = GameServer.Instance.GetActualId;
            Assert.True(Tap(settings, "Help"));
            Assert.True(GameStart.RunUntil(() => Server.LogOf(id) != null, 300));
            Assert.Contains("[Log] GameController start", Server.LogOf(id));

            Assert.True(Tap(settings, "Report an issue"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("SupportWindow"), 300));
            var support = UI.GetWindow<UISelectorWindow>("SupportWindow");
            Assert.Same(support, UI.GetLastWindow());
            Assert.True(support.transform.GetSiblingIndex() > settings.transform.GetSiblingIndex());
            Assert.Contains(support.GetComponentsInChildren<TMP_Text>(), t => t.text == "What do you need help with?");
            Assert.True(Tap(support, "Payments"));
            string[] mail = Host.LastOpenedUrl.Split('?', '&').Select(System.Uri.UnescapeDataString).ToArray();
            Assert.Equal(new[] { "mailto:support@studio.example", "subject=Issue report » FamilyZoo » payment" }, mail.Take(2));
            Assert.Contains("Player ID: " + id + "\n", mail[2]);
            Assert.Contains("Coins: " + GameController.Instance.GetCoins() + "\n", mail[2]);
            Assert.Contains("Level: " + GameController.Instance.GetProgress().LastLevelCompleted + ",Type=Default,Key=\n", mail[2]);
            Assert.EndsWith("Topic: payment", mail[2]);

            // Back closes the support window in front first; the settings stay open behind it.
            PressBack();
            Assert.True(GameStart.RunUntil(() => support.IsWindowCompletelyClosed(), 300));
            Assert.True(settings.IsWindowVisible());
        }

        [Fact]
        public void RateUs_TheSettingsButtonAndThePopupOpenTheStorePageAndThePopupNotesThePlayerRated()
        {
            StartToMap(online: true);
            Assert.True(Tap(OpenSettings(), "Rate us"));
            string fromSettings = Host.LastOpenedUrl;
            Assert.StartsWith("https://play.google.com/store/apps/details?id=", fromSettings);
            Assert.False(GameController.Instance.GetProgress().EverRatedUs);

            // The popup comes after level 2 (the tooltips' data): two levels won from the map.
            EconomyJobsTests.WinALevel();
            EconomyJobsTests.WinALevel();
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowOpen("RateUsPopup"), 1200));
            UIRateUsPopup rateUs = UI.GetWindow<UIRateUsPopup>("RateUsPopup");
            Assert.Contains(rateUs.GetComponentsInChildren<TMP_Text>(), t => t.text == "Enjoying the zoo? Please rate the game in the store.");
            Assert.True(Tap(rateUs, "Rate us"));
            Assert.NotEqual(fromSettings, Host.LastOpenedUrl);
            Assert.StartsWith("https://play.google.com/store/apps/details?id=", Host.LastOpenedUrl);
            Assert.True(GameController.Instance.GetProgress().EverRatedUs);
        }

        [Fact]
        public void Notifications_OnPauseTheLivesDailyBonusAndEventRemindersAreScheduledAndNoneWithPushOff()
        {
            StartToMap(online: true);
            EconomyJobsTests.LoseALife();
            EconomyJobsTests.TakeTheFirstDailyBonus();
            // A life lost and the first day's bonus taken; both come due at the next 06:00 or
            // 18:00 (a UTC device; written into the save, as the game's clock is the device's,
            // and away from the data's quiet hour, 23:00; the bonus's reminder comes 12 hours
            // after its last day). The server's collect event ends in 2033.
            int now = DateTimeUtils.GetCurrentTime();
            int due = (now - 21600) / 43200 * 43200 + 64800;
            GameStart.RunUntil(() => false, 5);
            StorageController.Instance.Progress.NextHeartRecoveryTime = due;
            DailyBonusController.Instance.lastTime = due - 43200;

            GameStart.Pause();
            var scheduled = AndroidNotifications.Scheduled.ToDictionary(n => n.Body, n => now + n.DelayMs / 1000);
            Assert.InRange(scheduled["Your lives are back. Time to play!"], due - 5, due);
            Assert.InRange(scheduled["Your next daily bonus is ready."], due - 5, due);
            Assert.InRange(scheduled["One day left to collect your prizes."], 2000000000 - 86400 - 5, 2000000000 - 86400);

            // Back in the game they are called off; with push switched off none is scheduled.
            Host.Pause(false);
            Assert.Empty(AndroidNotifications.Scheduled);
            Toggle push = OpenSettings().GetComponentsInChildren<Toggle>().Single(t => t.name == "Push");
            Assert.True(Pointer.Click(push.gameObject));
            GameStart.Pause();
            Assert.Empty(AndroidNotifications.Scheduled);
        }

        [Fact]
        public void Achievements_NobodySignedInToGooglePlay_AFinishedLevelKeepsTheStreaksAchievementUnreported()
        {
            StartToMap(online: true);
            // The settings' Google Play button: the sign-in comes back refused, the toggle stays
            // off and later starts try no silent sign-in.
            UISettingsWindow settings = OpenSettings();
            Toggle gp = settings.GetComponentsInChildren<Toggle>().Single(t => t.name == "_gpToggle");
            Assert.True(Tap(settings, "Google Play"));
            GameStart.RunUntil(() => false, 5);
            Assert.False(gp.isOn);
            Assert.False(GplayServices.ConnectedPrefs);
            Assert.True(Pointer.Click(settings.transform.Find("Close").gameObject));

            // Two levels won in a row before, and the third, each finished with a test build's finish button.
            EconomyJobsTests.WinALevel();
            EconomyJobsTests.WinALevel();
            StartLevelInATestBuild();
            Press<FinishLevelButton>();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LevelComplete"), 1800));

            // Signed out, the streak's achievement is kept in the save as not reported.
            Assert.Equal(3, StorageController.Instance.Progress.LevelsInRowWithOutFail);
            var kept = Assert.Single(StorageController.Instance.Progress.CompletedAchievements);
            Assert.Equal(SocialServices.AchievementIds.Complete3LevelWithOutFail, kept.id);
            Assert.False(kept.value);
            // The game knows its Play Games id, which a signed-in report sends.
            var known = (System.Collections.Generic.List<SocialServices.AchievementData>)typeof(SocialServices)
                .GetField("_achievementsData", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            Assert.Equal("CgkIq7nd2vQaEAIQAg", known.Single(a => a.Uid == kept.id.ToString()).GplayId);
        }

        [Fact]
        public void LevelEditor_InATestBuildPlacedChipsAreSavedInTheLevelFormatAndLoadedBackAsTheSameBoard()
        {
            StartToMap(online: true);
            StartLevelInATestBuild();
            CreatorPopup creator = OpenTheEditor();
            Assert.Same(LevelLoadController.currLevelDataOrigin, creator.targetData);

            // The chip tool's button, then two cells of the top row: chips of colour 3 there.
            var tools = creator.toolsRoot.GetComponentsInChildren<UIClickTool>(); // chip, save, load
            Assert.True(Pointer.Click(tools[0].button.gameObject));
            Assert.True(Pointer.Click(creator.GetSlot(0, 0).gameObject));
            Assert.True(Pointer.Click(creator.GetSlot(1, 0).gameObject));
            int top = FieldAssistant.main.field.height - 1;
            Assert.Equal(new[] { 3, 3 }, new[] { FieldAssistant.main.GetChip(0, top).id, FieldAssistant.main.GetChip(1, top).id });

            // Saved as the level's XML; both undone; loaded back: the same chips, the same level; the
            // editor closed: the level is played with them.
            Assert.True(Pointer.Click(tools[1].button.gameObject));
            string file = Path.Combine(Application.persistentDataPath, "Levels", "st001.xml");
            string saved = File.ReadAllText(file);
            Assert.Contains("<Clmn cell=\"true\" id=\"3\" birth=\"true\">", saved);
            Assert.True(Pointer.Click(creator.undoButton.gameObject));
            Assert.True(Pointer.Click(creator.undoButton.gameObject));
            Assert.Equal(-1, creator.targetData.levelData[0, 0].id);
            // Load on a typed name with no saved level: refused (the editor logs why), the board as it was.
            var exceptions = Logged(LogType.Exception);
            LoadByName(creator, "st000");
            Assert.Contains(exceptions, e => e.StartsWith("FileNotFoundException"));
            Assert.Equal(-1, creator.targetData.levelData[0, 0].id);
            LoadByName(creator, "st001"); // the level's own name, which the field shows first
            Assert.Equal(new[] { 3, 3 }, new[] { FieldAssistant.main.GetChip(0, top).id, FieldAssistant.main.GetChip(1, top).id });
            File.Delete(file);
            Assert.True(Pointer.Click(tools[1].button.gameObject));
            Assert.Equal(saved, File.ReadAllText(file));
            Assert.True(Pointer.Click(creator.closeButton));
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("CreatorPopup") && FieldAssistant.main.GetChip(1, top).id == 3, 300));

            // The next start; in level 3's editor, Load on level 1's name: its board, as saved.
            Relaunch();
            Match3JobsTests.PlayFromTheMap(() => OpenLevelInATestBuild(3), "Level 3", moves: 20);
            creator = OpenTheEditor();
            LoadByName(creator, "st001");
            Assert.Equal("st003", creator.targetData.name);
            top = FieldAssistant.main.field.height - 1;
            Assert.Equal(new[] { 3, 3 }, new[] { FieldAssistant.main.GetChip(0, top).id, FieldAssistant.main.GetChip(1, top).id });
        }

        // The level scene's editor button of a test build.
        static CreatorPopup OpenTheEditor()
        {
            Press<CreatorMatch3RunnerButton>();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("CreatorPopup"), 300));
            return UI.GetWindow<CreatorPopup>("CreatorPopup");
        }

        // The editor's Load tool; the player types the level's name into its field (ending the edit), then OK.
        static void LoadByName(CreatorPopup creator, string name)
        {
            Assert.True(Pointer.Click(creator.toolsRoot.GetComponentsInChildren<UIClickTool>()[2].button.gameObject));
            var row = creator.inspectPopup.GetComponentsInChildren<ClassInspector.UIFieldWrapperInput>().Single(); // the one row shown
            Assert.Equal("fileName", row.label.text);
            Assert.Equal(creator.targetData.name, row.input.text);
            row.input.text = name;
            row.input.SubmitStandIn();
            Assert.True(Pointer.Click(creator.inspectPopup.transform.Find("InspectOk").gameObject));
        }

        [Fact]
        public void Tooltips_AfterTheLevelItsRuleOpensFollowUsWhoseButtonOpensThePage_MoreGamesOpensAGamesPage()
        {
            Match3JobsTests.StartLevelFromTheMap(level: 3, moves: 20);
            Press<FinishLevelButton>();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LevelComplete"), 1800));
            Assert.True(Tap(UI.GetWindow("LevelComplete"), "Continue"));

            // The tooltips' data: rate us after level 2, follow us after level 3. Back on the map,
            // the player closes the windows queued before it (an event's, say).
            Assert.True(GameStart.RunUntil(() => GameStart.MapUp() && !SceneManager.GetSceneByName(GameStart.Match3Scene).isLoaded, 1800));
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowOpen("FollowUsPopup"), 1200));
            Assert.Equal("not there", GameStart.WindowState("RateUsPopup"));
            var followUs = UI.GetWindow<UIFollowUsPopup>("FollowUsPopup");
            Assert.Contains(followUs.GetComponentsInChildren<TMP_Text>(), t => t.text == "Follow us on Facebook for news about the game.");
            Assert.True(Tap(followUs, "Follow"));
            Assert.Equal("https://www.facebook.com/examplegamepage/", Host.LastOpenedUrl);
            Assert.True(StorageController.Instance.Progress.EverFollowUs);

            // The settings' more-games panel: beside its template, a tile for the one game with a
            // link for this store; a tap opens it.
            var tiles = OpenSettings().GetComponentsInChildren<MoreGamesContent>().Single().GetComponentsInChildren<MoreGamesComponent>(true);
            Assert.Equal(2, tiles.Length);
            Assert.True(Pointer.Click(tiles[1].gameObject));
            Assert.Equal("https://play.google.com/store/apps/details?id=com.example.zootwo", Host.LastOpenedUrl);
        }

        [Fact]
        public void Cheats_ThePerformanceMonitorCountsTheFramesAndTheLevelMenuSetsTheLevelToPlay()
        {
            StartToMap(online: true);
            JsonUtility.FromJsonOverwrite("{\"testFunctionality\":true}", ResourceManager.GetGameSettings());
            Assert.True(Tap(OpenSettings(), "Test menu"));
            TestPopup cheats = UI.GetWindow<TestPopup>("TestPopup");
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TestPopup"), 300));
            GameObject perf = cheats.GetComponentsInChildren<Toggle>().Single(t => t.GetComponent<TMP_Text>()?.text == "Performance monitor").gameObject;
            Assert.True(Pointer.Click(perf));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("PerformanceMonitor"), 300));
            GameStart.RunUntil(() => false, 60);
            Assert.Equal("60", UI.GetWindow<UIPerformanceMonitorWindow>("PerformanceMonitor").fpsText.text);
            Assert.True(Pointer.Click(perf));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("PerformanceMonitor") == "Closed", 300));
            Assert.True(Pointer.Click(cheats.transform.Find("TestClose").gameObject));

            // The settings' level menu (a panel of the window's prefab): level 4 is set and offered.
            var menu = OpenSettings().GetComponentsInChildren<UIChangeLevelMenu>().Single();
            // Its field (text and placeholder) and drop-downs are its children; the drop-downs show the first type and key Start gives.
            TMP_Text hint = menu.match3LevelInput.placeholder as TMP_Text, type = menu.match3TypeDropdown.captionText, key = menu.match3TypeKeyDropdown.captionText;
            Assert.Equal(new[] { menu.match3LevelInput.textComponent, hint, type, key }, new[] { "LevelInput/LevelText", "LevelInput/LevelHint", "TypeDropdown/TypeCaption", "KeyDropdown/KeyCaption" }.Select(p => menu.transform.Find(p)?.GetComponent<TMP_Text>()));
            Assert.Equal(("Enter text", "Default", ""), (hint.text, type.text, key.text));
            menu.match3LevelInput.text = "4";
            Assert.Equal(("4", false), (menu.match3LevelInput.textComponent.text, hint.enabled));
            Transform setLevel = menu.transform.Find("SetLevelButton");
            Assert.Equal("Set level", setLevel.GetComponent<TMP_Text>().text);
            Assert.True(Pointer.Click(setLevel.gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TasksForLevel"), 300));
            Assert.Equal(4, GameController.Instance.GetMatch3Level());
            Assert.Equal(4, LevelLoadController.CurrentLevel);
            // Its window: the title and the goal, 10 chips of colour 0.
            var level = UI.GetWindow<UIMatch3TaskWindow>("TasksForLevel");
            Assert.Equal("Level 4", level.LevelNum.text);
            Assert.Equal(new[] { "0:10" }, level.LevelTasksContainer.GetComponentsInChildren<UICollectTaskInfo>().Select(g => g.Id + ":" + g.Counter.text));

            // Level 6, past the last shipped level (the game settings' 6): the level menu says so, and so does Play on the map.
            Assert.True(Tap(UI.GetWindow("TasksForLevel"), "Close"));
            menu = OpenSettings().GetComponentsInChildren<UIChangeLevelMenu>().Single();
            menu.match3LevelInput.text = "6";
            var exceptions = Logged(LogType.Exception);
            Assert.True(Pointer.Click(menu.transform.Find("SetLevelButton").gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("MaxMatch3LevelPopup"), 300));
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowState("MaxMatch3LevelPopup") == "Closed", 300));
            Assert.True(TapOnTheMap("Match3Button"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("MaxMatch3LevelPopup"), 300));
            Assert.Equal("You have played all the levels! New levels are coming soon.", UI.GetWindow<UIMaxMatch3LevelPopup>("MaxMatch3LevelPopup").mainLabel.text);
            Assert.Empty(exceptions);
        }
    }
}
