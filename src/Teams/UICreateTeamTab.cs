/*
 * Drives the team creation form. InitTab fetches the teams controller, puts the create price on
 * the button and sets a default required level of 35. OpenTab resets the inputs, badge and labels,
 * and the arrow handlers step the team type and required level, writing each result straight into
 * its label. On create, the name, description, player level and connection are checked in that
 * order, and each failure shows a hint and stops. Then the price is charged and the team is built
 * from the typed text, the selected badge, the type and the level read back from its label.
 * InitTab must run before the others because they all read teamsController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Teams
{
    public class UICreateTeamTab : MonoBehaviour, ITab
    {
        /// <summary>
        /// Assigned in InitTab and null until then, so OpenTab and the button handlers depend on
        /// InitTab having run.
        /// </summary>
        protected TeamsController teamsController;

        /// <summary>
        /// Идентификатор окна
        /// </summary>
        [SerializeField]
        protected string id;
        /// <summary>
        /// Поле ввода названия команды
        /// </summary>
        [SerializeField]
        protected TMP_InputField teamNameInput;
        /// <summary>
        /// Поле ввода описания команды
        /// </summary>
        [SerializeField]
        protected TMP_InputField descriptionInput;
        /// <summary>
        /// Иконка значка
        /// </summary>
        [SerializeField]
        protected Image badgeIcon;
        /// <summary>
        /// Задник значка
        /// </summary>
        [SerializeField]
        protected Image badgeBack;
        /// <summary>
        /// Надпись с типом команды
        /// </summary>
        [SerializeField]
        protected TMP_Text teamTypeText;
        /// <summary>
        /// Надпись с необходимым уровнем для вступления в команду
        /// </summary>
        [SerializeField]
        protected TMP_Text necessaryLevelText;
        /// <summary>
        /// Кнопка создания команды
        /// </summary>
        [SerializeField]
        protected UIPrice createTeamButton;
        /// <summary>
        /// The character cap for the description field, and also the limit CheckTeamDescription
        /// enforces when the form is submitted.
        /// </summary>
        private int maxDescriptionLength = 100;
        /// <summary>
        /// When true, OpenTab leaves both fields without a characterLimit, so over-long text can be
        /// typed and only the length checks on submit reject it.
        /// </summary>
        [SerializeField]
        protected bool unlimitedInput;
        /// <summary>
        /// Тип источника в аналитике
        /// </summary>
        [Header("Analytics")]
        [Constants("BuyIapSourceTypes")]
        public IntConstant buySourceTypeId;
        /// <summary>
        /// Источник в аналитике
        /// </summary>
        [Constants("BuyIapSources")]
        public IntConstant buySourceId;

        public UIBaseWindow parent;

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        public bool IsAvailable
        {
            get
            {
                return true;
            }
        }
        public bool IsOpened
        {
            get;
            set;
        }
        /// <summary>
        /// Группа табов
        /// </summary>
        public TabGroup ParentGroup
        {
            get;
            set;
        }
        /// <summary>
        /// Необходимый уровень
        /// </summary>
        public int NecessaryLevel { get; set; }
        /// <summary>
        /// Тип команды
        /// </summary>
        public int TeamType { get; set; }

        /// <summary>
        /// A packed badge value: TeamsController.getBadgeIcon and getBadgeBack unpack the icon and
        /// background indices from it, and getBadge packs them back. OpenTab resets it to 0.
        /// </summary>
        public int SelectedBadge { get; set; }

        public void InitTab()
        {
            teamsController = MonoSingleton<GameController>.Instance.TeamsController;
            if (createTeamButton)
            {
                Price price = teamsController.CreateTeamPrice;
                createTeamButton.OnOriginSet(price);
            }
            // 35 is the floor: the previous-level handler never goes below it, and the next-level
            // handler steps from it by 15 rather than 25.
            NecessaryLevel = 35;
        }

        public virtual void OpenTab()
        {
            gameObject.SetActive(true);

            // Both fields are cleared on every open, so reopening the form never keeps an earlier
            // draft.
            teamNameInput.text = string.Empty;
            descriptionInput.text = string.Empty;

            // Every character typed into the name passes through OnValidateInput before it is
            // inserted.
            teamNameInput.onValidateInput += OnValidateInput;
            if (!unlimitedInput)
            {
                teamNameInput.characterLimit = teamsController.MaxTeamNameLength;
                descriptionInput.characterLimit = maxDescriptionLength;
            }
            // Reset to the first badge, matching the index-0 icon and background sprites shown
            // just below.
            SelectedBadge = 0;

            badgeIcon.sprite = teamsController.BadgeIcons.array[0];
            badgeBack.sprite = teamsController.BadgeBacks.array[0];

            // The int TeamType property is cast to the enum of the same name. The localization key
            // therefore ends with that enum member's name, looked up in the "Journal" table.
            teamTypeText.text = Language.Get("Teams.TeamType." + ((TeamType)TeamType), "Journal");

            necessaryLevelText.text = NecessaryLevel.ToString();
            MonoSingleton<GameController>.Instance.InitBadFordFilter();
        }

        /// <summary>
        /// TextMeshPro input validator: returning '\0' drops the typed character. Characters
        /// missing from the name field's font are rejected, as are '&lt;' and '&gt;'. Every other
        /// character passes unchanged.
        /// </summary>
        char OnValidateInput(string text, int charIndex, char addedChar)
        {
            if (!teamNameInput.textComponent.font.HasCharacter(addedChar)) return '\0';
            if (addedChar == '<' || addedChar == '>') return '\0';
            return addedChar;
        }

        /// <summary>
        /// Hides this tab and reopens the window that belongs to the parent tab group.
        /// </summary>
        public void CloseTab()
        {
            gameObject.SetActive(false);
            ParentGroup.parentWindow.OpenWindow();
        }

        public void UpdateTab()
        {
        }

        public void OnNextTypeButtonClick()
        {
            // Cycles the two types: 0 becomes 1, and 1 or anything higher wraps to 0.
            TeamType = TeamType >= 1 ? 0 : TeamType + 1;

            teamTypeText.text = Language.Get("Teams.TeamType." + ((TeamType)TeamType), "Journal");
        }

        public void OnPrevTypeButtonClick()
        {
            // The reverse cycle: 1 becomes 0, and 0 or anything lower wraps to 1.
            TeamType = TeamType <= 0 ? 1 : TeamType - 1;

            teamTypeText.text = Language.Get("Teams.TeamType." + ((TeamType)TeamType), "Journal");
        }

        public void OnNextNecessaryLevelClick()
        { 
            // Steps 35 to 50, then 25 at a time: 50 to 75, 75 to 100, and so on, with no upper
            // bound in this handler.
            if (NecessaryLevel == 35) NecessaryLevel += 15;
            else NecessaryLevel += 25;

            necessaryLevelText.text = NecessaryLevel.ToString();
        }

        public void OnPrevNecessaryLevelClick()
        {
            // Inverse of the next handler, with 35 as the floor. For example, 100 goes to 75 and
            // 75 goes to 50. From 50 or 35, subtracting 25 would not stay above 35, so the level
            // becomes 35.
            if (NecessaryLevel - 25 > 35 && NecessaryLevel != 50) NecessaryLevel -= 25;
            else NecessaryLevel = 35;

            necessaryLevelText.text = NecessaryLevel.ToString();
        }

        public void OnCreateTeamButtonClick()
        {
            // Each check shows its own hint when it fails, so a click reports only the first
            // problem found.
            if (!CheckTeamName()) return;
            if (!CheckTeamDescription()) return;
            if (!CheckMyLevel()) return;
            if (!CheckInternetConnection()) return;

            // The team is created only if the price can be deducted in the button's currency.
            if (MonoSingleton<GameController>.Instance.TrySubstractCurrency(createTeamButton.price.value, createTeamButton.price.currencyType))
            {
                string teamName = teamNameInput.text;
                string description = descriptionInput.text;
                int minLevelForJoin = 0;
                // The level is parsed from the label rather than taken from NecessaryLevel; every
                // handler that changes the level writes both. A failed parse would leave 0.
                int.TryParse(necessaryLevelText.text, out minLevelForJoin);

                teamsController.CreateTeam(teamName, description, SelectedBadge, (TeamType)TeamType, minLevelForJoin);
                parent.CloseWindow();
            }
            else if (createTeamButton.price.currencyType == SoftCurrencyType.Coins)
            {
                // Only a coin shortfall leads anywhere: the bank popup opens with the analytics
                // source fields. A failed charge in any other currency just leaves the form as it
                // is.
                UIBankPopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
                popup.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
                popup.OpenWindow(buySourceTypeId, buySourceId, buySourceId.key);
            }
        }

        public void OnChooseBadgeButtonClick()
        {
            // Nothing happens if no badge selection popup window is found under the controller's
            // id.
            UITeamBadgeSelectionPopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamBadgeSelectionPopup>(teamsController.BadgeBackSelectionPopupId);
            if (!popup) return;

            // Seeds the popup with the icon and background indices unpacked from the current
            // packed selection.
            popup.Icon = TeamsController.getBadgeIcon(SelectedBadge);
            popup.Back = TeamsController.getBadgeBack(SelectedBadge);

            popup.OpenPopup(popupParams => {
                if (popupParams.CallbackType == PopupCallbackType.Accepted)
                {
                    // Only an accepted result repacks the popup's chosen indices into
                    // SelectedBadge and repaints the preview. Cancelling keeps the old badge.
                    SelectedBadge = TeamsController.getBadge(popup.Icon, popup.Back);

                    // Перекрашиваем значок
                    badgeIcon.sprite = teamsController.BadgeIcons.array[popup.Icon];
                    badgeBack.sprite = teamsController.BadgeBacks.array[popup.Back];
                }
            });
        }

        // ЛИЧНАЯ ВАЛИДАЦИЯ

        protected bool CheckTeamName()
        {
            if (string.IsNullOrEmpty(teamNameInput.text))
            {
                // An empty name fails here, before the bad-word filter runs.
                teamsController.ShowHint("Teams.Create.EmptyName", "Journal");
                return false;
            }

            bool hasBadWord = Censored.BadWordController.HasBadWord(teamNameInput.text);
            if (hasBadWord)
            {
                teamsController.ShowHint("Teams.Chat.BadWord", "Journal");
                // A name containing a filtered word is also erased from the field, not just
                // rejected.
                teamNameInput.text = string.Empty;
                return false;
            }

            // Catches names longer than MaxTeamNameLength, which the field itself allows when
            // unlimitedInput skipped its characterLimit. The hint shows the limit by formatting it
            // into the localized text.
            if (teamNameInput.text.Length > teamsController.MaxTeamNameLength)
            {
                UIHintPopup hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
                hintPopup.OpenPopup(popupParams => { }, string.Format(Language.Get("Teams.Create.TooLongName", "Journal"), teamsController.MaxTeamNameLength));
                return false;
            }

            return true;
        }

        protected bool CheckTeamDescription()
        {
            // An empty description is allowed. Only filtered words and excess length fail, and a
            // filtered description is cleared.
            bool hasBadWord = Censored.BadWordController.HasBadWord(descriptionInput.text);
            if (hasBadWord)
            {
                teamsController.ShowHint("Teams.Chat.BadWord", "Journal");
                descriptionInput.text = string.Empty;
                return false;
            }

            if (descriptionInput.text.Length > maxDescriptionLength)
            {
                UIHintPopup hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
                hintPopup.OpenPopup(popupParams => { }, string.Format(Language.Get("Teams.Create.TooLongDescription", "Journal"), maxDescriptionLength));
                return false;
            }

            return true;
        }

        protected bool CheckMyLevel()
        {
            // int.Parse relies on the label holding the number the level handlers wrote. The
            // required level must not exceed the player's Match3Level from local saves; for
            // example, choosing 50 at level 40 fails.
            if (int.Parse(necessaryLevelText.text) > GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData.Match3Level)
            {
                UIHintPopup hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
                hintPopup.OpenPopup(popupParams => { }, Language.Get("Teams.Conditions.LowLevel", "Journal"));
                return false;
            }

            return true;
        }

        protected bool CheckInternetConnection()
        {
            // The server must be both reachable and online. If either check fails, the no-internet
            // hint appears.
            if (!GameServer.Instance.CheckReachability() || !GameServer.Instance.IsOnline())
            {
                UIHintPopup hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
                hintPopup.OpenPopup(popupParams => { }, Language.Get("Teams.NoInternet", "Journal"));
                return false;
            }

            return true;
        }
    }
}
