/*
 * Popup whose join button opens the team window and then closes itself as accepted.
 */
using UnityEngine;

namespace Teams
{
    public class UITeamInfoPopup: UIPopupWindow
    {        
        public void OnJoinButtonClick()
        {
            UITeamWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamWindow>("TeamWindow");
            window.OpenWindow();
            ClosePopupAccepted();
        }
    }
}
