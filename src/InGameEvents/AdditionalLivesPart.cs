/*
 * Raises the game's maximum hearts by additionalLives while the event runs and the optional
 * condition holds, and removes them when the event ends. The activated flag keeps the bonus from
 * being added twice. Start and update add it only while it is inactive, and refill the hearts when
 * they do. Init adds it without a refill when the event had already started.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace InGameEvents
{
    public class AdditionalLivesPart : BaseEventPart
    {
        public int additionalLives = 3;

        public ConditionNode condition;

        private bool activated;

        public override void OnInit()
        {
            if (base.EventItem.Started && IsReady())
            {
                Activate();
            }
        }

        public override void StartEvent()
        {
            if (!activated && IsReady())
            {
                Activate();
                MonoSingleton<GameController>.Instance.RefillHearts();
            }
            base.StartEvent();
        }

        public override void UpdateEvent()
        {
            if (!activated && IsReady())
            {
                Activate();
                MonoSingleton<GameController>.Instance.RefillHearts();
            }
            base.UpdateEvent();
        }

        public override void EndEvent()
        {
            if (activated)
            {
                // Takes back the same amount Activate added; e.g. max 5 with 3 extra is 8 and
                // returns to 5.
                MonoSingleton<GameController>.Instance.MaxHearts -= additionalLives;
                activated = false;
            }
            base.EndEvent();
        }

        protected void Activate()
        {
            MonoSingleton<GameController>.Instance.MaxHearts += additionalLives;
            activated = true;
        }

        protected bool IsReady()
        {
            // A missing condition counts as satisfied.
            if ((bool)condition)
            {
                condition.Update();
                return condition.GetState();
            }
            return true;
        }
    }
}
