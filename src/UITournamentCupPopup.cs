/*
 * Profile-style popup showing the player's cups, avatar, name, team block and rating. OpenWindow
 * hides the game HUD, builds the cup views once, pushes their progress, then checks for an
 * unclaimed cup reward after _showRewardDelay. A pending reward closes this window and shows the
 * reward popup. Its callback claims the reward and reopens this window, so the cycle repeats until
 * no reward remains. Because progress comes from GetCupProgressBeforeRewardReceive, each reopening
 * advances a cup by one claimed rank. CloseWindow brings the HUD back.
 */
using System.Collections.Generic;
using Rating;
using TMPro;
using UnityEngine;
using TournamentCup;
using UnityEngine.UI;
using RALSARIO.Referrals;

public class UITournamentCupPopup : UIPopupWindow
{
    [Header("UITournamentCupPopup")]
    [SerializeField]
    private UIAvatar _profileAvatar;

    [SerializeField]
    private TMP_Text _userName;

    [SerializeField]
    private GameObject _teamView;

    [SerializeField]
    private GameObject _noTeamView;

    [SerializeField]
    private GameObject _disabledView;

    [SerializeField]
    private Image _teamBackIcon;

    [SerializeField]
    private Image _teamIcon;

    [SerializeField]
    private TMP_Text _teamScoreText;

    [SerializeField]
    private TMP_Text _teamName;

    [SerializeField]
    private TMP_Text _raitingText;

    [SerializeField]
    private UIProgress _progressBar;

    [SerializeField]
    private RectTransform[] _cupParents;

    [SerializeField]
    private string _rewardPopupName;

    [SerializeField]
    private float _showRewardDelay;

    [SerializeField]
    private string _infoPopupName;

    /// <summary>
    /// Created on the first open and kept afterwards, so each CupView keeps its previous progress
    /// and animates only what changed since it was last shown.
    /// </summary>
    private List<CupView> _cups;

    private const string PROFILE_NAME_TEXT_KEY = "ProfileWindow.Name";


    #region event
    public override void OpenWindow()
    {
        // The game UI may not exist here, so it is checked for before fetching.
        if (MonoSingleton<UIMainController>.Instance.HasWindow("GameUI"))
        {
            var gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");

            if (gameUI != null)
            {
                gameUI.HideHUD();
            }
        }

        base.OpenWindow();
        CreateCupViews();
        UpdateCupProgress();
        UpdateAvatar();
        UpdateUserName();
        UpdateTeamView();

        // Runs after the cup views have received their progress; InvokeHelper applies the delay.
        InvokeHelper.Invoke(TryShowRewardPopup, _showRewardDelay);

        UpdateRaiting();
    }

