using System.Linq;
using Assets.Scripts.Core;
using DailyTasks;
using InGameEvents;
using Teams;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The jobs whose lists come from the game server (teams, limited-time events, tournaments, daily tasks), each from the start online on a fresh save.</summary>
    public class EventsJobsTests : GameTest
    {
        static UIMainController UI => UIMainController.Instance;

        static T Tab<T>(TabGroup group, string name) where T : Component
        {
            // The window prefab's tabs (a prefab's children are not data here).
            var tab = Host.CreateRoot(name, typeof(RectTransform), typeof(T)).GetComponent<T>();
            tab.transform.SetParent(group.transform, false);
            return tab;
        }

        [Fact]
        public void Teams_TheWindowFindsTheServersTeamAndThePlayerJoinsIt()
        {
            StartToMap(online: true);
            TeamsController teams = GameController.Instance.TeamsController;
            var window = UI.GetWindow<UITeamWindow>("TeamWindow");
            var search = Tab<UISearchTab>(window.mainTeamTab.NoTeamGroup, "Search");
            search.baseWindow = window;
            window.OpenWindow();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamWindow"), 300));
            search.GetComponentInChildren<TMP_InputField>(true).text = "lion";
            search.OnSearchButtonClick();
            Assert.True(GameStart.RunUntil(() => search.UITeams.Count > 0, 300));
            UITeamItem lions = search.UITeams.Single();
            Assert.Equal("Lions", lions.Origin.Name);

            lions.OnJoinButtonClick();
            Assert.True(GameStart.RunUntil(() => teams.CurrentTeam != null, 300), "not in a team after joining");
            Assert.Equal(501, teams.CurrentTeam.Id);
            Assert.Equal(2, teams.CurrentTeam.MemberItems.Count);
        }

        [Fact]
        public void Teams_OnlyAPlayerOfLevel35CreatesATeamAndLeadsIt()
        {
            StartToMap(online: true);
            TeamsController teams = GameController.Instance.TeamsController;
            var window = UI.GetWindow<UITeamWindow>("TeamWindow");
            var create = Tab<UICreateTeamTab>(window.mainTeamTab.NoTeamGroup, "Create");
            create.parent = window;
            window.OpenWindow();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("TeamWindow"), 300));
            create.GetComponentsInChildren<TMP_InputField>(true)[0].text = "Owls";

            // Below the lowest level a team may ask of its members, the game refuses.
            create.OnCreateTeamButtonClick();
            GameStart.RunUntil(() => false, 30);
            Assert.DoesNotContain("team.create", Server.Requests);

            // The player reaches level 35 (set in the save: no level play here).
            StorageController.Instance.data.progressData.Match3Level = 35;
            create.OnCreateTeamButtonClick();
            Assert.True(GameStart.RunUntil(() => teams.CurrentTeam != null, 300), "not in a team after creating one");
            Assert.Equal("Owls", teams.CurrentTeam.Name);
            Assert.True(teams.IsCreater());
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
            notice.OnSelect();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("CollectEventPopupcollect_1"), 300), "the event's popup did not open");
            Assert.Equal("0", UI.GetWindow<UICollectEventWindowBase>("CollectEventPopupcollect_1").countText.text);
        }

        [Fact]
        public void DailyTasks_TheDaysTasksShowInTheirPopupAndAFinishedOneGrantsItsRewardOnce()
        {
            StartToMap(online: true);
            var daily = (DailyTaskEventItem)GameController.Instance.EventController.GetByKey("daily_tasks");
            Assert.True(daily.IsStarted());
            var notices = UI.GetWindow<UIGameWindow>("GameUI").eventNotificationController;
            Assert.True(notices.TryGetNotification(daily, out UIEventNotification notice));
            notice.OnSelect();
            Assert.True(GameStart.RunUntil(() => GameStart.WindowOpen("DailyTaskPopupdaily_tasks"), 300), "the daily tasks popup did not open");
            DailyTaskSubEventItem spendCoins = daily.RuntimeActiveTasks.Single(x => x.id == "spend_coins");
            DailyTaskSubEventItem spendStars = daily.RuntimeActiveTasks.Single(x => x.id == "spend_stars");
            Assert.True(spendCoins.IsActive() && spendStars.IsActive());
            Assert.True(spendCoins.GetSpecialEventPopup().IsWindowVisible());

            // Skipping the stars task costs 50 coins, which is what the coins task asks for.
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            ((UIDailySubTaskPopup)spendStars.GetSpecialEventPopup()).OnPlayButtonClick();
            Assert.True(GameStart.RunUntil(() => !daily.RuntimeActiveTasks.Any(x => ReferenceEquals(x, spendStars)), 60), "the skipped task stayed");
            Assert.Equal(coins - 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(spendCoins.IsDone());

            var claim = (UIDailySubTaskPopup)spendCoins.GetSpecialEventPopup();
            claim.OnPlayButtonClick();
            GameStart.RunUntil(() => false, 30);
            Assert.Equal(coins - 50 + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // The claimed task and its window are gone: nothing is left to claim again.
            Assert.DoesNotContain(daily.RuntimeActiveTasks, x => ReferenceEquals(x, spendCoins));
            Assert.True(claim == null);
            Assert.Equal(2, daily.RuntimeActiveTasks.Count(x => x.IsActive() && !x.IsDone()));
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
    }
}
