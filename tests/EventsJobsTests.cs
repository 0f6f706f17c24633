using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Core;
using DailyTasks;
using InGameEvents;
using Match3Engine;
using Teams;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems.StandIn;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The jobs whose lists come from the game server (teams, limited-time events, tournaments, daily tasks), each from the start online on a fresh save.</summary>
    public class EventsJobsTests : GameTest
    {
        static UIMainController UI => UIMainController.Instance;

        // The map's team icon (on the game UI's bottom-left anchor): with no team it opens the teams' info popup,
        // whose button opens the team window at its first tab, the teams by rank.
        static UILeadersTab OpenTheTeamWindowFromTheMap()
        {
            Assert.True(Pointer.Click(UI.GetWindow<UIGameWindow>("GameUI").GetComponentInChildren<UIMainTeamIcon>(true).gameObject));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamInfoPopup"), 300), "the team icon opened no popup");
            Assert.Contains(UI.GetWindow("TeamInfoPopup").GetComponentsInChildren<TMP_Text>(), t => t.text.StartsWith("Join a team"));
            Assert.True(Tap(UI.GetWindow("TeamInfoPopup"), "Find a team"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamWindow"), 300));
            var leaders = UI.GetWindow<UITeamWindow>("TeamWindow").GetComponentInChildren<UILeadersTab>();
            Assert.True(GameStart.RunUntil(() => leaders.UITeams.Count > 0, 300), "no teams by rank");
            return leaders;
        }

        // The team window's search, from the map, finds the Lions by name; the player taps Join on their row.
        static void JoinTheLions()
        {
            Assert.True(Tap(OpenTheTeamWindowFromTheMap(), "Search"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamSearchPopup"), 300));
            UISearchTab search = UI.GetWindow<UITeamSearchPopup>("TeamSearchPopup").searchBoard;
            search.GetComponentInChildren<TMP_InputField>(true).text = "lion";
            Assert.True(Tap(search, "Search"));
            Assert.True(GameStart.RunUntil(() => search.UITeams.Count > 0, 300));
            UITeamItem lions = search.UITeams.Single();
            Assert.Equal("Lions", lions.Origin.Name);
            Host.RunFrame(); // the row's labels show from its first frame
            Assert.True(Tap(lions, "Join"));
        }

        [Fact]
        public void Teams_TheWindowFindsTheServersTeamThePlayerJoinsAndLeavesIt()
        {
            StartToMap(online: true);
            TeamsController teams = GameController.Instance.TeamsController;
            var window = UI.GetWindow<UITeamWindow>("TeamWindow");
            var errors = Logged(LogType.Error);
            // Joining closes the search; the team window comes back on the team's members.
            JoinTheLions();
            Assert.True(GameStart.RunUntil(() => teams.CurrentTeam != null, 300), "not in a team after joining");
            Assert.Equal(501, teams.CurrentTeam.Id);
            var members = window.GetComponentInChildren<UIMyTeamViewTab>(true);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamWindow") && members.isActiveAndEnabled && members.UITeamMembers.Count == 2, 300));
            Assert.False(GameStart.WindowOpen("TeamSearchPopup"));
            Assert.Contains(members.UITeamMembers, m => m.Origin.Name == "Ann" && m.Origin.Level == 40);
            Assert.DoesNotContain(errors, e => e.StartsWith("asset is null")); // each with its avatar
            // Ann was last online in November 2023: days and hours ago.
            Assert.Contains(members.UITeamMembers.Single(m => m.Origin.Name == "Ann").GetComponentsInChildren<TMP_Text>(), t => Regex.IsMatch(t.text, @"^\d+d \d+h$"));

            // The chat tab, by its toggle: an empty message is refused with a hint, a written one reaches the team's chat.
            var tabs = (ToggleTabGroup)window.mainTeamTab.InTeamGroup;
            Assert.True(Pointer.Click(tabs.GetToggleByTab(tabs.GetTab("chat")).gameObject));
            var chat = window.GetComponentInChildren<UIChatTab>();
            Host.RunFrame(); // the tab shows its labels from its first frame
            Assert.True(Tap(chat, "Send"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("HintPopup"), 60), "an empty message got no hint");
            chat.GetComponentInChildren<TMP_InputField>().text = "Hello, Lions";
            Assert.True(Tap(chat, "Send"));
            Assert.True(GameStart.RunUntil(() => chat.UIMessages.Any(m => m.Origin.Text == "Hello, Lions"), 300), "the message is not in the chat");

            // Leaving, confirmed in its popup: the team chat is told (as it was of the joining), then the team is left.
            Assert.True(Pointer.Click(tabs.GetToggleByTab(tabs.GetTab("myteam")).gameObject));
            Host.RunFrame(); // the tab shows its labels from its first frame
            var myTeam = window.GetComponentInChildren<UIMyTeamTab>();
            Assert.True(Tap(myTeam, "Leave"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamLeaveServicePopup"), 300));
            // Back closes only the popup, the front window: the team window stays, the player in the team.
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowState("TeamLeaveServicePopup") == "Closed", 300));
            Assert.True(GameStart.WindowOpen("TeamWindow") && teams.CurrentTeam != null);
            Assert.True(Tap(myTeam, "Leave"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamLeaveServicePopup"), 300));
            var leave = UI.GetWindow<UITeamLeaveServicePopup>("TeamLeaveServicePopup");
            Assert.Equal(("Yes", "No"), (leave.buttonAcceptedTextElement.text, leave.buttonDeniedTextElement.text));
            Assert.True(Tap(leave, "Yes"));
            Assert.True(GameStart.RunUntil(() => teams.CurrentTeam == null, 300), "still in the team after leaving");
            Assert.Equal(new[] { "team.chat.send", "team.chat.send", "team.chat.send", "team.exit" }, Server.Requests.Where(x => x == "team.chat.send" || x == "team.exit"));
            Assert.Equal(0, StorageController.Instance.data.progressData.teamData.teamId);
        }

        [Fact]
        public void Teams_OnlyAPlayerOfLevel35CreatesATeamAndLeadsIt()
        {
            StartToMap(online: true);
            TeamsController teams = GameController.Instance.TeamsController;
            Assert.True(Tap(OpenTheTeamWindowFromTheMap(), "Create a team"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamCreatePopup"), 300));
            UICreateTeamTab create = UI.GetWindow<UITeamCreatePopup>("TeamCreatePopup").createTab;
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);

            // A team without a name is refused with a hint; so is one below the lowest level a team may ask of its members.
            Assert.True(Tap(create, "100"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("HintPopup"), 60), "a nameless team got no hint");
            create.GetComponentsInChildren<TMP_InputField>(true)[0].text = "Owls";
            Assert.True(Tap(create, "100"));
            GameStart.RunUntil(() => false, 30);
            Assert.DoesNotContain("team.create", Server.Requests);
            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

            // The player reaches level 35 (set in the save: no level play here); the team costs its price.
            StorageController.Instance.data.progressData.Match3Level = 35;
            Assert.True(Tap(create, "100"));
            Assert.True(GameStart.RunUntil(() => teams.CurrentTeam != null, 300), "not in a team after creating one");
            Assert.Equal("Owls", teams.CurrentTeam.Name);
            Assert.True(teams.IsCreater());
            Assert.Equal(coins - 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

            // Its leader renames it in the edit popup, from the team's tab.
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamWindow"), 300));
            Host.RunFrame(); // the team's tab shows its labels from its first frame
            Assert.True(Tap(UI.GetWindow<UITeamWindow>("TeamWindow").GetComponentInChildren<UIMyTeamTab>(), "Edit"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamEditPopup"), 300));
            var edit = (UIMyTeamEditTab)UI.GetWindow<UITeamEditPopup>("TeamEditPopup").createTab;
            TMP_InputField name = edit.GetComponentsInChildren<TMP_InputField>(true)[0];
            Assert.Equal("Owls", name.text);
            name.text = "Night Owls";
            Assert.True(Tap(edit, "Save"));
            Assert.True(GameStart.RunUntil(() => teams.CurrentTeam.Name == "Night Owls" && GameStart.WindowOpen("TeamWindow"), 300), "the team was not renamed");
        }

        [Fact]
        public void Events_TheServersCollectEventStartsWithItsNotificationAndPopup()
        {
            StartToMap(online: true);
            var events = GameController.Instance.EventController;
            Assert.True(GameStart.RunUntil(() => events.HasEvent("collect_1"), 300), "the server's event was not taken");
            var collect = (CollectEventItem)events.GetByKey("collect_1");
            Assert.True(collect.IsStarted());

            var notices = UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController;
            Assert.True(notices.TryGetNotification(collect, out UIEventNotification notice));
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(BackUntilOpen("CollectEventPopupcollect_1"), "the event's popup did not open");
            Assert.Equal("0", UI.GetWindow<UICollectEventWindowBase>("CollectEventPopupcollect_1").countText.text);
        }

        [Fact]
        public void Events_AnEventEndsOnTimeAndItsNotificationGoes()
        {
            StartToMap(online: true);
            var events = GameController.Instance.EventController;
            Assert.True(GameStart.RunUntil(() => events.HasEvent("collect_flash"), 300), "the server's event was not taken");
            EventItem flash = events.GetByKey("collect_flash");
            var notices = UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController;
            Assert.True(flash.IsStarted() && notices.TryGetNotification(flash, out _));
            Assert.InRange(flash.GetSecondsLeft(), 1, 8);

            // Its end time passes (the server gave it eight seconds from its start); the player comes back later:
            // the event is over and gone from the map, the others stay.
            Assert.True(GameStart.RunUntil(() => !flash.IsAvailable(), 60 * 10), "the event did not end on time");
            Relaunch();
            events = GameController.Instance.EventController;
            notices = UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController;
            Assert.True(GameStart.RunUntil(() => Server.Requests.FindAll(x => x == "events.list.authorize").Count == 2, 300));
            GameStart.RunUntil(() => false, 30);
            Assert.False(events.HasEvent("collect_flash"));
            Assert.False(notices.notifications.ContainsKey("collect_flash"));
            Assert.True(notices.TryGetNotification(events.GetByKey("collect_1"), out _));
        }

        [Fact]
        public void DailyTasks_TheDaysTasksShowInTheirPopupAndAFinishedOneGrantsItsRewardOnce()
        {
            StartToMap(online: true);
            var daily = (DailyTaskEventItem)GameController.Instance.EventController.GetByKey("daily_tasks");
            Assert.True(daily.IsStarted());
            var notices = UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController;
            Assert.True(notices.TryGetNotification(daily, out UIEventNotification notice));
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(BackUntilOpen("DailyTaskPopupdaily_tasks"), "the daily tasks popup did not open");
            DailyTaskSubEventItem spendCoins = daily.RuntimeActiveTasks.Single(x => x.id == "spend_coins");
            DailyTaskSubEventItem spendStars = daily.RuntimeActiveTasks.Single(x => x.id == "spend_stars");
            Assert.True(spendCoins.IsActive() && spendStars.IsActive());
            Assert.True(spendCoins.GetSpecialEventPopup().IsWindowVisible());
            // Each row, in the window, says what its task asks, how far it is, and what skipping it costs.
            Assert.Equal(new[] { "Spend 50 coins", "0/50", "Skip", "30", "100" }, Texts(spendCoins));
            Assert.Equal(new[] { "Spend 2 stars", "0/2", "Skip", "50", "100" }, Texts(spendStars));
            // The rows are parts of the popup: one Back closes it with both, and opened again it shows both again.
            PressBack();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("DailyTaskPopupdaily_tasks") == "Closed"
                && spendCoins.GetSpecialEventPopup().IsWindowCompletelyClosed() && spendStars.GetSpecialEventPopup().IsWindowCompletelyClosed(), 120), "one Back did not close the popup");
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(BackUntilOpen("DailyTaskPopupdaily_tasks"), "the daily tasks popup did not open again");
            Assert.Equal(new[] { "Spend 50 coins", "0/50", "Skip", "30", "100" }, Texts(spendCoins));
            Assert.Equal(new[] { "Spend 2 stars", "0/2", "Skip", "50", "100" }, Texts(spendStars));

            // Skipping the stars task costs 50 coins, which is what the coins task asks for.
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Tap(spendStars.GetSpecialEventPopup(), "Skip"));
            Assert.Equal(0, spendStars.Progress); // coins spent are no stars spent
            Assert.True(GameStart.RunUntil(() => !daily.RuntimeActiveTasks.Any(x => ReferenceEquals(x, spendStars)), 60), "the skipped task stayed");
            Assert.Equal(coins - 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(spendCoins.IsDone());

            // Back on the map from a won level, the finished task brings the popup up inside the map's window, under the level's
            // reward (a RewardPopup at the root): Back closes the reward in front first, then the popup with its rows.
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowState("DailyTaskPopupdaily_tasks") == "Closed", 300));
            WinTheFirstLevel();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("RewardPopup") && GameStart.WindowOpen("DailyTaskPopupdaily_tasks"), 300));
            Assert.True(CloseFrontWindowsUntil(() => GameStart.WindowState("RewardPopup") == "Closed", 300));
            Assert.True(GameStart.WindowOpen("DailyTaskPopupdaily_tasks") && spendCoins.GetSpecialEventPopup().IsWindowCompletelyOpen());
            PressBack();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowState("DailyTaskPopupdaily_tasks") == "Closed", 120));

            // Opened again, the coins row is full, and its button claims the reward in place of the skip.
            coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(BackUntilOpen("DailyTaskPopupdaily_tasks"), "the daily tasks popup did not open again");
            Assert.Equal(new[] { "Spend 50 coins", "50/50", "Claim", "100" }, Texts(spendCoins));
            var claim = (UIDailySubTaskPopup)spendCoins.GetSpecialEventPopup();
            Assert.True(Tap(claim, "Claim"));
            GameStart.RunUntil(() => false, 30);
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // The claimed task and its window are gone: nothing is left to claim again.
            Assert.DoesNotContain(daily.RuntimeActiveTasks, x => ReferenceEquals(x, spendCoins));
            Assert.True(claim == null);
            Assert.Equal(2, daily.RuntimeActiveTasks.Count(x => x.IsActive() && !x.IsDone()));
        }

        // The texts a daily task's row shows, in order.
        static string[] Texts(DailyTaskSubEventItem task)
        {
            return task.GetSpecialEventPopup().GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();
        }
    
        [Fact]
        public void Tournaments_TheServersTournamentIsJoinedOnceItsEventStarts()
        {
            StartToMap(online: true);
            var tournament = (TournamentEventItem)GameController.Instance.EventController.GetByKey("tournament");
            Assert.True(tournament.IsStarted());
            TournamentPart day = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.day);
            Assert.True(GameStart.RunUntil(() => day.Id == "day_1", 300), "the server's tournament list was not taken");
            Assert.True(tournament.Joined);
            Assert.Equal(1, day.Position);
            Assert.Contains("tournament.list_v2", Server.Requests);
        }

        [Fact]
        public void Events_AWonLevelCountsForTheCollectEventsStageRewardAndTheTournamentsStandings()
        {
            StartToMap(online: true);
            var events = GameController.Instance.EventController;
            var tournament = (TournamentEventItem)events.GetByKey("tournament");
            TournamentPart day = tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.day);
            Assert.True(GameStart.RunUntil(() => day.Id == "day_1", 300));
            var collect = (CollectEventItem)events.GetByKey("collect_1");

            // The won level's star counts for the collect event, which reaches its first stage: its reward comes. Back
            // closes it as its Collect does: it pays its 50 coins and the stage is received.
            int coins = 0;
            WinTheFirstLevel(() =>
            {
                Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("RewardPopup"), 300), "the collect event's stage reward did not come");
                Assert.Equal(1, collect.Progress);
                coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
                PressBack();
                Assert.True(GameStart.RunUntil(() => GameStart.WindowState("RewardPopup") == "Closed", 120));
                Assert.Equal(coins + 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            });
            Assert.True(collect.GetPart<RewardPart>().IsReceived(0));
            Assert.False(collect.GetPart<RewardPart>().IsReceived(1));

            // Its tournament points reach the server.
            Assert.Contains("tournament.score_v2", Server.Requests);
            Assert.Equal(10, day.Scores);

            // The tournament's standings, from the server, with the player in them.
            var notices = UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController;
            Assert.True(notices.TryGetNotification(tournament, out UIEventNotification notice));
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(BackUntilOpen("TournamentPopuptournament"), "the tournament popup did not open");
            var standings = UI.GetWindow<UITournamentPopup>("TournamentPopuptournament").usersContainer;
            Assert.True(GameStart.RunUntil(() => standings.SelfPosition == 1, 300), "the player is not in the standings");

            // The next won level does not offer the received stage again: back on the map, Back pays only the conditional
            // chest's reward (40 coins, see ChestJobsTests) that this level brings, not the stage's 50 again.
            EconomyJobsTests.WinALevel();
            GameStart.RunUntil(() => false, 60);
            Assert.False(GameStart.WindowOpen("RewardPopup"), "the received stage's reward came again");
            coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            CloseTheWindowsOverTheMap();
            Assert.Equal(coins + 40, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
        }

        [Fact]
        public void Events_AWonLevelRaisesTheStreakWhoseRewardComesAtTheNextLevelsStart()
        {
            StartToMap(online: true);
            var streak = (Streak.StreakEventItem)GameController.Instance.EventController.GetByKey("streak");
            Assert.True(streak.IsStarted());
            Assert.Equal(0, streak.CurrentLevel);
            var errors = Logged(LogType.Error);
            WinTheFirstLevel();
            Assert.Equal(1, streak.CurrentLevel);
            // Back on the map the streak's popup shows the step reached, and the reward it holds for the next level.
            Assert.True(BackUntilOpen("StreakEventPopupstreak"), "the streak popup did not open");
            Assert.Same(streak.reward.ChildPacks[0], streak.GetReward());
            Assert.Equal("20", StreakReward("StreakEventPopupstreak"));
            // The next level, from the map's play button: at its start the streak's popup gives that reward (20 coins), once.
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Match3JobsTests.PlayTheNextLevel();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("Match3FUE"), 600));
            Assert.True(Pointer.Click(UI.GetWindow<UIMatch3FUEWindow>("Match3FUE").mask.gameObject)); // level 2's tutorial: a tap on its lit spot
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("StreavelraNixPopup"), 1200), "the streak's popup did not open at the level's start");
            Assert.Equal("20", StreakReward("StreavelraNixPopup"));
            Assert.True(GameStart.RunUntil(() => !GameStart.WindowOpen("StreavelraNixPopup"), 300), "the streak's popup did not close");
            GameStart.RunUntil(() => false, 120);
            Assert.Equal(coins + 20, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

            // Level 2 lost (its moves spent on chips its goal doesn't count) and given up: the streak's popup warns of
            // the streak lost, and its accept ends the streak, costs a life and offers the level again.
            int hearts = GameController.Instance.GetHearts();
            Match3JobsTests.SpendTheMoves();
            Assert.True(Tap(UI.GetWindow("OutOfMoves"), "Give up"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("StreakPoint3Popup"), 300), "the streak's popup did not open");
            Assert.True(Tap(UI.GetWindow("StreakPoint3Popup"), "OK"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TryLevelAgain"), 300), GameStart.WindowState("TryLevelAgain"));
            var again = UI.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            Assert.Equal(("Level 2", "You lost a life."), (again.LevelNum.text, again.livesDescription.text));
            Assert.Equal(hearts - 1, GameController.Instance.GetHearts());
            Assert.Equal(0, streak.CurrentLevel);
            Assert.DoesNotContain(errors, e => e.StartsWith("asset is null")); // the levels' rewards among them
        }

        // The reward a streak popup shows on its step's item, in the window.
        static string StreakReward(string window)
        {
            return UI.GetWindow(window).GetComponentInChildren<UIStreakItem>().GetComponentInChildren<UIBaseProduct>().text.text;
        }

        [Fact]
        public void Events_TheFreeSpinsWheelGrantsItsRewardAndTheNextSpinWaitsADay()
        {
            StartToMap(online: true);
            var spin = (Spin.SpinEventItem)GameController.Instance.EventController.GetByKey("spin");
            var notices = UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController;
            Assert.True(notices.TryGetNotification(spin, out UIEventNotification notice));
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(BackUntilOpen("SpinEventPopupspin"), "the wheel did not open");
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);

            // The wheel shows its title and, on its reward root in the window, its prize.
            var wheel = UI.GetWindow<Spin.UISpinEventPopup>("SpinEventPopupspin");
            Assert.Contains(wheel.GetComponentsInChildren<TMP_Text>(), t => t.text == "Spin the wheel and win a prize!");
            Assert.Equal("30", wheel.GetComponentInChildren<RewardDisplaySettings>().GetComponentInChildren<UIBaseProduct>().text.text);
            Assert.True(Tap(wheel, "Spin"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("RewardPopup"), 600), "the wheel's reward did not come");
            CollectReward();
            Assert.Equal(coins + 30, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // The spin is used: the event waits a day for the next one, and its notification is gone.
            Assert.False(spin.IsAvailable());
            Assert.InRange(spin.StartDate - DateTimeUtils.GetCurrentTime(), 86000, 86400);
            Assert.False(notices.notifications.ContainsKey("spin"));
        }

        [Fact]
        public void Tournaments_AnEndedTournamentsRewardFillsTheCupAndTheCupGrantsItsRank()
        {
            StartToMap(online: true);
            var tournament = (TournamentEventItem)GameController.Instance.EventController.GetByKey("tournament");
            Assert.True(GameStart.RunUntil(() => tournament.GetTournamentPartByType(TournamentEventItem.TournamentType.day).Id == "day_1", 300));
            WinTheFirstLevel();

            // The day's tournament ends with the player first; back in the game, its reward comes.
            Server.EndTournament("day_1");
            Relaunch();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("RewardPopup"), 600), GameStart.WindowState("RewardPopup"));
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            CollectReward();
            Assert.True(GameStart.RunUntil(() => Server.Requests.Contains("tournament.finish"), 300), "the tournament was not finished");
            Assert.Equal(coins + 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

            // Its 10 cup points reach the cup's first rank: the cup popup comes in its turn, its cup full (10/10, one star
            // of three), and grants that rank's reward; then the cup goes on to the next rank's 20 points.
            BackUntilOpen("TournamentCupPopup");
            var cup = UI.GetWindow("TournamentCupPopup").GetComponentInChildren<CupView>();
            var stars = new[] { "CupStar1", "CupStar2", "CupStar3" }.Select(x => cup.transform.Find(x).gameObject);
            TMP_Text points = cup.GetComponentInChildren<TMP_Text>();
            Assert.Equal("10/10", points.text);
            Assert.Equal(new[] { true, false, false }, stars.Select(x => x.activeSelf));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("RewardPopup"), 300), "the cup's reward did not come");
            CollectReward();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TournamentCupPopup"), 300), "the cup popup did not open again");
            Assert.True(GameStart.RunUntil(() => points.text == "0/20", 120), points.text);
            Assert.Equal(new[] { true, false, false }, stars.Select(x => x.activeSelf));
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(1, StorageController.Instance.Progress.cups.Single().rewardsReceived);
        }

        // A team event's notice tapped: the popup for players who cannot take part opens in front; its text.
        static string TheNotJoinedPopupsText(UIEventNotificationController notices, EventItem item)
        {
            Assert.True(notices.TryGetNotification(item, out UIEventNotification notice));
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(GameStart.RunUntil(() => UI.GetLastWindow(true).nameId == "TeamTournamentStartPopup" && GameStart.WindowOpen("TeamTournamentStartPopup"), 300), "not in front: " + GameStart.WindowState("TeamTournamentStartPopup"));
            return UI.GetWindow("TeamTournamentStartPopup").GetComponentInChildren<TMP_Text>().text;
        }

        [Fact]
        public void Teams_AWonLevelRaisesTheTeamChestAndTheTeamTournamentByTheTeamsScores()
        {
            StartToMap(online: true);
            var chest = (TeamChestTournamentEventItem)GameController.Instance.EventController.GetByKey("team_chest");
            var tournament = GameController.Instance.EventController.GetByKey("team_tournament");
            TeamsController teams = GameController.Instance.TeamsController;
            var notices = UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController;
            // With no team yet, the chest's notice and the tournament's open the popup that asks the player to join a team
            // (in German too), with no exception; its close button closes it, and Back too.
            var thrown = Logged(LogType.Exception);
            CloseTheWindowsOverTheMap();
            Assert.Equal("Join a team to take part in the team events!", TheNotJoinedPopupsText(notices, chest));
            Assert.True(Pointer.Click(UI.GetWindow("TeamTournamentStartPopup").transform.Find("TeamTournamentStartClose").gameObject));
            Assert.True(GameStart.RunUntil(() => UI.GetLastWindow(true).nameId == "GameUI", 300), "the close button did not close it");
            Assert.Equal("Join a team to take part in the team events!", TheNotJoinedPopupsText(notices, tournament));
            PressBack();
            Assert.True(GameStart.RunUntil(() => UI.GetLastWindow(true).nameId == "GameUI", 300), "Back did not close it");
            SettingsJobsTests.SwitchLanguage(SettingsJobsTests.OpenSettings(), "EN", 1);
            CloseTheWindowsOverTheMap();
            Assert.Equal("Tritt einem Team bei, um bei den Team-Events mitzumachen!", TheNotJoinedPopupsText(notices, chest));
            CloseTheWindowsOverTheMap();
            SettingsJobsTests.SwitchLanguage(SettingsJobsTests.OpenSettings(), "DE", 0);
            CloseTheWindowsOverTheMap();
            Assert.Empty(thrown);

            // The player joins the Lions from the team window, whose Ann has put 30 points in the chest.
            JoinTheLions();
            Assert.True(GameStart.RunUntil(() => teams.CurrentTeam != null, 300), "not in a team after joining");

            // The won level's 10 points go to the team: the server adds them to Ann's. The chest's notification
            // takes the rise without an exception, so the level's end runs on to the offers and the level-completed handlers.
            var exceptions = new System.Collections.Generic.List<string>();
            Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text + "\n" + stack); };
            bool completed = false;
            GameController.Instance.OnMatch3Completed += won => completed = won;
            Application.logMessageReceived += log;
            var part = chest.GetPart<TeamsChestPart>();
            try
            {
                WinTheFirstLevel();
                Assert.True(GameStart.RunUntil(() => part.Id == "chest_1", 300), "the team chest's tournament was not taken");
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
            Assert.Empty(exceptions);
            Assert.True(completed, "the level-completed handlers did not run");
            Assert.Equal(40, part.Scores);
            Assert.Equal(10, part.IndividualScore);

            // The chest's popup shows the team's progress towards its goal of 100. The player first closes the windows in front
            // of the map (the level's reward, the team window, the popups that came after the level).
            Assert.True(notices.TryGetNotification(chest, out UIEventNotification notice));
            CloseTheWindowsOverTheMap();
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(BackUntilOpen("TeamsChestPopupteam_chest"), "the team chest popup did not open");
            var bar = UI.GetWindow<UITeamsChestTournamentPopup>("TeamsChestPopupteam_chest").progressBar.GetComponentInChildren<UnityEngine.UI.Slider>(true);
            Assert.True(GameStart.RunUntil(() => bar.value == 40, 300), "the chest's bar does not show the team's 40 points");
            Assert.Equal(100, bar.maxValue);

            // The team tournament's standings rank the teams by their members' points: the Lions with 40.
            Assert.True(Pointer.Click(UI.GetWindow("TeamsChestPopupteam_chest").transform.Find("TeamsChestClose").gameObject));
            Assert.True(notices.TryGetNotification(tournament, out notice));
            Assert.True(Pointer.Click(notice.gameObject));
            Assert.True(BackUntilOpen("TeamTournamentPopupteam_tournament"), "the team tournament popup did not open");
            var standings = UI.GetWindow<UITeamTournamentPopup>("TeamTournamentPopupteam_tournament").usersContainer;
            Assert.True(GameStart.RunUntil(() => standings.GetLeaderBoard() != null, 300), "no team standings");
            var lions = standings.GetLeaderBoard().list.Single();
            Assert.True(lions.isTeam && lions.mine && lions.name == "Lions" && lions.score == 40);
        }

        [Fact]
        public void Events_AWonLevelsTokensFillTheBattlePassWhoseStageRewardIsGrantedOnce()
        {
            StartToMap(online: true);
            var pass = ((CompositeEventItem)GameController.Instance.EventController.GetByKey("battle_pass")).GetPart<BattlePassPart>();
            Assert.Equal(0, pass.Progress);

            // The won level brings 10 of the event's tokens: the pass reaches its first stage and opens to show it.
            WinTheFirstLevel();
            Assert.True(BackUntilOpen("BattlePassPopupbattle_pass"), "the battle pass did not open at its stage");
            Assert.Equal(10, pass.Progress);
            Assert.Equal(0, GameController.Instance.GetCurrency(SoftCurrencyType.Event));

            // Its reward for the stage is claimed once: a second claim brings nothing.
            var stage = UI.GetWindow<UIBattlePassPopup>("BattlePassPopupbattle_pass").GetComponentsInChildren<UIBattlePassRewardElement>(true);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            GameObject claim = stage[0].getObjects[0];
            Assert.True(Tap(stage[0], "Claim"));
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("RewardPopup"), 300), "the stage reward did not come");
            CollectReward();
            Assert.True(GameStart.RunUntil(() => pass.IsRewardReceived(0), 120));
            Pointer.Click(claim); // hidden now: the stage's reward is taken
            GameStart.RunUntil(() => false, 60);
            Assert.False(GameStart.WindowOpen("RewardPopup"));
            Assert.Equal(coins + 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.False(pass.IsRewardReceived(1));
        }

        // The player collects the reward window's gifts with its Collect button.
        internal static void CollectReward()
        {
            Assert.True(Tap(UI.GetWindow("RewardPopup"), "Collect"));
        }

        // The window comes in its turn in the game's queue of popups: the player closes with Back the popups
        // that other events opened ahead of it.
        internal static bool BackUntilOpen(string window)
        {
            for (int back = 0; back < 3 && !GameStart.RunUntil(() => GameStart.WindowOpen(window), 120); back++)
            {
                PressBack();
            }
            return GameStart.RunUntil(() => GameStart.WindowOpen(window), 120);
        }

        // Level 1 from the map's play button (goal: 3 chips of colour 0, 2 moves), won with one swipe
        // that lines up three of that colour, once the streak's popup is off the board; Continue goes back to the map.
        internal static void WinTheFirstLevel(System.Action onTheLevelCompleteWindow = null)
        {
            Match3JobsTests.PlayTheNextLevel();
            Assert.True(GameStart.RunUntil(() => FieldCamera.HasInstance && FieldCamera.Instance.IsFieldShown, 1200));
            GameStart.RunUntil(() => false, 30);
            Assert.True(GameStart.RunUntil(() => SessionAssistant.main.CanIWait() && !ControlAssistant.IsInputLocked
                && GameStart.WindowState("StreavelraNixPopup") is "Closed" or "not there", 1200));
            FieldAssistant f = FieldAssistant.main;
            int w = f.field.width, h = f.field.height;
            int Id(int x, int y) => x < 0 || y < 0 || x >= w || y >= h ? -1 : f.GetSlot(x, y).GetChip().id;
            // A chip of colour 0 moved onto (x, y) from the side (dx, dy) lines up three with its new neighbours.
            bool Lines(int x, int y, int dx, int dy)
            {
                int At(int ax, int ay) => ax == x + dx && ay == y + dy ? -1 : Id(ax, ay);
                return At(x - 1, y) == 0 && (At(x - 2, y) == 0 || At(x + 1, y) == 0) || At(x + 1, y) == 0 && At(x + 2, y) == 0
                    || At(x, y - 1) == 0 && (At(x, y - 2) == 0 || At(x, y + 1) == 0) || At(x, y + 1) == 0 && At(x, y + 2) == 0;
            }
            var swap = (from x in Enumerable.Range(0, w) from y in Enumerable.Range(0, h)
                        from d in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) }
                        where Id(x, y) != 0 && Id(x + d.Item1, y + d.Item2) == 0 && Lines(x, y, d.Item1, d.Item2)
                        select (target: f.GetSlot(x, y), source: f.GetSlot(x + d.Item1, y + d.Item2))).First();
            Match3JobsTests.Swipe(swap.source, swap.target);
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("LevelComplete"), 2400), GameStart.WindowState("LevelComplete"));
            onTheLevelCompleteWindow?.Invoke();
            Match3JobsTests.ContinueToTheMap();
        }
    }
}
