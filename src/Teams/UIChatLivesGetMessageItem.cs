/*
 * Chat item for a lives request whose message text is ChatRequestLivesData JSON. Setting the
 * origin subscribes it to the TeamsController's edit event and draws it; UpdateMessage parses the
 * text again, shows name, avatar and help progress, and asks the controller to delete the message
 * once the help target is reached or the request is older than the cooldown. OnGetLifeButton adds
 * hearts, marks the request used and sends the edited text back through EditChatMessage, whose
 * edit event re-renders the matching item. OnDestroy removes the subscription.
 */
using UnityEngine;
using System;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

namespace Teams
{
    using Network;

    public class UIChatLivesGetMessageItem : UIChatMessageItem
    {
        [SerializeField]
        protected UIProgressBar progressBar;
        [SerializeField]
        protected TMP_Text userNameText;
        [SerializeField]
        protected Image avatarIcon;
        [SerializeField]
        protected Button getLivesReadyButton;
        [SerializeField]
        protected Button getLivesNotReadyButton;

        [NonSerialized]
        protected ChatRequestLivesData userData;

        [NonSerialized]
        protected TeamsController teamsController;
        #region Implementation of UIChatMessageItem

        protected override void OnOriginSet()
        {
            base.OnOriginSet();
            teamsController = MonoSingleton<GameController>.Instance.TeamsController;
            teamsController.OnEditChatMessage += OnChatMessageEdit;
            UpdateMessage();
        }

        public override void UpdateMessage()
        {
            // userData is replaced on every update, so OnGetLifeButton always edits the latest
            // parsed state.
            userData = JsonUtility.FromJson<ChatRequestLivesData>(Origin.Text);

            if (userData == null)
            {
                this.gameObject.SetActive(false);
                return;
            }

            userNameText.text = userData.n;
            MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.UpdateAvatar(userData.aid, userData.fb, ref avatarIcon);
            progressBar.SetData(teamsController.TeamHelpsToGetLives, userData.th, userData.th, false, false);

            bool enoughHelps = userData.CanGetHelp(teamsController.TeamHelpsToGetLives);
            GameServerTimerResult gameServerTimerResult = GameServer.Instance.GetServerTime();
            
            // && binds tighter than ||: delete when th has reached the target, or when server time
            // is reliable and now in milliseconds is past send time plus cooldown. Example:
            // Origin.Time 1,000,000 and a cooldown of 3600 give 4,600,000; a server time of 4601
            // gives 4,601,000, so the message is deleted.
            if (teamsController.TeamHelpsToGetLives <= userData.th || gameServerTimerResult.status == GameServerTimerStatus.Reliable && gameServerTimerResult.value * 1000 > Origin.Time + teamsController.RequestLivesCooldown * 1000)
                teamsController.DeleteChatMessage(Origin.Id);

            // The ready button is shown only when the game settings are flagged as test.
            getLivesReadyButton.gameObject.SetActive(ResourceManager.GetGameSettings().IsTest);
        }
        #endregion Implementation of UIChatMessageItem

        protected virtual void OnChatMessageEdit(ChatMessageItem item)
        {
            // Reference comparison: edit events for other messages are ignored.
            if (Origin != item) return;
            UpdateMessage();
        }

        public void OnGetLifeButton()
        {
            GameController gm = MonoSingleton<GameController>.Instance;
            // At the heart limit only the popup opens; the request stays unused.
            if (gm.IsHeartsLimitReached())
            {
                UILivesFullPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UILivesFullPopup>("LivesFullPopup");
                window.OpenPopup();
            }
            else
            {
                gm.AddHearts(teamsController.TeamHelpsLivesCount);
                userData.used = true;
                // Origin.Text is replaced so that the next UpdateMessage, which parses Origin.Text
                // again, sees used set and CanGetHelp returns false.
                Origin.Text = userData.ToString();
                teamsController.EditChatMessage(Origin, "askHelp");
            }
        }

        #region UnityEvenets

        private void OnDestroy()
        {
            // Removing the handler stops edit events from reaching this item after it is
            // destroyed.
            teamsController.OnEditChatMessage -= OnChatMessageEdit;
        }

        #endregion UnityEvenets
    }
}
