/*
 * Results popup of the champions tournament. It hands the leaderboard to the bracket view, marks
 * the furthest round that has battles, and after the final it shows the champion team.
 * UpdateElements hides the gift objects of rounds already passed, based on the part's Round. From
 * here the player can open an info popup, open a reward tooltip for a leaderboard slot, or go back
 * to the battle window for the same item. SetTestData fills a fake eight-team bracket in the
 * editor to preview all of this.
 */
using System;
using System.Linq;
using Tournaments.Network;
using UnityEngine;

public class UIChampionsTournamentResultPopup : UISpecialEventPopup
{
    [Header("UIChampionsTournamentResultPopup")]
    public UIChampionsTournamentLeaderboard leaderboard;
    [SerializeField] private string _infoPopupName;

    /// <summary>
    /// Wraps an array so that a list of object groups, one per round, can be serialized; plain
    /// nested arrays cannot be.
    /// </summary>
    [Serializable]
    public struct RoundObjects
    {
        public GameObject[] gameObjects;
    }

    [SerializeField] private GameObject[] _firstRoundGifts;
    [SerializeField] private GameObject[] _secondRoundGifts;

    [SerializeField] protected string tooltipSheetText;
    [SerializeField] protected string tooltipKeyText;
    /// <summary>
    /// Index 0 belongs to round 1, index 1 to round 2 and index 2 to round 3.
    /// </summary>
    public RoundObjects[] roundObjects;

    public UIChampionsTournamentTeam championTeamObject;

    public void UpdateLeaderBoard(ChampionsTournamentLeaderboardData leaderBoardData)
    {
        // The round markers are set after the bracket view, from the same data.
        leaderboard.SetData(leaderBoardData);        
        UpdateRoundObjects(leaderBoardData);
    }

    public override void UpdateElements()
    {
        base.UpdateElements();
        
        ChampionsTournamentEventItem tournamentItem = m_Item as ChampionsTournamentEventItem;
        if (tournamentItem == null)
            return;

        for (int i = 0; i < _firstRoundGifts.Length; i++)
        {
            // Gifts stay visible until their round is passed. With Round 2 the first-round gifts
            // are hidden and the second-round gifts shown; with Round 3 both sets are hidden.
            _firstRoundGifts[i].SetActive(tournamentItem.championsTournamentPart.Round <= 1);
        }
        for (int i = 0; i < _secondRoundGifts.Length; i++)
        {
            _secondRoundGifts[i].SetActive(tournamentItem.championsTournamentPart.Round <= 2);
        }
    }

    public void OpenInfoPopup()
    {
        UIPopupWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(_infoPopupName);
        CloseWindow();

        window.OpenPopup(x =>
        {
            if (x.CallbackType == PopupCallbackType.Denied)
            {
                OpenWindow();
            }
        }, false);
        HideHUD();
    }
    
    [Header("Tooltip")]
    [SerializeField] protected string tooltipPopupName = "RewardTooltipWithText";

    public void ShowRewardTooltip(UIRewardTooltipData data)
    {
        if (leaderboard != null)
        {
            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopupWithText>(tooltipPopupName);
            if (popup)
            {
                // The tooltip lists the products of the reward at data.index and is placed at the
                // target's position.
                var part = Item.GetPart<ChampionsTournamentPart>();
                popup.SetData(part.GetReward(data.index).Products, data.target.position);
                popup.text.text = Language.Get(tooltipKeyText, tooltipSheetText);
                popup.OpenWindow();
            }
        }
    }

