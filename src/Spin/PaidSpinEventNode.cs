/*
 * Cutscene action node that opens a spin event's popup and starts its spin. Each update, until a
 * popup is held, it looks up the event by eventId and initializes it if needed. It then marks a
 * paid spin item Ready and opens the item's special popup as a UISpinEventPopup. Once that window
 * is completely open, the spin starts and the node finishes.
 */
using Assets.Scripts.Cutscene;
using System;
using UnityEngine;

namespace Spin
{
    [NodeGroup("Events")]
    public class PaidSpinEventNode : ActionNode
    {
        public string eventId;
        public string popupName;

        private UISpinEventPopup popup;

        public override void Update()
        {
            InGameEvents.EventItem eventItem;
            if (popup == null && MonoSingleton<GameController>.Instance.EventController != null && MonoSingleton<GameController>.Instance.EventController.TryGetByKey(eventId, out eventItem))
            {
                if (!eventItem.Inited)
                {
                    eventItem.Init();
                }

                var item = eventItem as PaidSpinEventItem;
                if (item)
                {
                    item.Progress = SpinEventItem.State.Ready;
                }

                popup = eventItem.GetSpecialEventPopup() as UISpinEventPopup;
                popup.OpenPopup();
            }

            if (popup != null && popup.IsWindowCompletelyOpen())
            {
                popup.StartSpin();

                Finish();
            }

            base.Update();
        }
    }
}
