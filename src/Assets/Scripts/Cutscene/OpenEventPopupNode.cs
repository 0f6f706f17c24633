/*
 * Opens the popup that an event item supplies, instead of one looked up by NameId.
 */
using InGameEvents;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Events")]
    public class OpenEventPopupNode : OpenPopupNode
    {
        public EventItem Event { get; set; }

        public OpenEventPopupNode() : base()
        {
        }

        protected override void OpenWindow()
        {
            // Presetting m_Window makes the parameterless SetWindow called later keep this popup
            // rather than look one up.
            SetWindow(Event.GetSpecialEventPopup());

            // Popups that implement IIsAutoOpen are told they were opened automatically before
            // they open.
            var iIsAutoOpen = m_Window as IIsAutoOpen;

            if (iIsAutoOpen != null)
            {
                iIsAutoOpen.IsAutoOpen = true;
            }

            base.OpenWindow();
        }
    }
}
