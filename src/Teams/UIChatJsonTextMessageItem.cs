/*
 * Chat item whose message text is a ChatUserData JSON object. When its origin is set it shows the
 * send time as hours and minutes, the player name (through an optional localization template) and
 * the avatar, and hides itself if parsing returns null. A language switch parses the text again
 * and redraws only the name.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
namespace Teams
{
    using Network;

    public class UIChatJsonTextMessageItem : UIChatMessageItem, ILocalize
    {
        [SerializeField]
        protected TMP_Text playerNameText;
        [SerializeField]
        protected string LanguageKeyTemplatePlayerName;
        [SerializeField]
        protected TMP_Text timeText;
        [SerializeField]
        protected Image avatarIcon;

        #region Implementation of UIChatMessageItem

        protected override void OnOriginSet()
        {
            base.OnOriginSet();

            TeamsController tm = MonoSingleton<GameController>.Instance.TeamsController;
            // Origin.Time is divided by 1000 and cast to int before conversion. Example:
            // 1700000000123 becomes 1700000000.
            DateTime time = DateTimeUtils.UnixTimeToDateTime((int)(Origin.Time / 1000));
            // D2 pads to two digits, so 9 hours 5 minutes shows as "09:05".
            timeText.text = String.Format("{0:D2}:{1:D2}", time.Hour, time.Minute);

            string jsonData = Origin.Text;
            ChatUserData msg = JsonUtility.FromJson<ChatUserData>(jsonData);
            if (msg == null)
            {
                this.gameObject.SetActive(false);
                return;
            }

            this.SetPlayerNameText(msg.n);

            // The avatar is optional; items without one stop after setting the name.
            if (avatarIcon == null)
                return;

            var avatarImage = avatarIcon;
            // A local copy is passed by ref, so if UpdateAvatar assigns a different Image it
            // changes only the local, not the avatarIcon field.
            MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.UpdateAvatar(msg.aid, msg.fb, ref avatarImage);
        }

        protected void SetPlayerNameText(string name)
        {
            // The template comes from the "Journal" table, and the name fills its {0} placeholder;
            // with no key set, the bare name is shown.
            if (!string.IsNullOrEmpty(LanguageKeyTemplatePlayerName))
                playerNameText.text = string.Format(Language.Get(LanguageKeyTemplatePlayerName, "Journal"), name);
            else
                playerNameText.text = name;
        }

        #endregion Implementation of UIChatMessageItem

        #region Implementation of ILocalize

        public void OnLanguageSwitch()
        {
            // The parsed data is not kept, so the text is parsed again here.
            string jsonData = Origin.Text;
            ChatUserData msg = JsonUtility.FromJson<ChatUserData>(jsonData);
            if (msg == null)
                return;
            SetPlayerNameText(msg.n);
        }

        #endregion Implementation of ILocalize
    }
}
