/*
 * Action-group tutorial node whose behaviour comes from FUEShowItemsAction; it only supplies the
 * stone search data, set in the inspector, as step data.
 */
using Match3Engine;
using UnityEngine;


using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine.Events;


namespace Match3Engine.FUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUEShowItemsStoneAction : FUEShowItemsAction
    {
        #region Fields ang Properties
        [SerializeField]
        protected FUESearchStonesStepData data;
        #endregion

        #region Methods
        public override FUEBaseStepData GetActionData()
        {
            return data;
        }
        #endregion
    }
}
