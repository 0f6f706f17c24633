/*
 * Opens a special event's popup for an event chosen by key and can report that showing to
 * analytics.
 */
using InGameEvents;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Events")]
    public class OpenEventPopupManualNode : OpenEventPopupNode
    {
        public string eventName;
        public bool trackSpecialEventShowUp;

        public OpenEventPopupManualNode() : base()
        {
        }

        public override void Start()
        {
            // Must be set before base.Start, because the inherited OpenWindow reads Event to get
            // the popup.
            Event = GameController.Instance.EventController.GetByKey(eventName);
            base.Start();

            // The analytics record is built from the same Event that supplied the popup.
            if(trackSpecialEventShowUp)
            {
                AnalyticsController.Instance.Call<ISpecialEventHandler>(x => x.SpecialEventShowUp(new DTOSpecialEventShowUp(Event)));
            }
        }
    }
}
