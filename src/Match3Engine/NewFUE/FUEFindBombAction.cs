/*
 * FUE action that waits until a Bomb with radius bombRadius, whose chip has id idChip, is on the
 * board. The session must also be free to wait and playing, and no other run of this action may be
 * in its task. It then locks the board, masks the bomb's slot, shows the popup at a position
 * chosen by the slot's row and enables only that slot's collider. It finishes after a move through
 * FUEWaitUntilMoveCondition.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEFindBombAction : FUEPowerupAction
    {
        [SerializeField]
        protected FUESearchByChipStepData data;
        public int bombRadius;
        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;

        protected bool inTask;

        public override IEnumerator PlayAction()
        {
            while(true)
            {
                // no one has pumpkin -> wait until anyone does
                if(!GetPumpkinPowerup())
                {
                    yield return new WaitUntil(() =>
                    {
                        return GetPumpkinPowerup();
                    });
                }

                // one who has pumpkin -> wait until any task ends
                yield return new WaitUntil(() =>
                {
                    return SessionAssistant.main.CanIWait();
                });

                // any fue is running above or this fue -> wait and repeat
                if (SessionAssistant.main.isPlaying == false)
                {
                    yield return new WaitUntil(() =>
                    {
                        return SessionAssistant.main.isPlaying == true;
                    });
                    // Restarts from the top, because the bomb or the session state may have
                    // changed during the wait.
                    continue;
                }
                if (inTask)
                {
                    yield return new WaitWhile(() =>
                    {
                        return inTask;
                    });
                    continue;
                }

                // if not -> exit loop and execute this mechanic
                break;
            }

            // Set before the board is locked, so the loop's inTask check holds off another run.
            inTask = true;
            SetAllColliders(false);
            Bomb pumpkin = GetPumpkinPowerup();
            yield return new WaitUntil(() =>
            {
                return pumpkin;
            });

            centerSlot = new SceneSlot(pumpkin.GetChip().parentSlot.slot);
            var position = centerSlot.SlotScreenPosition;
            float scale = data.GetScale();

            ShowMask(data.maskProperties, position, 0, 1, scale * 2, scale, 1);

            // Slots with y below half the field height use popupShownPositions[1], the rest use
            // [0]; with height 8, rows 0 to 3 take index 1.
            if (centerSlot.Slot && centerSlot.Slot.y < FieldAssistant.height / 2)
            {
                ShowPopup(data.popupShownPositions[1], data.popupHidePositions, data.popupTextKey);
            }
            else
            {
                ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            }

            // Only the bomb's slot accepts input, so the player's move has to involve it.
            centerSlot.Collider.enabled = true;
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        /// <summary>
        /// Scans the cached Bomb items and returns the first with a matching radius and chip id, or
        /// null when the cache is missing or nothing matches.
        /// </summary>
        protected virtual Bomb GetPumpkinPowerup()
        {
            var objs = FieldAssistant.main.GetCachedItems(typeof(Bomb));
            if (objs == null)
            {
                return null;
            }

            foreach (Bomb bomb in objs)
            {
                if (bomb.Radius == bombRadius)
                {
                    if (bomb.GetChip().id == data.idChip)
                        return bomb;
                }
            }
            return null;
        }
    }
}
