/*
 * Tutorial step that lets the player swap only chips in the prepared slots. PlayAction sets up the
 * slots, masks the centre slot, shows the popup and helper items, and installs a swap checker.
 * SetSceneDefault switches colliders off and releases the bomb lock. The step ends on a
 * wait-until-move condition.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEMatchSlotsAction : FUEBaseSlotAction
    {
        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;
        
        public override IEnumerator PlayAction()
        {
            InitSlots();

            HUDController.DisableButtons();

            // Double-tap on bombs stays locked until SetSceneDefault has finished the base
            // restore.
            Bomb.LockDoubleTapForBomb = true;
            
            float scale = data.GetScale();
                    
            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);

            ShowMask(data.maskProperties, centerSlot.SlotPosition, 0, 1f, 2 * scale, scale, 1f);
            ShowAdditionalItems();
            SetAvailColliders(true);

            // A swap is allowed only when both chips are found in availSlots and both of their
            // slots are live; any other pair is rejected.
            AnimationAssistant.main.SwapChecker = (a, b) =>
            {
                SceneSlot item1 = availSlots.Find(x => x.Slot.GetChip() == a);
                SceneSlot item2 = availSlots.Find(x => x.Slot.GetChip() == b);

                return item1 != null && item2 != null && item1.Slot && item2.Slot;
            };

            yield break;
        }

        public override IEnumerator SetSceneDefault(float delay)
        {
            SetAllColliders(false);
            
            yield return base.SetSceneDefault(delay);
            
            Bomb.LockDoubleTapForBomb = false;
        }

        public override FUEBaseStepData GetActionData() => data;

        public override FUECondition GetActionFinishCondition() => condition;
        
        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            // Each helper item is moved to the midpoint of centerSlot and nearSlot, then shifted
            // by its offset. With three items and two offsets, the third item keeps a zero offset.
            for (int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem item = additionalItems[i];
                
                Vector2 offset = Vector2.zero;
                
                if (i < data.additionalItemsOffset.Count)
                    offset = data.additionalItemsOffset[i];
                
                item.transform.position = GetCenterOfSwap();
                item.RectTransform.anchoredPosition += offset;
            }
        }
    }
}
