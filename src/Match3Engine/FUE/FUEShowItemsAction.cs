/*
 * Abstract tutorial step that points helper items at several field positions. Subclasses provide
 * the step data through GetActionData. PlayAction loads that data, places one copy of the first
 * helper item per position, and shows the popup.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine.FUE
{
    public abstract class FUEShowItemsAction : FUEAction
    {
        protected FUESearchStepData data;

        [SerializeField]
        protected FUEWaitUntilClickCondition condition;
        
        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons();
            
            SetAllColliders(false);

            // The data comes from the subclass and must be a FUESearchStepData, since
            // ShowAdditionalItems and the popup read it right after this line.
            data = (GetActionData() as FUESearchStepData);
            
            ShowAdditionalItems();
            
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);

            yield break;
        }

        protected override void ShowAdditionalItems()
        {
            // The first configured item is the template. Positions are world points converted to
            // screen space, and each copy gets the data's arrow rotation and pivot. With no
            // template, nothing is created.
            if (data.additionalItems.Count > 0)
            {
                AdditionalItem src = data.additionalItems[0];
                
                List<Vector2> positions = data.GetPositions();

                for (int i = 0; i < positions.Count; i++)
                {
                    var item = src.CreateItem(FUEController.fueInProgress.popup.root);
                    additionalItems.Add(item);
                    item.transform.position = FieldCamera.WorldToScreenPoint(positions[i]);
                    item.transform.localEulerAngles = data.arrowRotation;
                    item.RectTransform.pivot = data.arrowPivot;
                }
            }
        }

        public override FUECondition GetActionFinishCondition() => condition;
    }
}
