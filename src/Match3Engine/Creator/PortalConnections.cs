/*
 * Pairs portals on the editor field over two clicks. Between calls, the action instance keeps the
 * pending first portal in Connected and the sign of its id in portalType. A first click on an
 * unlinked portal stores it and gives it a fresh number from the shared portalsKey counter. A
 * second click on an unlinked portal of the opposite sign gives it the same number with its own
 * sign, links the two portals to each other and clears the pending state.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;
using static Match3Engine.Creator.CreatorFieldAssistant;
using TMPro;
namespace Match3Engine.Creator
{
    /// <summary>
    /// Связывает порталы попарно
    /// </summary>
    public class PortalConnections : BaseCreatorAction
    { 
        public CreatorActionType creatorActionType;
        /// <summary>
        /// First portal of a pair still waiting for its partner; null when no pairing is in
        /// progress.
        /// </summary>
        public Portal Connected;
        /// <summary>
        /// Sign of the first portal's id, which chooses the branch below that handles the pair; 0
        /// means no pair has started.
        /// </summary>
        public int portalType;

        public PortalConnections()
        { }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            Slot s = slot.Slot;
            int hasPortal = s.GetComponentInChildren<Portal>() != null ? 1 : 0; 
            if (hasPortal != 0)
            {
                Portal p = s.GetComponentInChildren<Portal>();
                // Portals that already have a partner are ignored.
                if(p.Connected == null)
                {
                    if (portalType == 0 && Connected == null && p.Connected == null)
                    {
                        // A portal with id 0 leaves portalType at 0, so it falls through both
                        // branches and nothing happens.
                        portalType = p.id;
                    }
                    if (portalType > 0)
                    {
                        // A click that fits neither condition, such as a second portal of the same
                        // sign, changes nothing and keeps the pair waiting.
                        if (p.id > 0 && Connected == null)
                        {
                            // With portalsKey at 3, the first portal gets id 4 and its label shows
                            // 4; its partner later gets -4.
                            CreatorFieldAssistant.main.portalsKey++;
                            p.id = CreatorFieldAssistant.main.portalsKey;
                            Connected = p;
                            TextMeshPro textMesh = p.gameObject.GetComponentInChildren<TextMeshPro>();
                            textMesh.text = p.id.ToString();
                            Debug.Log("First portal " + p.id);
                        }
                        else if (p.id < 0 && Connected != null)
                        {
                            p.id = -(CreatorFieldAssistant.main.portalsKey);
                            p.Connected = Connected;
                            Connected.Connected = p;
                            Connected = null;
                            portalType = 0;
                            TextMeshPro textMesh = p.gameObject.GetComponentInChildren<TextMeshPro>();
                            textMesh.text = p.id.ToString();
                            Debug.Log("Second portal " + p.id);
                        }
                    }
                    else if (portalType < 0)
                    {
                        if (p.id < 0 && Connected == null)
                        {
                            CreatorFieldAssistant.main.portalsKey++;
                            // This mirrors the positive case: with portalsKey at 3, the first
                            // portal gets -4 and its partner gets 4.
                            p.id = -(CreatorFieldAssistant.main.portalsKey);
                            Connected = p;
                            TextMeshPro textMesh = p.gameObject.GetComponentInChildren<TextMeshPro>();
                            textMesh.text = p.id.ToString();
                            Debug.Log("First portal " + p.id);
                        }
                        else if (p.id > 0 && Connected != null)
                        {
                            p.id = (CreatorFieldAssistant.main.portalsKey);
                            p.Connected = Connected;
                            Connected.Connected = p;
                            Connected = null;
                            portalType = 0;
                            TextMeshPro textMesh = p.gameObject.GetComponentInChildren<TextMeshPro>();
                            textMesh.text = p.id.ToString();
                            Debug.Log("Second portal " + p.id);
                        }
                    }
                }
            }
        }
    }
}
