/*
 * Chat message item subclass for join-request messages, with serialized user name and avatar text
 * references and public handlers for join and delete button events.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
namespace Teams
{
    using Network;

    public class UIChatJoinRequestMessageItem : UIChatMessageItem
    {
        [SerializeField]
        protected TMP_Text userNameText;
        [SerializeField]
        protected TMP_Text avatarIcon;

        #region Implementation of UIChatMessageItem

        protected override void OnOriginSet()
        {
            base.OnOriginSet();
        }

        #endregion Implementation of UIChatMessageItem

        public void OnJoinButtonClick()
        {
        }

        public void OnDeleteButtonClick()
        {
        }
    }
}
