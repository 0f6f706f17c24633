/*
 * Requests a re-initialisation of the game's event controller when this event part ends. It does
 * so only if StartEvent or UpdateEvent ran first, so an EndEvent with neither before it does
 * nothing; EndEvent also does not call the base implementation.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    public class UpdateEventsOnEndPart : InGameEvents.EventPart
    {
        private bool fromGame;

        public override void OnInit()
        {
        }

        public override void StartEvent()
        {
            fromGame = true;
            base.StartEvent();
        }

        public override void UpdateEvent()
        {
            fromGame = true;
            base.UpdateEvent();
        }

        public override void EndEvent()
        {
            if (fromGame)
            {
                MonoSingleton<GameController>.Instance.EventController.ReInit();
            }
        }
    }
}
