/*
 * Shows one badge sprite in a selectable item and keeps a reference to the badge selection popup
 * it belongs to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Teams
{
    public class UITeamBadgeItem : MonoBehaviour
    {
        [SerializeField]
        protected Image badgeIcon;
        [SerializeField]
        protected Image badgeBack;

        protected UITeamBadgeSelectionPopup parentPopup;

        public virtual void Init(Sprite badgeSprite, UITeamBadgeSelectionPopup parentPopup)
        {
            TeamsController teamsController = MonoSingleton<GameController>.Instance.TeamsController;

            // Stored so the item can refer back to the popup that created it.
            this.parentPopup = parentPopup;

            badgeIcon.sprite = badgeSprite;
        }

        public void OnBadgeButtonClick()
        {

        }
    }
}
