/*
 * Popup that hosts the create-team tab: opening sets the tab up and wires it to this popup and the
 * tab group, and closing closes the tab and reopens the group's parent window.
 */
using UnityEngine;

namespace Teams
{
    public class UITeamCreatePopup: UIPopupWindow
    {
        public UICreateTeamTab createTab;
        public TabGroup tabGroup;

        public override void OpenPopup()
        {
            // The tab is initialized and wired before the base popup opens.
            createTab.InitTab();
            createTab.OpenTab();
            createTab.ParentGroup = tabGroup;
            createTab.parent = this;

            base.OpenPopup();
        }

        public override void CloseWindow()
        {
            createTab.CloseTab();
            // The window behind the tab group is reopened before this popup closes.
            tabGroup.parentWindow.OpenWindow();
            base.CloseWindow();
        }
    }
}