    private void UpdateRoundObjects(ChampionsTournamentLeaderboardData leaderBoardData)
    {
        // A Round above 3 fills the champion slot from the single final battle r3[0].
        if ((m_Item as ChampionsTournamentEventItem).championsTournamentPart.Round > 3)
        {
            int myTeamId = 0;
            var teamsController = MonoSingleton<GameController>.Instance.TeamsController;
            if (teamsController.CurrentTeam != null)
            {
                myTeamId = teamsController.CurrentTeam.Id;
            }
            
            var battle = leaderBoardData.r3[0];
            // The winner is t1 whenever t0.w is 0 or less, otherwise t0. In the test data t0.w is
            // 0, so team 7 becomes champion.
            ChampionsTournamentMember myMember = (battle.t0.w <= 0) ? battle.t1 : battle.t0;
            // Team details are matched by tid; with no match, null is passed on.
            ChampionsTournamentTeamData team = leaderBoardData.teams.FirstOrDefault(x => x.tid == myMember.tid);
            championTeamObject.SetData(team, myMember);

        }

        // All round groups are cleared first, so at most one group ends up active.
        foreach (RoundObjects ar in roundObjects)
        {
            foreach (GameObject gObj in ar.gameObjects)
            {
                gObj.SetActive(false);
            }
        }
  
        // Checked from the last round back, and the first non-empty round returns. With r1 and r2
        // filled and r3 empty, only roundObjects[1] is shown.
        if(leaderBoardData.r3.Length > 0)
        {
            // These length checks let fewer than three groups be configured without an index
            // error.
            if (roundObjects.Length >= 3)
            {
                foreach (GameObject arObj in roundObjects[2].gameObjects)
                {
                    arObj.SetActive(true);
                }
            }
            return;
        }

        if (leaderBoardData.r2.Length > 0)
        {
            if (roundObjects.Length >= 2)
            {
                foreach (GameObject arObj in roundObjects[1].gameObjects)
                {
                    arObj.SetActive(true);
                }
            }
            return;
        }
        if (leaderBoardData.r1.Length > 0)
        {
            if (roundObjects.Length >= 1)
            {
                foreach (GameObject arObj in roundObjects[0].gameObjects)
                {
                    arObj.SetActive(true);
                }
            }
            return;
        }
    }

    /// <summary>
    /// Linear search for the battle where teamId plays on either side; returns null for a null
    /// round or when no battle matches.
    /// </summary>
    private ChampionsTournamentBattle GetMyTeamBattle(ChampionsTournamentBattle[] round, int teamId)
    {
        if (round != null)
        {
            for (int i = 0; i < round.Length; i++)
            {
                if (round[i].t0.tid == teamId || round[i].t1.tid == teamId)
                {
                    return round[i];
                }
            }
        }

        return null;
    }

    public void OpenBattleWindow()
    {
        CloseWindow();

        // Reopens the battle popup for the same event item and blocks closing it with escape.
        var battleWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIChampionsTournamentPopup>("ChampionsTournamentBattleWindow");
        battleWindow.Init(Item);
        battleWindow.OpenWindow();
        battleWindow.PreventWindowEscape(true);
    }

