/*
 * Opens a sharing window by NameId and gives it ShareItemId before it opens.
 */
namespace Assets.Scripts.Cutscene
{
    [NodeGroup("UI")]
	public class OpenFBSharingWindowNode : OpenWindowNode
	{
        public string ShareItemId;

        protected UIFBSharingWindow m_ShareWindow;

        public OpenFBSharingWindowNode() : base()
		{
		}

		protected override void SetWindow()
		{
			base.SetWindow();

			// The cast throws for a window of another type; OpenWindow's catch then logs it and
			// finishes the node.
			m_ShareWindow = (UIFBSharingWindow)m_Window;

			// Runs inside SetWindow, which OpenWindow calls before opening, so the window has the
			// id when it shows.
			if (m_ShareWindow)
				m_ShareWindow.ShareItemId = ShareItemId;
		}
	}
}
