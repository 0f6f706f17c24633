/*
 * Tutorial step for a rainbow chip. It waits for one to appear on the board, then shows a swap
 * between the rainbow's slot and an unlocked vertical neighbour. Only those two chips may be
 * swapped, and the finish condition waits for a set number of moves. If neither the top nor the
 * bottom neighbour is usable, colliders are restored and nothing is shown.
 */
using Match3Engine;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Match3Engine.FUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUEUseEnergyAction : FUEPowerupAction
    {
        #region Fields ang Properties
        [SerializeField]
        protected FUESimpleWithAdditionalItemsStepData data;

        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;
        #endregion

        #region Private Fields ang Properties
        /// <summary>
        /// Records which neighbour was picked; ShowAdditionalItems reads it to turn the item.
        /// </summary>
        private Side side;
        #endregion

        #region Methods
        public override IEnumerator PlayAction()
        {
            SetAllColliders(true);
            // Colliders stay on so that play continues until GetCachedItems reports a RainbowChip.
            yield return new WaitUntil(() => GetRainbowPowerup());

            SetAllColliders(false);
            RainbowChip rainbow = GetRainbowPowerup();
            // Waits until the rainbow has a parent slot, then until the board can finish.
            yield return new WaitUntil(() => rainbow.parentSlot);
            yield return new WaitUntil(() => SessionAssistant.main.CanIFinish());

            centerSlot = new SceneSlot(rainbow.parentSlot.slot);
            // Cleared so that only a neighbour found below counts.
            nearSlot = null;
            // Top is tried first; bottom is used only when top is absent or locked.
            if (centerSlot.Slot[Side.Top] && !SessionAssistant.IsSlotLocked(centerSlot.Slot[Side.Top]))
            {
                side = Side.Top;
                nearSlot = new SceneSlot(centerSlot.Slot[side]);
            }
            else if (centerSlot.Slot[Side.Bottom] && !SessionAssistant.IsSlotLocked(centerSlot.Slot[Side.Bottom]))
            {
                side = Side.Bottom;
                nearSlot = new SceneSlot(centerSlot.Slot[side]);
            }
            if (nearSlot == null)
            {
                SetAllColliders(true);
                yield break;
            }
            HUDController.DisableButtons();
            // Both colliders stay off while the board settles and the visuals appear, then come
            // back on together.
            centerSlot.Collider.enabled = false;
            // Reached only when a vertical neighbour is usable, so nearSlot is set.
            nearSlot.Collider.enabled = false;
            Vector3 position = centerSlot.SlotPosition;
            float scale = data.GetScale();

            FUEMaskProperties maskProperties = new FUEMaskProperties(data.maskProperties);
            // Mirrors the mask vertically when the centre slot's y exceeds the neighbour's.
            maskProperties.mirrorY = centerSlot.Slot.y > nearSlot.Slot.y;

            yield return new WaitUntil(() => SessionAssistant.main.CanIFinish());

            ShowMask(maskProperties, position, 0, 1, 2.0f * scale, scale, 1);
            ShowAdditionalItems();

            float middlePosition = FieldAssistant.height * 0.5f;

            // Rows off the middle pick index 0 (below the middle) or 1 (above it), and a row half
            // a row from the middle picks 2. For height 9 the middle is 4.5, so rows 4 and 5 use
            // index 2, row 2 uses 0 and row 7 uses 1. popupShownPositions needs three entries.
            Vector2 popupPosition = Mathf.Abs(centerSlot.Slot.y - middlePosition) != 0.5f ? (centerSlot.Slot.y < middlePosition ? data.popupShownPositions[0] : data.popupShownPositions[1]) : data.popupShownPositions[2];
            ShowPopup(popupPosition, data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);

            centerSlot.Collider.enabled = true;
            nearSlot.Collider.enabled = true;

            // Swaps pass only between the centre and neighbour chips, in either order.
            AnimationAssistant.main.SwapChecker = delegate (Chip a, Chip b) {
                return (a == centerSlot.Slot.GetChip() && b == nearSlot.Slot.GetChip()) ||
                    (b == centerSlot.Slot.GetChip() && a == nearSlot.Slot.GetChip());
            };
            yield break;
        }

        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            for (int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem item = additionalItems[i];

                Vector2 currentPopupPosition = Vector2.zero;
                item.RectTransform.anchoredPosition += currentPopupPosition;


                // Each item sits midway between the two slots and turns half a circle when the
                // neighbour is below.
                item.transform.position = (centerSlot.SlotPosition + nearSlot.SlotPosition) * 0.5f;
                if (side == Side.Bottom)
                {
                    item.transform.Rotate(new Vector3(0f, 0f, -180f));
                }
            }
        }
        public override FUEBaseStepData GetActionData()
        {
            return data;
        }
        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        protected virtual RainbowChip GetRainbowPowerup()
        {
            // Returns the first cached RainbowChip, or null when the cache is null or empty; the
            // WaitUntil above relies on Unity's object-to-bool test.
            List<MonoBehaviour> items = FieldAssistant.main.GetCachedItems(typeof(RainbowChip));
            if (items != null && items.Count > 0)
            {
                return items[0] as RainbowChip;
            }
            return null;
        }
        #endregion
    }
}
