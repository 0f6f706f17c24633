/*
 * Places or removes transporters on field slots in the level editor through SetTransporter.
 * Removing a transporter also clears the whole transporter line it belongs to. This covers both
 * the shared line table in CreatorFieldAssistant and the line objects drawn on every slot of that
 * line. After any change that is not skipped early, every cached Transporter on the field is
 * initialized again.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Создает или убирает транспортеры на поле
    /// </summary>
    public class TransporterAction : BaseCreatorAction
    { 
        public CreatorActionType creatorActionType;

        public TransporterAction()
        { }

        public override void DoAction(CreatorSlot slot)
        {
        }

        /// <summary>
        /// Устанавливает или убирает транспортер с поля
        /// </summary>
        public void SetTransporter(bool value, CreatorSlot slot)
        {
            Slot targetSlot = slot.Slot;
            Field field = FieldAssistant.main.field;
            // A TransportId above 0 is treated as the slot already holding a transporter.
            int hasTransporter = slot.Slot.GetTransporter().TransportId;
            Debug.Log("Set transporter,  value" + value + ", hasTransporter " + hasTransporter + " ");
            // Устанавливаем на поле
            if (value)
            {
                if (hasTransporter > 0) { return; }
                GameObject transporter = ContentAssistant.main.GetItem("Transporter");
                transporter.transform.position = targetSlot.transform.position;
                transporter.name = "Transporter_" + targetSlot.x + "x" + targetSlot.y;
                transporter.transform.parent = targetSlot.transform;
                Transporter newtransporter = transporter.GetComponent<Transporter>();
                Debug.Log("Slot" + targetSlot);
                // The new transporter knows its slot; the Initialize pass at the end sets it up
                // together with the others.
                newtransporter.slot = targetSlot;
            }
            else
            {
                if (hasTransporter <= 0) { return; }
                var transLinArr = CreatorFieldAssistant.main.transporterLines;
                int transpLinId = transLinArr[targetSlot.x, targetSlot.y].id;
                if (transpLinId > 0)
                {
                    if (transpLinId - 1 >= 0)
                    {
                        TransporterLinesCore.Init.LineIdSteps[transpLinId - 1] = 0;
                    }
                    // The whole grid is scanned because every cell tagged with this line id
                    // belongs to the same line. Each such cell is reset to an empty TransportLine
                    // and has its line object destroyed.
                    for (int x = 0; x < field.width; x++)
                    {
                        for (int y = 0; y < field.height; y++)
                        {
                            if (transLinArr[x, y].id == transpLinId)
                            {
                                Slot sl = transLinArr[x, y].slot;
                                CreatorTransporterLine transpLineCur = sl.GetComponentInChildren<CreatorTransporterLine>();
                                transLinArr[x, y] = new CreatorFieldAssistant.TransportLine(0, 0, null, false) { };
                                GameObject.Destroy(transpLineCur.gameObject);
                            }
                        }
                    }
                }

                Transporter transporter = targetSlot.GetComponentInChildren<Transporter>();
                if (transporter)
                {
                    GameObject.Destroy(transporter.gameObject);
                }
            }

            // Early returns skip this pass, so no transporter is initialized again when nothing
            // changed.
            foreach (var item in FieldAssistant.main.GetCachedItems<Transporter>())
            {
                item.Initialize();
            }
        }

    }
}