    private void CreateCupViews()
    {
        if (_cups == null)
        {
            _cups = new List<CupView>();
            var cupController = MonoSingleton<GameController>.Instance.CupController;
            var ids = cupController.GetIds();
            // One cup per slot in settings order; slots beyond the cup count stay empty, and cups
            // beyond the slot count are not created.
            for (int i = 0; i < _cupParents.Length; i++)
            {
                var parent = _cupParents[i];

                if (i < ids.Count)
                {
                    var id = ids[i];
                    var item = cupController.GetCupItemById(id);
                    var cup = Instantiate(item.prefab.GetSource(), parent);
                    cup.SetItem(item);

                    _cups.Add(cup);
                }
            }
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        if (MonoSingleton<UIMainController>.Instance.HasWindow("GameUI"))
        {
            var gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");

            if (gameUI != null)
            {
                gameUI.ShowHUD();
            }
        }
    }

    private void TryShowRewardPopup()
    {
        var cupController = MonoSingleton<GameController>.Instance.CupController;
        var reward = cupController.GetNextCupReward();

        if (reward != null)
        {
            // Closing first restores the HUD and makes room for the reward popup.
            CloseWindow();
            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(_rewardPopupName);
            popup.GiftsPack = reward.pack;
            // Whatever the popup result, the reward is claimed and the window reopened. For
            // example, a cup at rank 2 with no claims shows rank 1 full, then after one claim
            // shows rank 2 full, then after the second claim shows its real rank 2 points.
            popup.OpenPopup((x) =>
            {
                cupController.ReceiveReward(reward);
                OpenWindow();
            });
        }
    }

    public void OpenInfoPopup()
    {
        // CloseWindow shows the HUD again, so it is hidden explicitly for the info popup.
        CloseWindow();
        MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").HideHUD();
        var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(_infoPopupName);
        popup.OpenPopup(x =>
        {
            // Denied returns to this window; any other result restores the HUD and leaves this
            // window closed.
            if (x.CallbackType == PopupCallbackType.Denied)
            {
                OpenWindow();
            }
            else
            {
                MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").ShowHUD();
            }
        });
    }
    #endregion


    #region functions
    private void UpdateAvatar()
    {
        int avatarId;

        // If parsing fails, avatarId stays 0 and avatar 0 is requested.
        int.TryParse(MonoSingleton<GameController>.Instance.GetUserInput("aid"), out avatarId);

        _profileAvatar.UpdateView(MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.GetAvatarById(avatarId));
    }

    private void UpdateUserName()
    {
        _userName.text = MonoSingleton<GameController>.Instance.GetUserInput("name");
    }

    private void UpdateTeamView()
    {
        var teamsController = MonoSingleton<GameController>.Instance.TeamsController;
        var myTeamItem = teamsController.CurrentTeam;

        // Three states: in a team, teams available but not joined, or teams unavailable. Each
        // state shows exactly one of the three views.
        if (myTeamItem != null)
        {
            SetTeamView();
        }
        else if (MonoSingleton<GameController>.Instance.TeamsController.IsAvailable())
        {
            SetNoTeamView();
        }
        else
        {
            SetDisabledView();
        }

    }

    private void SetTeamView()
    {
        var teamsController = MonoSingleton<GameController>.Instance.TeamsController;
        var myTeamItem = teamsController.CurrentTeam;
        _noTeamView.SetActive(false);
        _teamView.SetActive(true);
        _disabledView.SetActive(false);

        _teamName.text = myTeamItem.Name;
        _teamScoreText.text = myTeamItem.Rating.ToString();
        var badgeIcon = Teams.TeamsController.getBadgeIcon(myTeamItem.Badge);
        var badgeBack = Teams.TeamsController.getBadgeBack(myTeamItem.Badge);

        // The badge value is mapped to indices into the icon and background sprite arrays.
        _teamIcon.sprite = teamsController.BadgeIcons.array[badgeIcon];
        _teamBackIcon.sprite = teamsController.BadgeBacks.array[badgeBack];
    }

    private void SetNoTeamView()
    {
        _noTeamView.SetActive(true);
        _teamView.SetActive(false);
        _disabledView.SetActive(false);
    }

    private void SetDisabledView()
    {
        _noTeamView.SetActive(false);
        _teamView.SetActive(false);
        _disabledView.SetActive(true);
    }

    private void UpdateCupProgress()
    {
        var cupController = MonoSingleton<GameController>.Instance.CupController;
        // Relies on CreateCupViews having run, since _cups is null before the first open.
        for (int i = 0; i < _cups.Count; i++)
        {
            var progress = cupController.GetCupProgressBeforeRewardReceive(_cups[i].CupId);
            _cups[i].SetProgress(progress);
        }
    }

    private void UpdateRaiting()
    {
        RatingController controller = MonoSingleton<GameController>.Instance.RatingController;
        _raitingText.text = controller.CurrentLevel.ToString();

        int level = controller.CurrentLevel;

        // The bar's target is the points needed for the next rating level, and the current value
        // is passed as both the new and the previous value.
        RatingController.LevelGoal levelGoal = controller.GetLevelGoal(level + 1);

        _progressBar.SetData(levelGoal.pointsNeeded, controller.CurrentValue, controller.CurrentValue, false, false);
    }

    #endregion


    #region buttons
    public void OnChangeNameButtonClick()
    {
        // The prompt is prefilled with the current name and limited to 15 characters.
        var popupParameters = new UserInputPopupParameters
        {
            Text = Language.Get(PROFILE_NAME_TEXT_KEY, "Common"),
            CharacterLimit = 15,
            InitialValue = MonoSingleton<GameController>.Instance.GetUserInput("name")
        };
        var userInputWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIUserInputWindow>("UserInput");
        userInputWindow.OpenPopup(OnNameChanged, popupParameters);
    }

    private void OnNameChanged(PopupCallbackParameters obj)
    {
        var result = obj.CustomData as string;

        // Cancelled or empty input changes nothing. An accepted name is stored as user input and
        // sent to the referrals manager.
        if (obj.CallbackType == PopupCallbackType.Accepted && !string.IsNullOrEmpty(result))
        {
            MonoSingleton<GameController>.Instance.SetUserInput("name", result);
            RefferalsManager.GetInstance().SaveUser(result);

            UpdateAvatar();
            UpdateUserName();
        }
    }

    public void OnJoinButtonClick()
    {
        var teamWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamWindow>("TeamWindow");
        // The team window opens first, then this popup closes with an accepted result.
        teamWindow.OpenWindow();
        ClosePopupAccepted();
    }
    #endregion
}
