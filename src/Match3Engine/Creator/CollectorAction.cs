/*
 * Adds or removes a Collector object under a field slot in the level editor. DoAction turns the
 * add, remove or toggle mode into a target state and hands it to SetCollector. SetCollector checks
 * the slot's children again so that repeated adds or removes do nothing, builds the collector from
 * the content pool when needed, and finally copies the result into the editor slot's isExitPoint
 * flag.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Создает или убирает сборщики на поле
    /// </summary>
    public class CollectorAction : BaseCreatorAction
    { 
        public CreatorActionType creatorActionType;

        public CollectorAction()
        { }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            Slot targetSlot = slot.Slot;
            // Presence is judged by any Collector component among the slot's children, and only
            // Toggle uses it here.
            bool hasCollector = targetSlot.GetComponentInChildren<Collector>() != null;
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    SetCollector(!hasCollector, slot);
                    break;
                case CreatorActionType.Add:
                    SetCollector(true, slot);
                    break;
                case CreatorActionType.Remove:
                    SetCollector(false, slot);
                    break;
            }
        }

        /// <summary>
        /// Устанавливает или убирает сборщик с поля
        /// </summary>
        public void SetCollector(bool value, CreatorSlot slot)
        {
            Slot targetSlot = slot.Slot;
            bool hasCollector = targetSlot.GetComponentInChildren<Collector>() != null;
            // Устанавливаем на поле
            if (value)
            {
                // Returning here also skips the isExitPoint update at the end, so the flag changes
                // only when a collector is actually added or removed.
                if (hasCollector) { return; }
                GameObject collector = ContentAssistant.main.GetItem("Collector");
                collector.transform.position = targetSlot.transform.position;
                // For a slot at x 3, y 5 the name becomes Collector_3x5.
                collector.name = "Collector_" + targetSlot.x + "x" + targetSlot.y;
                collector.transform.parent = targetSlot.transform;
                Collector newCollector = collector.GetComponent<Collector>();
                newCollector.slot = targetSlot;
                // The slot is given its collector before Initialize runs.
                targetSlot.SetCollector(newCollector);
                newCollector.Initialize();
            }
            else
            {
                if (!hasCollector) { return; }
                Collector collector = targetSlot.GetComponentInChildren<Collector>();
                if (collector)
                {
                    GameObject.Destroy(collector.gameObject);
                }
            }

            slot.isExitPoint = value;
        }

    }
}
