/*
 * Keeps a main-screen team button in step with the player's team. Start subscribes to the
 * controller's team-ready, update, leave and new-chat-message events, and the three team events
 * all redraw the badge through UpdateUI. New chat messages grow a notification mark into view. A
 * click shrinks the mark away and opens the team window, or the team info popup when there is no
 * team. OnDestroy removes the same four handlers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Teams
{
    public class UIMainTeamIcon : MonoBehaviour
    {
        protected TeamsController teamsController;

        /// <summary>
        /// Задник значка
        /// </summary>
        [SerializeField]
        protected Image badgeBack;
        /// <summary>
        /// Иконка значка
        /// </summary>
        [SerializeField]
        protected Image badgeIcon;
        /// <summary>
        /// Иконка индикатора уведомлений
        /// </summary>
        [SerializeField]
        protected Image notificationIcon;

        private void Start()
        {
            teamsController = MonoSingleton<GameController>.Instance.TeamsController;
            teamsController.OnMyTeamReady += OnMyTeamReady;
            teamsController.OnCheckNewChatMessages += OnCheckChatMessages;
            teamsController.OnUpdateTeam += OnUpdateTeam;
            teamsController.OnLeaveTeam += OnLeaveTeam;

            UpdateUI();
        }

        private void OnUpdateTeam()
        {
            UpdateUI();
        }

        private void OnMyTeamReady(MyTeamItem team)
        {
            UpdateUI();
        }

        private void OnLeaveTeam()
        {
            UpdateUI();
        }

        /// <summary>
        /// This handler only ever turns the mark on; a false flag leaves it as it is. DOScale(1f,
        /// 1) tweens the scale to 1 over one second.
        /// </summary>
        protected virtual void OnCheckChatMessages(bool newMessages)
        {
            // Включаем иконку оповещения, если есть новые сообщения
            if (newMessages && notificationIcon != null)
            {
                notificationIcon.gameObject.SetActive(true);
                notificationIcon.gameObject.transform.DOScale(1f, 1);
            }
        }

        private void UpdateUI()
        {
            // Если есть команда
            if (teamsController.CurrentTeam != null)
            {
                // These ids index the badge sprite arrays directly, whereas the tabs unpack them
                // from the packed Badge value.
                int badgeBackId = teamsController.CurrentTeam.BadgeBack;
                int badgeIconId = teamsController.CurrentTeam.BadgeIcon;

                // Перекрашиваем значок
                Sprite icon = teamsController.BadgeIcons.array[badgeIconId];
                Sprite back = teamsController.BadgeBacks.array[badgeBackId];
                badgeBack.sprite = back;
                badgeIcon.sprite = icon;
                badgeIcon.gameObject.SetActive(true);
            }
            else
            {
                // Without a team, the placeholder background is shown and the icon is hidden.
                badgeBack.sprite = teamsController.BadgeNoTeamBack;
                badgeIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Tweens the notification mark's scale to 0 over one second and deactivates it only when
        /// the tween completes. Then it opens the team window if the player has a team, otherwise
        /// the team info popup.
        /// </summary>
        public void OnClick()
        {
            // Скрываем иконку уведомлений
            notificationIcon.gameObject.transform.DOScale(0f, 1).OnComplete(() => notificationIcon.gameObject.SetActive(false));

            UIBaseWindow teamWindow;

            if (MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam != null)
            {
                teamWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamWindow>("TeamWindow");
            }
            else
            {
                teamWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamInfoPopup>("TeamInfoPopup");
            }

            teamWindow.OpenWindow();
        }

        private void OnDestroy()
        {
            // Unsubscribing is skipped when the GameController singleton no longer exists, for
            // example during teardown.
            if(MonoSingleton<GameController>.HasInstance)
            {
                teamsController = MonoSingleton<GameController>.Instance.TeamsController;
                if (teamsController != null)
                {
                    teamsController.OnMyTeamReady -= OnMyTeamReady;
                    teamsController.OnCheckNewChatMessages -= OnCheckChatMessages;
                    teamsController.OnUpdateTeam -= OnUpdateTeam;
                    teamsController.OnLeaveTeam -= OnLeaveTeam;
                }
            }
        }
    }
}
