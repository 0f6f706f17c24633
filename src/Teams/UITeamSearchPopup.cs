/*
 * Popup wrapper that wires its search tab to the tab group and opens it, and on close shuts the
 * tab and reopens the group's parent window; CloseWithoutParent skips both.
 */
namespace Teams
{
    public class UITeamSearchPopup : UIPopupWindow
    {
        public UISearchTab searchBoard;

        public TabGroup tabGroup;

        public override void OpenPopup()
        {
            // The parent group is set before InitTab and OpenTab so the tab can reach the group
            // during setup.
            searchBoard.ParentGroup = tabGroup;
            searchBoard.InitTab();
            searchBoard.OpenTab();
            base.OpenPopup();
        }

        public override void CloseWindow()
        {
            searchBoard.CloseTab();
            tabGroup.parentWindow.OpenWindow();
            base.CloseWindow();
        }

        public virtual void CloseWithoutParent()
        {
            base.CloseWindow();
        }
    }
}
