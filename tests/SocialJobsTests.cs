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
            TownJobsTests.SetInTheTestMenu(SoftCurrencyType.Coins, coins);

            Relaunch();
            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.DoesNotContain("progressData", File.ReadAllText(Path.Combine(Application.persistentDataPath, "data.json")));

            // While the game is closed, another device on the same account saves level 9; on the
            // next start the game asks, and the player takes the server's save.
            int asked = 0;
            string serverLevelShown = null;
            string[] confirmationShown = null;
            bool takeServer = true;
            Action player = () =>
            {
                if (!GameStart.WindowOpen("SavesResolverWindow")) return;
                UISavesResolver resolver = UI.GetWindow<UISavesResolver>("SavesResolverWindow");
                UIAskForSavesResolvePopup confirmation = resolver.askForSavesResolvePopup;
                if (confirmation.IsWindowCompletelyOpen())
                {
                    confirmationShown = resolver.GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();
                    Pointer.Click(confirmation.selectButton.gameObject);
                }
                else if (!confirmation.IsWindowVisible())
                {
                    asked++;
                    serverLevelShown = resolver.serverLevelText.text;
                    Pointer.Click(resolver.data.transform.Find(takeServer ? "CloudSave" : "DeviceSave").gameObject);
                }
            };
            Host.Updating += player;
            try
            {
                Relaunch(whileAway: () => AnotherDeviceSaves(level: 9));
                Assert.Equal(1, asked);
                Assert.Equal("9", serverLevelShown);
                Assert.Equal(9, GameController.Instance.GetMatch3Level());
                Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

                // In the same session the other device saves level 12. This device's next save (the
                // player leaves the app for a moment) is refused, the game asks again, and this time
                // the player keeps the device's save.
                AnotherDeviceSaves(level: 12);
                takeServer = false;
                Host.Pause(true);
                Host.Pause(false);
                Assert.True(GameStart.RunUntil(() => asked == 2 && !GameStart.WindowOpen("SavesResolverWindow"), 600));
                Assert.Equal("12", serverLevelShown);
                Assert.Equal(new[] { "Keep this save? The other one will be lost.", "This device", "Level", "9", "Coins", coins.ToString(), "Keep", "Cancel" }, confirmationShown);
                GameStart.RunUntil(() => false, 60);
                Assert.Equal(9, GameController.Instance.GetMatch3Level());

                // The choice is kept: the next start asks nothing.
                Relaunch();
                Assert.Equal(2, asked);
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
            string token = GlobalStorageController.Instance.LocalStorage.GetGameToken();
            http.DefaultRequestHeaders.Add("Authorization", "Session " + Post(http, "link.login", "{\"token\":\"" + token + "\",\"device\":\"another-device\"}")["session"]);
            JsonNode loaded = Post(http, "state.load", "{}");
            JsonNode state = loaded["state"];
            state["progressData"]["Match3Level"] = level;
            state["progressData"]["did"] = "another-device";
            Assert.NotNull(Post(http, "state.save", "{\"state\":" + state.ToJsonString() + ",\"previous\":" + loaded["date"] + "}")["date"]);
        }

        [Fact]
        public void LivesFromFriends_AskingAndSendingNeedFacebookAndALifeAFriendSentIsAddedWhenAccepted()
        {
            StartToMap(online: true);
            EconomyJobsTests.LoseALife();
            GameController game = GameController.Instance;

            // Friends to ask or send to come from Facebook: the game offers its sign-in instead.
            Assert.True(TapOnTheMap("HeartsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("GetMoreLives"), 300));
            UIMoreLivesPopUp moreLives = UI.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
            Assert.True(Tap(moreLives, "Ask friends"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("FacebookSignIn"), 300));
            Assert.True(Pointer.Click(UI.GetWindow("FacebookSignIn").transform.Find("Close").gameObject));
            Assert.True(TapOnTheMap("HeartsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("GetMoreLives"), 300));
            Assert.True(Tap(moreLives, "Send lives"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("FacebookSignIn"), 300));
            Assert.False(GameStart.WindowOpen("AskLivesPopup") || GameStart.WindowOpen("SendLivesPopup"));

            // The sign-in's login button (a login there would give coins) takes the settings' Facebook
            // button's way: the player cancels, and stays signed out with no reward.
            UIFacebookloginPopUp signIn = UI.GetWindow<UIFacebookloginPopUp>("FacebookSignIn");
            Assert.Contains(signIn.GetComponentsInChildren<TMP_Text>(), t => t.text == "100");
            int coins = game.GetCurrency(SoftCurrencyType.Coins);
            bool? signedIn = null;
            FacebookActions.OnFbLogin += x => signedIn = x;
            Assert.True(Tap(signIn, "Log in"));
            Assert.True(GameStart.RunUntil(() => signedIn == false && !GameStart.WindowOpen("FacebookSignIn") && !GameStart.WindowOpen("BackForFb"), 600));
            Assert.False(FacebookActions.IsFacebookLoggedIn());
            Assert.False(GameStart.WindowOpen("LostConnection"));
            Assert.Equal(coins, game.GetCurrency(SoftCurrencyType.Coins));

            // A friend sends a life twice while the player is away; on the next start they wait in the inbox.
            AnotherPlayerSendsALifeTo(GameServer.Instance.GetActualId);
            AnotherPlayerSendsALifeTo(GameServer.Instance.GetActualId);
            Relaunch();
            UIHeartsNotificationElement inboxButton = UI.GetWindow<UIGameWindow>("GameUI").notificationsPanel.heartsNotificationElement;
            Assert.True(GameStart.RunUntil(() => inboxButton.heartsMessagesTextElement.text == "2", 300));
            Assert.Equal(game.MaxHearts - 1, game.GetHearts());
            Assert.True(Pointer.Click(inboxButton.gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LivesInboxPopup"), 300));
            UIServerRequestItem[] gifts = UI.GetWindow("LivesInboxPopup").GetComponentsInChildren<UIServerRequestItem>().Where(x => x.Origin != null).ToArray();
            Assert.Equal(2, gifts.Length);
            Assert.Equal("Friend", gifts[0].NameTextElement.text);
            Assert.True(Tap(gifts[0], "Accept"));
            Assert.True(GameStart.RunUntil(() => !gifts[0].gameObject.activeSelf, 300));
            Assert.Equal(game.MaxHearts, game.GetHearts());
            Assert.Contains("gifts_v2.accept", Server.Requests);

            // The second, with lives full: the game says so and keeps the gift.
            Assert.True(Tap(gifts[1], "Accept"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LivesFullPopup"), 300));
            Assert.Contains(UI.GetWindow("LivesFullPopup").GetComponentsInChildren<TMP_Text>(), t => t.text == "Your lives are full.");
            Assert.True(gifts[1].gameObject.activeSelf);
            Assert.Single(RequestsManager.Instance.requests);
        }

        // Another player, on their own device, starts the game (link.login) and sends a life (gifts_v2.send).
        static void AnotherPlayerSendsALifeTo(string playerId)
        {
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Add("Authorization", "Session " + Post(http, "link.login", "{\"name\":\"Friend\"}")["session"]);
            Post(http, "gifts_v2.send", "{\"to\":[\"" + playerId + "\"],\"typeId\":2,\"amount\":1,\"requests\":false}");
        }

        static JsonNode Post(HttpClient http, string op, string body) => JsonNode.Parse(http.PostAsync(Server.BaseUrl + "v2/" + op, new StringContent(body))
            .Result.Content.ReadAsStringAsync().Result)["data"];

        [Fact]
        public void Mail_ALetterACutSceneSendsIsOpenedFromItsBadgeAndItsRewardIsGrantedOnce()
        {
            StartToMap(online: true);
            UIMailNotificationElement badge = UI.GetWindow<UIGameWindow>("GameUI").notificationsPanel.mailNotificationElement;
            Assert.False(badge.gameObject.activeSelf);

            // The keeper's task done, its closing cut-scene sends the welcome letter through its node;
            // the letter's badge shows on the map.
            TownJobsTests.DoTask("q_keeper");
            Assert.True(GameStart.RunUntil(() => badge.gameObject.activeSelf, 300));

            // The player leaves, the letter unopened: after the next start its badge shows again.
            Relaunch();
            badge = UI.GetWindow<UIGameWindow>("GameUI").notificationsPanel.mailNotificationElement;
            Assert.True(GameStart.RunUntil(() => badge.gameObject.activeSelf, 300));

            // Opened from the badge, it leaves the queue; taking its reward grants the coins and closes it.
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Pointer.Click(badge.gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("MailPopup"), 300));
            Assert.False(badge.gameObject.activeSelf);
            UIMailWithRewards letter = UI.GetWindow("MailPopup").GetComponentInChildren<UIMailWithRewards>();
            Assert.Equal("Welcome to the zoo! Here is a little something to start with.", letter.letterText.text);
            // Its one reward row shows the coins' amount, and no plus (nor any blank label) beside it.
            Assert.Equal("100", Assert.Single(letter.layout.GetComponentsInChildren<UIBaseProduct>()).text.text);
            Assert.DoesNotContain(letter.GetComponentsInChildren<TMP_Text>(), t => t.text == "" || t.text == "+");
            Assert.True(Pointer.Click(letter.gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("MailPopup") == "Closed", 300));
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Empty(MailManager.Instance.mails);
        }

        [Fact]
        public void Share_TheMapIsCapturedToTheSharePathAndHandedWithTheLinkToTheShareSheet()
        {
            // The settings window's share button (the game settings show it there) opens the map's share window.
            StartToMap(online: true);
            Assert.True(TapOnTheMap("SettingsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Settings"), 300));
            Assert.True(Tap(UI.GetWindow("Settings"), "Share"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("ZooShareWindow"), 300));
            UIZooShareWindow share = UI.GetWindow<UIZooShareWindow>("ZooShareWindow");
            Assert.Equal("Share your zoo", share.titleText.text);
            Assert.True(share.sharingButton.activeSelf);

            // The submit button takes the screenshot to the item's path and shows it.
            Sprite blank = share.mainImage.sprite;
            Assert.True(Tap(share, "Take a photo"));
            Assert.True(GameStart.RunUntil(() => share.mainImage.sprite != blank, 300));
            string shot = Path.Combine(Application.persistentDataPath, "zoo.png");
            Assert.True(File.Exists(shot));
            Assert.Equal(Screen.width, share.texture.width);

            // The share button hands the picture, the text and the link to the system's share sheet;
            // the window closes when the player comes back to the game.
            Assert.True(Tap(share, "Share"));
            GameStart.RunUntil(() => false, 2);
            Assert.Contains(AndroidJavaObject.Calls, c => c.StartsWith("android.content.Intent.putExtra(") && c.EndsWith(", Come and see my zoo!\nhttps://fb.me/YOUR_APP_LINK_ID)"));
            Assert.Contains(AndroidJavaObject.Calls, c => c.EndsWith(".startActivity(UnityEngine.AndroidJavaObject)"));
            Host.Pause(true);
            Host.Pause(false);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("ZooShareWindow") == "Closed", 300));
        }

        [Fact]
        public void Referrals_AFriendWhoInstalledThroughTheReferralLinkIsListedAndItsRewardTaken()
        {
            StartToMap(online: true);

            // The map's Referral notification opens the referrals window, which asks the referral SDK for
            // the list: a new player has none, so its friend slot shows empty. Its share button hands the
            // link's texts to the SDK, whose share sheet is not here, and the player is told.
            UIEventNotification notice = null;
            Assert.True(GameStart.RunUntil(() => UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController.notifications.TryGetValue("Referral", out notice), 300));
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("ReferralsPopup"), 300));
            UIReferralWindow referrals = UI.GetWindow<UIReferralWindow>("ReferralsPopup");
            ReferralView slot = referrals.GetComponentInChildren<ReferralView>();
            Assert.Equal("Friends", referrals.GetComponentInChildren<TMP_Text>().text);
            Assert.False(slot.levelContainer.activeSelf);
            Assert.True(Pointer.Click(referrals.transform.Find("ShareButton").gameObject));
            var link = RALSARIO.SmartShare.SmartShareManager.GetInstance().Shares.Last();
            Assert.Equal(("Come and play with me!", "https://127.0.0.1/share/zoo.png", "Join my zoo", "Play with me and we both get rewards."),
                (link.body, link.imageLink, link.title, link.description));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("HintPopup"), 300));
            Assert.Equal("No connection. Please check your internet connection.", UI.GetWindow<UIHintPopup>("HintPopup").mainTextElement.text);

            // A friend installs the game through the player's referral link and reaches level 7: the
            // reopened window lists them, the notification's badge shows a present to take, and the
            // first present (level 5) gives its coins once taken.
            RALSARIO.Referrals.StandIn.ReferralServer.InstallThrough(RALSARIO.Referrals.RefferalsManager.GetInstance().Link, "Buddy", "1", 7);
            Assert.True(Pointer.Click(referrals.transform.Find("CloseButton").gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("ReferralsPopup") == "Closed", 300));
            GameObject badge = notice.transform.Find("ReferralsBadge").gameObject;
            Assert.False(badge.activeSelf);
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(GameStart.RunUntil(() => slot.Player != null, 300));
            Assert.True(badge.activeSelf);
            Assert.Equal(("Buddy", 7, 0), (slot.Player.name, slot.Player.ref_score, slot.Player.taken_score));
            Assert.True(slot.levelContainer.activeSelf);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            RALSARIO.Referrals.User listed = slot.Player;
            Assert.True(Pointer.Click(slot._presentViews[0].gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("ReferralRewardPopup"), 300));
            Assert.True(Tap(UI.GetWindow("ReferralRewardPopup"), "Claim"));
            // The list comes again from the referral server, which keeps the reward taken up to level 5.
            Assert.True(GameStart.RunUntil(() => slot.Player != null && slot.Player != listed, 300));
            Assert.Equal(5, slot.Player.taken_score);
            Assert.Equal(coins + 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.False(GameController.Instance.ReferralsController.IsAvalableGetReward(slot.Player, 0));
            Assert.False(badge.activeSelf);
        }

        [Fact]
        public void Profile_TheNameIsChangedUnlessEmptyOrABadWordTheAvatarIsChosenAndTheIdCopied()
        {
            StartToMap(online: true);
            Assert.True(TapOnTheMap("SettingsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Settings"), 300));
            UISettingsWindow settings = UI.GetWindow<UISettingsWindow>("Settings");
            Assert.True(Tap(settings, "Change your name"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("UserInput"), 300));
            UIUserInputWindow profile = UI.GetWindow<UIUserInputWindow>("UserInput");
            // The profile's field shows its placeholder while empty, hidden once a name is there.
            TMP_Text profileHint = profile.placeHolderElement;
            Assert.True(profile.inputField.placeholder == profileHint && profileHint.transform.IsChildOf(profile.inputField.transform));
            Assert.Equal(("", "Enter text", true), (profile.inputField.text, profileHint.text, profileHint.enabled));
            Assert.True(Tap(profile, "Your name"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("UserNameInput"), 300));
            UIUserNameInputPopup nameInput = UI.GetWindow<UIUserNameInputPopup>("UserNameInput");
            // The window's field shows its placeholder while empty, and hides it once a name is typed.
            TMP_Text placeHolder = nameInput.placeHolderElement;
            Assert.Equal("Enter your name", placeHolder.text);
            Assert.True(nameInput.inputField.placeholder == placeHolder && nameInput.inputField.transform.IsChildOf(nameInput.transform));
            Assert.True(placeHolder.enabled && placeHolder.gameObject.activeInHierarchy && placeHolder.transform.IsChildOf(nameInput.transform));

            // The name popup's submit button, with an empty name, then a bad word from the list.
            nameInput.inputField.text = "";
            Assert.True(Tap(nameInput, "OK"));
            nameInput.inputField.text = "Big Stinker";
            Assert.False(placeHolder.enabled);
            Assert.True(Tap(nameInput, "OK"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("HintPopup"), 300));
            Assert.Equal("Please choose another name.", UI.GetWindow<UIHintPopup>("HintPopup").mainTextElement.text);
            Assert.True(GameStart.WindowOpen("UserNameInput"));
            Assert.Equal("", nameInput.inputField.text);

            nameInput.inputField.text = "Zookeeper";
            Assert.True(Tap(nameInput, "OK"));
            Assert.Equal("Zookeeper", profile.inputField.text);
            Assert.False(profileHint.enabled);

            // An avatar from the window's list, then the profile's submit button.
            UIAvatar third = profile.avatarContainer.GetComponentsInChildren<UIAvatar>().Single(a => a.Id == 2);
            Assert.True(Pointer.Click(third.gameObject));
            Assert.True(Tap(profile, "OK"));
            Assert.Equal("Zookeeper", GameController.Instance.GetUserInput("name"));
            Assert.Equal("2", GameController.Instance.GetUserInput("aid"));
            Assert.True(Tap(settings, "Change your name"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("UserInput"), 300));
            Assert.Equal(("Zookeeper", false), (profile.inputField.text, profileHint.enabled));
            Assert.True(Tap(profile, "OK"));

            // The settings show the player's id; its button copies it and says so for a while.
            string id = GameServer.Instance.GetActualId;
            Assert.False(string.IsNullOrEmpty(id));
            Assert.Contains(settings.GetComponentsInChildren<TMP_Text>(), t => t.text == "ID: " + id);
            Assert.True(Tap(settings, "ID: " + id));
            Assert.Equal(id, UniClipboard.GetText());
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("CopyIDPopup"), 300));
            Assert.Equal("Your ID " + id + " is copied.", UI.GetWindow<UICopyIDPopup>("CopyIDPopup").text.text);
            GameStart.RunUntil(() => false, 60);
            Assert.True(GameStart.WindowOpen("CopyIDPopup"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("CopyIDPopup") == "Closed", 300));
        }

        [Fact]
        public void StudioAccount_TheSettingsButtonOpensTheOverlayAndTheGuestGetsNoGift()
        {
            StartToMap(online: true);
            Assert.True(TapOnTheMap("SettingsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Settings"), 300));
            UISettingsWindow settings = UI.GetWindow<UISettingsWindow>("Settings");

            // The overlay opens; the player closes it without signing in: still a guest, no
            // sign-up gift, and the button still offers to connect.
            Assert.True(Tap(settings, "Connect"));
            Assert.True(GameStart.RunUntil(() => BackOfficeSDK.DorberoId.StandIn.OverlayOpen, 300));
            BackOfficeSDK.DorberoId.StandIn.CloseOverlay();
            GameStart.RunUntil(() => false, 30);
            Assert.False(BackOfficeSDK.DorberoId.CurrentAccount.isRegistered);
            Assert.Contains(settings.GetComponentsInChildren<TMP_Text>(), t => t.text == "Connect");
            Assert.False(Assets.Scripts.Core.StorageController.Instance.Progress.GiveWIDGift);
            Assert.False(GameStart.WindowOpen("RewardPopup"));

            // The gift a signed-up account gets is a pack of the game settings.
            Products.ProductsPack gift = ResourceManager.GetGameSettings().dorberoIdReward;
            Assert.Contains(gift.Products, p => p.Count > 0 && p.Source != null);
        }

        [Fact]
        public void FacebookConnect_TheButtonReachesTheSignInAndItsCancelLeavesThePlayerSignedOutWithNoReward()
        {
            StartToMap(online: true);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(TapOnTheMap("SettingsButton"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Settings"), 300));
            UISettingsWindow settings = UI.GetWindow<UISettingsWindow>("Settings");
            int answers = 0;
            bool signedIn = true;

            // The game checks its connection to Facebook, whose site answers; the sign-in comes
            // over its background window, the player cancels it, and the background closes.
            FacebookActions.OnFbLogin += x => { answers++; signedIn = x; };
            Assert.True(Tap(settings, "Log in"));
            Assert.True(GameStart.RunUntil(() => answers == 1 && !GameStart.WindowOpen("BackForFb"), 600));
            Assert.False(signedIn);
            Assert.False(FacebookActions.IsFacebookLoggedIn());
            Assert.Contains(settings.GetComponentsInChildren<TMP_Text>(), t => t.text == "Log in");
            Assert.False(GameStart.WindowOpen("LostConnection"));
            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
        }
    }
}
