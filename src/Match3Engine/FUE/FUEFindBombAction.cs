/*
 * Step that waits for a bomb with the configured radius and chip id, then masks that bomb's slot,
 * shows the popup and leaves only that slot's collider on. Before it acts, PlayAction waits until
 * such a bomb exists, CanIWait holds, the session is playing and inTask is clear. The loop checks
 * these conditions again after each wait.
 */
namespace Match3Engine.FUE
{
    using Assets.Scripts.Cutscene;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [NodeGroup("Action")]
    public class FUEFindBombAction : FUEPowerupAction
    {
        [SerializeField]
        protected FUESearchByChipStepData data;

        /// <summary>
        /// A bomb must have this Radius to be picked.
        /// </summary>
        public int bombRadius;

        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;

        /// <summary>
        /// Set once this step has claimed the board; a run that finds it set waits until it clears.
        /// </summary>
        protected bool inTask;

        public override IEnumerator PlayAction()
        {
            while (true)
            {
                if (GetPumpkinPowerup() == null)
                {
                    yield return new WaitUntil(() => GetPumpkinPowerup() != null);
                }

                yield return new WaitUntil(() => SessionAssistant.main.CanIWait());

                if (SessionAssistant.main.isPlaying == false)
                {
                    yield return new WaitUntil(() => SessionAssistant.main.isPlaying == true);
                }
                else
                {
                    if (inTask == false)
                    {
                        break;
                    }
                    else
                    {
                        yield return new WaitWhile (() => inTask == true);
                    }
                }
            }

            inTask = true;

            SetAllColliders(false);

            var pumpkin = GetPumpkinPowerup();

            // Looks the bomb up again, waiting if it is not present.
            yield return new WaitUntil(() => (pumpkin = GetPumpkinPowerup()) != null);

            centerSlot = new SceneSlot(pumpkin.parentSlot.slot);

            Vector2 position = centerSlot.SlotPosition;

            float scale = data.GetScale();

            ShowMask(data.maskProperties, position, 0, 1, scale * 2, scale, 1);

            // Slots whose y is below half the field height use the second popup position. With a
            // height of 10, y 4 picks index 1 and y 6 picks index 0.
            if (centerSlot.Slot && centerSlot.Slot.y < FieldAssistant.height / 2)
            {
                ShowPopup(data.popupShownPositions[1], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);
            }
            else
            {
                ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);
            }

            // Since every slot collider was turned off above, the bomb's slot is left as the only
            // one enabled.
            if (centerSlot.Collider != null)
            {
                centerSlot.Collider.enabled = true;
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

        /// <summary>
        /// Returns the first cached Bomb that matches both bombRadius and data.idChip, or null.
        /// </summary>
        protected virtual Bomb GetPumpkinPowerup()
        {
            List<UnityEngine.MonoBehaviour> bombs = FieldAssistant.main.GetCachedItems(typeof(Bomb));

            if (bombs == null)
            {
                return null;
            }

            foreach (Bomb bomb in bombs)
            {
                if (bomb.Radius == bombRadius && bomb.id == data.idChip)
                {
                    return bomb;
                }
            }

            return null;
        }
    }
}
