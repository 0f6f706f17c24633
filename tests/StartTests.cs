using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, from the splash scene to the town map, as a player on a new device.</summary>
    public class StartTests : GameTest
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Start_NewPlayerReachesTheMapWithAFreshSave(bool online)
        {
            StartToMap(online);

            int startCoins = ResourceManager.GetCurrencySettings().AvailableCurrency
                .Find(c => c.type == SoftCurrencyType.Coins).startValue;
            Assert.Equal(1, GameController.Instance.GetMatch3Level());
            Assert.Equal(startCoins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(online, GameServer.Instance.IsOnline());
            Assert.Equal(UIBaseWindow.WindowState.Closed, UIMainController.Instance.GetWindow("StartScreen").CurrentState);
            Assert.Equal("Start", UIMainController.Instance.GetWindow<UIStartScreenWindow>("StartScreen").StartButton.GetComponent<TMPro.TMP_Text>().text);

            // Offline, the word that the server could not be reached stands in front of the map.
            if (!online)
            {
                var lost = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                Assert.Same(lost, UIMainController.Instance.GetLastWindow());
                Assert.True(lost.transform.GetSiblingIndex() > UIMainController.Instance.GetWindow("GameUI").transform.GetSiblingIndex());
                Assert.Equal("Could not reach the server. Please check your internet connection and try again.", lost.titleTextElement.text);
                // Try again asks for the bundle list again; still offline, the word comes back, over the one map.
                Assert.True(Tap(lost, "Try again"));
                Assert.False(GameStart.WindowOpen("LostConnection"));
                Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LostConnection"), 300));
                Host.RunFrames(60);
                Assert.Single(Object.FindObjectsOfType<CameraController>());
                // A device whose saved bundle list was cut short as it was written: offline, the same word comes.
                StartToMap(false, () => System.IO.File.WriteAllText(Host.PersistentDataPath + "/" + string.Format(BundlesStorage.BUNDLES_FILENAME_FORMAT,
                    ResourceManager.GetGeneralSettings().MajorBundleVersionInt), "{\"status\":\"ok\",\"data\":{\"main\":{"));
                Assert.True(GameStart.WindowOpen("LostConnection"));
                return;
            }

            // Back with nothing in front of the map offers to quit the game; its button quits.
            Assert.True(CloseFrontWindowsUntil(() => UIMainController.Instance.GetLastWindow().nameId == "GameUI", 600));
            PressBack();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("QuitGamePopup"), 300));
            var quit = UIMainController.Instance.GetWindow<UIQuitGamePopup>("QuitGamePopup");
            Assert.Contains(quit.GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "Do you want to quit the game?");
            Assert.True(Tap(quit, "Yes"));
            Assert.True(Host.QuitRequested);

            // A newer build out: the next start's version check (before the texts' bundle loads) offers the update, in words.
            Relaunch(() => Server.ReleaseBuild(2));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("UpdatePopup"), 300));
            var update = UIMainController.Instance.GetWindow<UIUpdatePopup>("UpdatePopup");
            Assert.Equal("A new version of the game is out. Update now to get the latest features and fixes.", update.updateText.text);
            // Not a required one: Skip and Update, no Exit. Update opens the game's store page; Skip goes on to the map.
            Assert.Equal(new[] { "Skip", "Update" }, update.GetComponentsInChildren<UnityEngine.UI.Button>().Select(b => b.GetComponent<TMPro.TMP_Text>().text));
            Assert.True(Tap(update, "Update"));
            Assert.Equal("https://play.google.com/store/apps/details?id=com.braredex.zoo", Host.LastOpenedUrl);
            Assert.True(Tap(update, "Skip"));
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("UpdatePopup") && GameStart.MapUp(), 300));

            // A build that is no longer supported: a required update, Update and Exit, no Skip; Exit quits.
            Relaunch(() => Server.ReleaseBuild(3, least: 3));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("UpdatePopup"), 300));
            update = UIMainController.Instance.GetWindow<UIUpdatePopup>("UpdatePopup");
            Assert.Equal("This version is no longer supported. Please update the game to keep playing.", update.updateText.text);
            Assert.Equal(new[] { "Update", "Exit" }, update.GetComponentsInChildren<UnityEngine.UI.Button>().Select(b => b.GetComponent<TMPro.TMP_Text>().text));
            // Back does not get past it: the popup stays in front.
            PressBack();
            Assert.False(GameStart.RunUntil(() => UIMainController.Instance.GetLastWindow().nameId != "UpdatePopup", 60));
            Assert.True(Tap(update, "Update"));
            Assert.Equal("https://play.google.com/store/apps/details?id=com.braredex.zoo", Host.LastOpenedUrl);
            Assert.False(Host.QuitRequested);
            Assert.True(Tap(update, "Exit"));
            Assert.True(Host.QuitRequested);

            // A device whose secure connection to the server fails: the bundle list is not fetched again over plain
            // http (the mirror URLs); the start goes on as offline, with the word that the server could not be reached.
            StartToMap(true, () => JsonUtility.FromJsonOverwrite("{\"serverBaseUrls\":[\"" + Server.BaseUrl.Replace("http:", "https:") + "\"]}", ResourceManager.GetGeneralSettings()));
            Assert.False(ResourceManager.GetGeneralSettings().UseHTTP);
            Assert.DoesNotContain(Server.Requests, r => r.StartsWith("bundles_v2"));
            Assert.True(GameStart.WindowOpen("LostConnection"));
        }
    }
}
