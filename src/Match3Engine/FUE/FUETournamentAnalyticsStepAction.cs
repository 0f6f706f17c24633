/*
 * Analytics-group tutorial node with no visible behaviour: it plays nothing, supplies no step data
 * and ends at once through its empty condition.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;
using UnityEngine.Events;

using System.Collections;

namespace Match3Engine.FUE
{
    [NodeGroup(FUEAttribute.ANALYTICS)]
    public class FUETournamentAnalyticsStepAction : FUEAction
    {
        #region Fields ang Properties
        [SerializeField]
        private int tutorialStepId;

        [SerializeField]
        protected FUEEmptyCondition condition;
        #endregion

        #region Methods
        public override IEnumerator PlayAction()
        {
            yield break;
        }
        public override FUEBaseStepData GetActionData()
        {
            // Null step data, since this node has no mask or popup configuration.
            return null;
        }
        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }
        #endregion
    }
}