    /// <summary>
    /// Editor context-menu action that replaces m_Item with a fresh round-4 item, so the champion
    /// branch runs.
    /// </summary>
    [ContextMenu("SetTestData")]
    public void SetTestData()
    {
        m_Item = new ChampionsTournamentEventItem();
        (m_Item as ChampionsTournamentEventItem).championsTournamentPart = new ChampionsTournamentPart();
        (m_Item as ChampionsTournamentEventItem).championsTournamentPart.Round = 4;
        
        int teamId = 0;
        var teamsController = MonoSingleton<GameController>.Instance.TeamsController;
        if (teamsController.CurrentTeam != null)
        {
            teamId = teamsController.CurrentTeam.Id;
        }
        
        // Eight teams: slot 0 is the player's team, using the current team's id or 0. The others
        // get tid i and a = i * 100 + i, for example 303 for team 3.
        ChampionsTournamentLeaderboardData testData = new ChampionsTournamentLeaderboardData();
        testData.teams = new ChampionsTournamentTeamData[8];
        testData.teams[0] = new ChampionsTournamentTeamData();
        testData.teams[0].tid = teamId;
        testData.teams[0].n = "MyTeam";
        testData.teams[0].a = 1000;

        for (int i = 1; i < 8; i++)
        {
            testData.teams[i] = new ChampionsTournamentTeamData();
            testData.teams[i].tid = i;
            testData.teams[i].n = i.ToString();
            testData.teams[i].a = i * 100 + i;
        }


        // A full bracket of 4, 2 and 1 battles; in each battle t1 scores 10 and wins against t0's
        // 5.
        testData.r1 = new ChampionsTournamentBattle[4];
        testData.r2 = new ChampionsTournamentBattle[2];
        testData.r3 = new ChampionsTournamentBattle[1];
        
        testData.r1[0] = new ChampionsTournamentBattle();
        testData.r1[0].t0 = new ChampionsTournamentMember();
        testData.r1[0].t1 = new ChampionsTournamentMember();
        testData.r1[0].t0.s = 5;
        testData.r1[0].t0.tid = teamId;
        testData.r1[0].t0.w = 0;
        testData.r1[0].t1.s = 10;
        testData.r1[0].t1.tid = 1;
        testData.r1[0].t1.w = 1;
        
        testData.r1[1] = new ChampionsTournamentBattle();
        testData.r1[1].t0 = new ChampionsTournamentMember();
        testData.r1[1].t1 = new ChampionsTournamentMember();
        testData.r1[1].t0.s = 5;
        testData.r1[1].t0.tid = 2;
        testData.r1[1].t0.w = 0;
        testData.r1[1].t1.s = 10;
        testData.r1[1].t1.tid = 3;
        testData.r1[1].t1.w = 1;
        
        testData.r1[2] = new ChampionsTournamentBattle();
        testData.r1[2].t0 = new ChampionsTournamentMember();
        testData.r1[2].t1 = new ChampionsTournamentMember();
        testData.r1[2].t0.s = 5;
        testData.r1[2].t0.tid = 4;
        testData.r1[2].t0.w = 0;
        testData.r1[2].t1.s = 10;
        testData.r1[2].t1.tid = 5;
        testData.r1[2].t1.w = 1;
        
        testData.r1[3] = new ChampionsTournamentBattle();
        testData.r1[3].t0 = new ChampionsTournamentMember();
        testData.r1[3].t1 = new ChampionsTournamentMember();
        testData.r1[3].t0.s = 5;
        testData.r1[3].t0.tid = 6;
        testData.r1[3].t0.w = 0;
        testData.r1[3].t1.s = 10;
        testData.r1[3].t1.tid = 7;
        testData.r1[3].t1.w = 1;
        
        // Round 2 pairs the round-1 winners 1 with 3 and 5 with 7, and 3 and 7 win.
        testData.r2[0] = new ChampionsTournamentBattle();
        testData.r2[0].t0 = new ChampionsTournamentMember();
        testData.r2[0].t1 = new ChampionsTournamentMember();
        testData.r2[0].t0.s = 5;
        testData.r2[0].t0.tid = 1;
        testData.r2[0].t0.w = 0;
        testData.r2[0].t1.s = 10;
        testData.r2[0].t1.tid = 3;
        testData.r2[0].t1.w = 1;
        
        testData.r2[1] = new ChampionsTournamentBattle();
        testData.r2[1].t0 = new ChampionsTournamentMember();
        testData.r2[1].t1 = new ChampionsTournamentMember();
        testData.r2[1].t0.s = 5;
        testData.r2[1].t0.tid = 5;
        testData.r2[1].t0.w = 0;
        testData.r2[1].t1.s = 10;
        testData.r2[1].t1.tid = 7;
        testData.r2[1].t1.w = 1;
        
        // The final is team 3 against team 7, with 7 winning.
        testData.r3[0] = new ChampionsTournamentBattle();
        testData.r3[0].t0 = new ChampionsTournamentMember();
        testData.r3[0].t1 = new ChampionsTournamentMember();
        testData.r3[0].t0.s = 5;
        testData.r3[0].t0.tid = 3;
        testData.r3[0].t0.w = 0;
        testData.r3[0].t1.s = 10;
        testData.r3[0].t1.tid = 7;
        testData.r3[0].t1.w = 1;
        
        // Goes through the normal path, so the round-3 group and the champion slot are shown.
        UpdateLeaderBoard(testData);
    }
}
