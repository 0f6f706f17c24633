/*
 * Debug buttons that put boosters on the match-3 board, acting only when test mode is on. Each
 * booster handler checks the slot selected through DefaultHandlerVisitor. If one is selected, the
 * booster goes into that slot and the selection is cleared; otherwise FieldAssistant replaces a
 * random chip. Buttons 1 to 4 differ only in the powerup index they pass (0 to 3). Buttons 5 and 6
 * spawn a swap rocket or a rainbow instead, and the shuffle button runs the session shuffle.
 */
using Core.InputModule.Handlers;
using Match3Engine;
using UnityEngine;

public class AddBoostersButton : BaseTestObject
{
    public void On1ButtonClick()
    {
        if (isTest)
        {
            var lastSlot = DefaultHandlerVisitor.GetInstance().GetSelectedSlot;

            // The slot tests as true only when a slot is currently selected; with no selection the
            // click falls through to the random-chip branch.
            if (lastSlot)
            {
                FieldAssistant.main.AddPowerup(lastSlot.x, lastSlot.y, 0);

                // The selection is cleared after use, so the next click without a new selection
                // goes to a random chip rather than reusing this slot.
                DefaultHandlerVisitor.GetInstance().DeselectSelectedSlot();
            }
            else
            {
                FieldAssistant.main.ReplaceRandomChipToPowerup(0);
            }
        }
    }

    public void On2ButtonClick()
    {
        if (isTest)
        {
            var lastSlot = DefaultHandlerVisitor.GetInstance().GetSelectedSlot;

            if (lastSlot)
            {
                FieldAssistant.main.AddPowerup(lastSlot.x, lastSlot.y, 1);

                DefaultHandlerVisitor.GetInstance().DeselectSelectedSlot();
            }
            else
            {
                FieldAssistant.main.ReplaceRandomChipToPowerup(1);
            }
        }
    }

    public void On3ButtonClick()
    {
        if (isTest)
        {
            var lastSlot = DefaultHandlerVisitor.GetInstance().GetSelectedSlot;

            if (lastSlot)
            {
                FieldAssistant.main.AddPowerup(lastSlot.x, lastSlot.y, 2);

                DefaultHandlerVisitor.GetInstance().DeselectSelectedSlot();
            }
            else
            {
                FieldAssistant.main.ReplaceRandomChipToPowerup(2);
            }
        }
    }

    public void On4ButtonClick()
    {
        if (isTest)
        {
            var lastSlot = DefaultHandlerVisitor.GetInstance().GetSelectedSlot;

            if (lastSlot)
            {
                FieldAssistant.main.AddPowerup(lastSlot.x, lastSlot.y, 3);

                DefaultHandlerVisitor.GetInstance().DeselectSelectedSlot();
            }
            else
            {
                FieldAssistant.main.ReplaceRandomChipToPowerup(3);
            }
        }
    }

    public void On5ButtonClick()
    {
        if (isTest)
        {
            var lastSlot = DefaultHandlerVisitor.GetInstance().GetSelectedSlot;

            if (lastSlot)
            {
                // Unlike buttons 1 to 4, this path hides the selected slot's chip itself before
                // creating the rocket from the slot's grid coordinates and world position.
                lastSlot.GetChip().HideChip();

                FieldAssistant.main.GetNewSwapRocket(lastSlot.x, lastSlot.y, lastSlot.transform.position);

                DefaultHandlerVisitor.GetInstance().DeselectSelectedSlot();
            }
            else
            {
                FieldAssistant.main.ReplaceRandomChipToSwapRocket();
            }
        }
    }

    public void On6ButtonClick()
    {
        if (isTest)
        {
            var lastSlot = DefaultHandlerVisitor.GetInstance().GetSelectedSlot;

            if (lastSlot)
            {
                lastSlot.GetChip().HideChip();

                FieldAssistant.main.GetNewRainbow(lastSlot.x, lastSlot.y, lastSlot.transform.position);

                DefaultHandlerVisitor.GetInstance().DeselectSelectedSlot();
            }
            else
            {
                FieldAssistant.main.ReplaceRandomChipToRainbow();
            }
        }
    }

    public void OnShuffleButtonClick()
    {
        if (isTest)
        {
            // The shuffle runs as a coroutine owned by this component, so it stops if this object
            // is disabled or destroyed mid-shuffle.
            StartCoroutine(SessionAssistant.main.Shuffle());
        }
    }
}
