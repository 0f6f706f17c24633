/*
 * Editor action that inverts the locked state of the transporter line at a clicked cell and
 * repaints that line to match. It reads the cell's entry from CreatorFieldAssistant's
 * transporterLines grid. It acts only when FieldAssistant reports a line id above zero for the
 * slot and the grid entry's id is also positive. It then writes the new flag back to the grid and
 * to the CreatorTransporterLine found under the entry's slot.
 */
using Match3Engine.Creator;
using UnityEngine;

/// <summary>
/// Блочит\разблочит возможность перемещения по линии
/// </summary>
namespace Match3Engine.Creator
{
    public class TransporterLineLocked : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            var field = CreatorFieldAssistant.main;
            var fieldAssistant = FieldAssistant.main;
            // The level is marked as edited before any check, so clicking a cell with no line
            // still counts as a change.
            field.Ischanged = true;

            int lineId = fieldAssistant.GetTransporters(slot.Slot);          
            int x = slot.Slot.x;
            int y = slot.Slot.y;
            CreatorFieldAssistant.TransportLine[,] trans = CreatorFieldAssistant.main.transporterLines;
            bool lineLocked = trans[x, y].locked;
            int id = trans[x, y].id;
            Slot parentSlot = trans[x, y].slot;

            if (lineId > 0 && id > 0)
            {
                CreatorTransporterLine transporterLine = parentSlot.GetComponentInChildren<CreatorTransporterLine>();

                // Every action type goes through SetTransporterLocked, which returns the inverse
                // of the stored flag; a locked entry (true) becomes false whether the type is
                // Toggle, Add or Remove.
                switch (creatorActionType)
                {
                    case CreatorActionType.Toggle:
                        trans[x, y].locked = SetTransporterLocked(lineLocked);
                        break;
                    case CreatorActionType.Add:
                        trans[x, y].locked = SetTransporterLocked(lineLocked);
                        break;
                    case CreatorActionType.Remove:
                        trans[x, y].locked = SetTransporterLocked(lineLocked);
                        break;
                }               
                // The same flag is copied to the visual line and then drives its colour, so the
                // grid and the sprite stay in step.
                transporterLine.Locked = trans[x, y].locked;
                transporterLine.SetColor(transporterLine.Locked);
            }            
        }

        private bool SetTransporterLocked(bool lineLocked)
        {
            return !lineLocked;
        }
    }
}
