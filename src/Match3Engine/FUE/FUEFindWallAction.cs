/*
 * Tutorial step that highlights the first slot with a wall on any side. It follows the inherited
 * search, mask and popup flow, but shifts the mask pivot according to the wall's side before the
 * mask appears.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUEFindWallAction : FUEFindSlotByTypeAction
    {
        public override IEnumerator PlayAction()
        {
            if (!SessionAssistant.main.isPlaying)
            {
                yield return new WaitUntil(() => SessionAssistant.main.isPlaying);
            }

            Slot slot = GetSlot();
            
            // Holds the coroutine until the found slot is a live object, since HasWall is called
            // on it next.
            yield return new WaitUntil(() => slot);
            

            centerSlot = new SceneSlot(slot);

            Vector3 position = centerSlot.SlotPosition;
            float scale = data.GetScale();
            
            // Sides are checked in the order top, bottom, left, right, and only the first wall
            // found sets the pivot. Top gives y 0.22, bottom y 0.78, left x 0.78 and right x 0.22,
            // each the mirror of its opposite. The value stays in data.maskProperties afterwards.
            if (slot.HasWall(Side.Top))
            {
                data.maskProperties.pivot = new Vector2(0.5f, 0.22f);
            }
            else if (slot.HasWall(Side.Bottom))
            {
                data.maskProperties.pivot = new Vector2(0.5f, 0.78f);
            }
            else if (slot.HasWall(Side.Left))
            {
                data.maskProperties.pivot = new Vector2(0.78f, 0.5f);
            }
            else if (slot.HasWall(Side.Right))
            {
                data.maskProperties.pivot = new Vector2(0.22f, 0.5f);
            }
            
            ShowMask(data.maskProperties,
                position, 0, 1f, 2 * scale, scale, 1f);
            
            Vector2 popupPosition = data.popupShownPositions[0],
                popupHidePosition = data.popupHidePositions;

            if (centerSlot.Slot)
            {
                popupPosition = GetNewPosition(popupPosition);
                popupHidePosition.x = popupPosition.x;
                
                ShowPopup(popupPosition, popupHidePosition, data.popupTextKey, data.popupAdditionalIcons);
            }

            if (centerSlot.Collider != null)
                centerSlot.Collider.enabled = true;
        }

        /// <summary>
        /// Scans allSlots in order; a wall on any one of the four sides qualifies a slot.
        /// </summary>
        protected override Slot GetSlot()
        {
            for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
            {
                var slot = FieldAssistant.main.allSlots[i];
                if (slot.HasWall(Side.Left) || slot.HasWall(Side.Right) || slot.HasWall(Side.Top) ||
                    slot.HasWall(Side.Bottom))
                {
                    return slot;
                }
            }

            return null;
        }
    }
}
