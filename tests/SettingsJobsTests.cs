using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems.StandIn;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The settings and test-build jobs, each from the host start on a fresh save, as a player would.</summary>
    public class SettingsJobsTests : GameTest
    {
        static UIMainController UI => UIMainController.Instance;

        static UISettingsWindow OpenSettings()
        {
            UI.GetWindow<UIGameWindow>("GameUI").OnSettingsButtonClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Settings"), 300));
            return UI.GetWindow<UISettingsWindow>("Settings");
        }

        [Fact]
        public void Settings_MusicSoundLanguageAndNotificationsAreSwitchedAndKeptForTheNextStart()
        {
            StartToMap(online: true);
            UISettingsWindow settings = OpenSettings();

            // The music and sound toggles (the window's prefab wires them to these).
            settings.OnSwitchMusic(false);
            settings.OnSwitchSound(false);
            Assert.False(AudioManager.Instance.gameMusic.enabled);
            Assert.False(AudioManager.Instance.uiAudioSource.enabled);

            settings.OnSwitchLanguage();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LanguageWindow"), 300));
            UILanguageButton german = UI.GetWindow<UILanguageWindow>("LanguageWindow")
                .GetComponentsInChildren<UILanguageButton>().Single(b => b.text.text == "Deutsch");
            Assert.True(Pointer.Click(german.button.gameObject));
            Assert.Contains(settings.GetComponentsInChildren<TMP_Text>(), t => t.text == "Benachrichtigungen an");

            Toggle push = settings.GetComponentsInChildren<Toggle>().Single(t => t.name == "_pushEnableToggle");
            Assert.True(Pointer.Click(push.gameObject));
            Assert.False(GameController.PushEnabled);
            Assert.Contains(settings.GetComponentsInChildren<TMP_Text>(), t => t.text == "Benachrichtigungen aus");

            Relaunch();
            Assert.False(AudioManager.Instance.IsMusicOn());
            Assert.False(AudioManager.Instance.IsSoundOn());
            Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
            Assert.False(OpenSettings().GetComponentsInChildren<Toggle>().Single(t => t.name == "_pushEnableToggle").isOn);
        }

        [Fact]
        public void Cheats_InATestBuildTheTestPopupSetsCurrencyLivesAndLevelAndStartsANewGame()
        {
            StartToMap(online: true);
            Assert.False(OpenSettings().testButton.activeSelf);
            UI.GetWindow<UISettingsWindow>("Settings").CloseWindow();

            // A test build: its game settings have the test functions on.
            JsonUtility.FromJsonOverwrite("{\"testFunctionality\":true}", ResourceManager.GetGameSettings());
            Assert.True(OpenSettings().testButton.activeSelf);
            TestPopup cheats = UI.GetWindow<TestPopup>("TestPopup");
            cheats.OpenWindow();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TestPopup"), 300));

            cheats.currencyText.text = "Coins";
            cheats.currencyInput.text = "777";
            cheats.SetCurrency();
            Assert.Equal(777, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

            cheats.timeInput.text = "3600";
            cheats.UseInfinityLives();
            Assert.True(GameController.Instance.IsInfiniteLives);

            cheats.match3TypeText.text = "Default";
            cheats.match3KeyText.text = "";
            cheats.match3LevelInput.text = "3";
            cheats.SetLevel();
            Assert.Equal(3, GameController.Instance.GetMatch3Level());
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TasksForLevel"), 300));

            // A new game: the server is asked to forget the player, the game forgets its account,
            // and the next start signs in as a new player.
            string id = GameServer.Instance.GetActualId;
            cheats.NewGame();
            Assert.True(GameStart.RunUntil(() => Server.Requests.Contains("tools.remove.user"), 300));
            Assert.True(GameStart.RunUntil(() => string.IsNullOrEmpty(GlobalStorageController.Instance.LocalStorage.GetGameToken()), 300));
            Relaunch();
            Assert.NotEqual(id, GameServer.Instance.GetActualId);
        }

        [Fact]
        public void SoomlaTraceback_EachAddOnIsFoundWithItsVersionAndItsNativeLibraryForBothPlatforms()
        {
            var found = Soomla.Traceback.NativeTracebackIntegration.All.ToDictionary(i => i.GetIntegrationDisplayName());

            Assert.Equal(new[] { "AdMob", "HyprMX", "UnityAds" }, found.Keys.OrderBy(k => k));
            Assert.Equal("AdMob (admob) 2.0.2: Plugins/iOS/SoomlaTraceback/libAdMobTracebackIntegration.a, "
                + "Plugins/Android/SoomlaTraceback/libs/AdMobTracebackIntegration.jar", found["AdMob"].Description);
            Assert.Equal("1.1.0", found["HyprMX"].GetIntegrationVersion());
            Assert.Equal("3.0.0", found["UnityAds"].GetIntegrationVersion());
            foreach (var pair in found)
                Assert.Equal(new[] { "lib" + pair.Key + "TracebackIntegration.a", pair.Key + "TracebackIntegration.jar" },
                    pair.Value.GetDependencies().Select(System.IO.Path.GetFileName));
        }

        [Fact]
        public void Support_TheHelpButtonSendsTheGameLogAndAnIssueReportIsMailedToSupport()
        {
            StartToMap(online: true);
            UISettingsWindow settings = OpenSettings();

            settings.OpenSupportWindowOnButtonClick();
            Assert.True(GameStart.RunUntil(() => Server.Requests.Contains("log"), 300));

            settings.OpenSupportWindowOnButtonClickDefault();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("SupportWindow"), 300));
            UI.GetWindow<UISelectorWindow>("SupportWindow").OnButtonClick("payment");
            Assert.StartsWith("mailto:support@studio.example?subject=", Host.LastOpenedUrl);
            Assert.Contains("%C2%BB%20payment", Host.LastOpenedUrl);
        }

        [Fact]
        public void RateUs_TheSettingsButtonAndThePopupOpenTheStorePageAndThePopupNotesThePlayerRated()
        {
            StartToMap(online: true);
            OpenSettings().OnRateUsButtonClick();
            string fromSettings = Host.LastOpenedUrl;
            Assert.StartsWith("https://play.google.com/store/apps/details?id=", fromSettings);
            Assert.False(GameController.Instance.GetProgress().EverRatedUs);

            UIRateUsPopup rateUs = UI.GetWindow<UIRateUsPopup>("RateUsPopup");
            rateUs.OpenWindow();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("RateUsPopup"), 300));
            rateUs.RateUsAction();
            Assert.NotEqual(fromSettings, Host.LastOpenedUrl);
            Assert.StartsWith("https://play.google.com/store/apps/details?id=", Host.LastOpenedUrl);
            Assert.True(GameController.Instance.GetProgress().EverRatedUs);
        }
    }
}
