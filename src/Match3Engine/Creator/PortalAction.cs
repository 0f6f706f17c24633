/*
 * Places portal objects on field slots in the level editor. DoAction acts only in Toggle mode: it
 * creates a portal when the slot has none and destroys the existing one otherwise. Other modes
 * only mark the field as changed. SetPortal builds each portal from the content pool, parents it
 * to the slot, registers it with the slot and initializes it with id 0.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Создает или убирает порталы на поле
    /// </summary>
    public class PortalAction : BaseCreatorAction
    { 
        public CreatorActionType creatorActionType;


        public PortalAction()
        { }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            // Unity objects convert to bool, so 1 means a Portal was found among the slot's
            // children.
            var hasPortal = slot.Slot.GetComponentInChildren<Portal>() ? 1 : 0; 
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    Debug.Log("Toogle action, hasPortal " + hasPortal + " "); 
                    // Passing 0 as the third argument means removal only destroys the portal, with
                    // no replacement.
                    SetPortal(hasPortal == 0, slot, 0);
                    break; 
            }
        }

        /// <summary>
        /// Устанавливает или убирает портал с поля
        /// </summary>
        public void SetPortal(bool value, CreatorSlot slot, int hasPortal)
        {
            Slot targetSlot = slot.Slot;
            // Устанавливаем на поле
            if (value)
            {
                GameObject Port = ContentAssistant.main.GetItem("Portal");
                Port.name = "Portal_" + targetSlot.x + "x" + targetSlot.y;
                Port.transform.position = targetSlot.transform.position;
                Port.transform.SetParent(targetSlot.transform);
                Portal portal = Port.GetComponent<Portal>();
                targetSlot.SetPortal(portal);
                portal.slot = targetSlot;
                // Every portal made here starts with id 0.
                portal.id = 0;
                portal.Initialize();
            }
            else
            {
                Portal port = targetSlot.GetComponentInChildren<Portal>();
                if (port)
                {
                    GameObject.Destroy(port.gameObject);
                }
                // A positive hasPortal turns removal into a replacement: the old portal is
                // destroyed and a fresh one with id 0 is built in its place.
                if(hasPortal > 0)
                {
                    GameObject Port = ContentAssistant.main.GetItem("Portal");
                    Port.name = "Portal_" + targetSlot.x + "x" + targetSlot.y;
                    Port.transform.position = targetSlot.transform.position;
                    Port.transform.SetParent(targetSlot.transform);
                    Portal portal = Port.GetComponent<Portal>();
                    targetSlot.SetPortal(portal);
                    portal.slot = targetSlot;
                    portal.id = 0;
                    portal.Initialize();
                }
            }
        }
    }
}
