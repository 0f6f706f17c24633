using System.Collections.Generic;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// Quests of an in-town event. The pack runs (its quests are offered) once every condition the
    /// event pack settings give it holds.
    /// </summary>
    public class EventPack : BaseQuestPack
    {
        public List<ConditionNode> Conditions = new List<ConditionNode>();

        public bool IsRunning { get; private set; }

        /// <summary>
        /// Checked again each time the map scene loads.
        /// </summary>
        public void TryRunEventPack()
        {
            if (IsRunning)
            {
                return;
            }

            foreach (ConditionNode condition in Conditions)
            {
                condition.Update();
                if (!condition.GetState())
                {
                    return;
                }
            }

            IsRunning = true;
        }
    }
}
