using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems.StandIn;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The player's saves and social jobs, each from the host start on a fresh save, as a player would.</summary>
    public class SocialJobsTests : GameTest
    {
        static UIMainController UI => UIMainController.Instance;

        [Fact]
        public void Saves_ProgressComesBackOnTheNextStartAndTheServerSaveThePlayerChoosesIsKept()
        {
            StartToMap(online: true);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins) + 55;
            GameController.Instance.AddCurrency(55, SoftCurrencyType.Coins);

            Relaunch();
            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.DoesNotContain("progressData", File.ReadAllText(Path.Combine(Application.persistentDataPath, "data.json")));

            // Another device on the same account saves level 9; on the next start the game asks,
            // and the player takes the server's save.
            AnotherDeviceSaves(level: 9);
            int asked = 0;
            string serverLevelShown = null;
            Action player = () =>
            {
                if (!GameStart.WindowOpen("SavesResolverWindow")) return;
                UISavesResolver resolver = UI.GetWindow<UISavesResolver>("SavesResolverWindow");
                if (resolver.askForSavesResolvePopup.IsWindowVisible()) return;
                asked++;
                serverLevelShown = resolver.serverLevelText.text;
                resolver.SelectServerSaves();
                Pointer.Click(resolver.askForSavesResolvePopup.selectButton.gameObject);
            };
            Host.Updating += player;
            try
            {
                Relaunch();
                Assert.Equal(1, asked);
                Assert.Equal("9", serverLevelShown);
                Assert.Equal(9, GameController.Instance.GetMatch3Level());
                Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

                // The choice is kept: the next start asks nothing.
                Relaunch();
                Assert.Equal(1, asked);
                Assert.Equal(9, GameController.Instance.GetMatch3Level());
            }
            finally
            {
                Host.Updating -= player;
            }
        }

        // A second device signed in to the player's account uploads its own save, as that device's
        // game would (link.login with the account's token, state.load, state.save).
        static void AnotherDeviceSaves(int level)
        {
            using var http = new HttpClient();
            JsonNode Post(string op, string body) => JsonNode.Parse(http.PostAsync(Server.BaseUrl + "v2/" + op, new StringContent(body))
                .Result.Content.ReadAsStringAsync().Result)["data"];

            string token = GlobalStorageController.Instance.LocalStorage.GetGameToken();
            http.DefaultRequestHeaders.Add("Authorization", "Session " + Post("link.login", "{\"token\":\"" + token + "\"}")["session"]);
            JsonNode loaded = Post("state.load", "{}");
            JsonNode state = loaded["state"];
            state["progressData"]["Match3Level"] = level;
            state["progressData"]["did"] = "another-device";
            Assert.NotNull(Post("state.save", "{\"state\":" + state.ToJsonString() + ",\"previous\":" + loaded["date"] + "}")["date"]);
        }

        [Fact]
        public void Profile_TheNameIsChangedUnlessEmptyOrABadWordTheAvatarIsChosenAndTheIdCopied()
        {
            StartToMap(online: true);
            UI.GetWindow<UIGameWindow>("GameUI").OnSettingsButtonClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Settings"), 300));
            UISettingsWindow settings = UI.GetWindow<UISettingsWindow>("Settings");
            settings.OnChangeNameButtonClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("UserInput"), 300));
            UIUserInputWindow profile = UI.GetWindow<UIUserInputWindow>("UserInput");
            profile.OpenUserNameInputPopup();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("UserNameInput"), 300));
            UIUserNameInputPopup nameInput = UI.GetWindow<UIUserNameInputPopup>("UserNameInput");

            // The name popup's submit button, with an empty name, then a bad word from the list.
            nameInput.inputField.text = "";
            nameInput.OnSubmitButtonClick();
            nameInput.inputField.text = "Big Stinker";
            nameInput.OnSubmitButtonClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("HintPopup"), 300));
            Assert.Equal("Please choose another name.", UI.GetWindow<UIHintPopup>("HintPopup").mainTextElement.text);
            Assert.True(GameStart.WindowOpen("UserNameInput"));
            Assert.Equal("", nameInput.inputField.text);

            nameInput.inputField.text = "Zookeeper";
            nameInput.OnSubmitButtonClick();
            Assert.Equal("Zookeeper", profile.inputField.text);

            // An avatar from the list (laid out in the container's layout prefab), then the profile's submit button.
            UIAvatar third = Host.Asset<UnityEngine.UI.LayoutGroup>("GridLayoutGroup").GetComponentsInChildren<UIAvatar>(true).Single(a => a.Id == 2);
            profile.avatarContainer.OnAvatarClick(third);
            profile.OnSubmitButtonClick();
            Assert.Equal("Zookeeper", GameController.Instance.GetUserInput("name"));
            Assert.Equal("2", GameController.Instance.GetUserInput("aid"));

            settings.OnGetFbIdButtonClick();
            Assert.Equal(GameServer.Instance.GetActualId, UniClipboard.GetText());
            Assert.False(string.IsNullOrEmpty(UniClipboard.GetText()));
        }

        [Fact]
        public void FacebookConnect_WithoutAConnectionToFacebookThePlayerStaysSignedOutAndIsTold()
        {
            StartToMap(online: true);
            UI.GetWindow<UIGameWindow>("GameUI").OnSettingsButtonClick();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Settings"), 300));
            UISettingsWindow settings = UI.GetWindow<UISettingsWindow>("Settings");

            // The game checks its connection to Facebook first; only loopback answers here.
            settings.ClickFbButtonAction();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LostConnection"), 600));
            Assert.Contains(UI.GetWindow("LostConnection").GetComponentsInChildren<TMP_Text>(), t => t.text.StartsWith("No connection to Facebook"));
            Assert.False(FacebookActions.IsFacebookLoggedIn());
            Assert.Contains(settings.GetComponentsInChildren<TMP_Text>(), t => t.text == "Log in");
            Assert.False(GameStart.WindowOpen("BackForFb"));

            // The sign-in popup's login button takes the same way.
            UI.GetWindow("LostConnection").CloseWindow();
            UIFacebookloginPopUp signIn = UI.GetWindow<UIFacebookloginPopUp>("FacebookSignIn");
            signIn.OpenWindow();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("FacebookSignIn"), 300));
            signIn.FbLoginButtonAction();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LostConnection") && !GameStart.WindowOpen("FacebookSignIn"), 600));
            Assert.False(FacebookActions.IsFacebookLoggedIn());
        }
    }
}
