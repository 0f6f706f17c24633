// Stand-in support for Unity's pointer input modules: the press / move / release sequence of one pointer, sent through
// ExecuteEvents in the order Unity's input modules use. Shared by StandaloneInputModule and StandIn.Pointer.
namespace UnityEngine.EventSystems
{
    internal static class PointerDispatch
    {
        private const float DoubleClickTime = 0.3f;

        internal static int DragThreshold
        {
            get { return EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10; }
        }

        internal static void Press(PointerEventData ped, RaycastResult hit)
        {
            ped.eligibleForClick = true;
            ped.delta = Vector2.zero;
            ped.dragging = false;
            ped.useDragThreshold = true;
            ped.pressPosition = ped.position;
            ped.pointerPressRaycast = hit;
            ped.pointerCurrentRaycast = hit;

            GameObject over = hit.gameObject;
            HandleEnterExit(ped, over);

            // Unity's input modules also update the EventSystem selection on press, deselecting
            // when the pressed object changes; nothing here touches the selection.
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, ped, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);

            float time = Time.unscaledTime;
            if (pressed != null && pressed == ped.lastPress && time - ped.clickTime < DoubleClickTime)
                ped.clickCount++;
            else
                ped.clickCount = 1;
            ped.clickTime = time;

            ped.pointerPress = pressed;
            ped.rawPointerPress = over;

            ped.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (ped.pointerDrag != null)
                ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.initializePotentialDrag);
        }

        internal static void Move(PointerEventData ped, Vector2 position, RaycastResult hit, bool pressed)
        {
            ped.delta = position - ped.position;
            ped.position = position;
            ped.pointerCurrentRaycast = hit;
            HandleEnterExit(ped, hit.gameObject);
            // Unity's input modules also stop here when the pointer has not moved (zero delta), so
            // they send no begin-drag or drag then; this stub goes on and can send drag events for
            // a zero delta.
            if (!pressed || ped.pointerDrag == null) return;

            if (!ped.dragging)
            {
                bool farEnough = !ped.useDragThreshold
                    || (ped.pressPosition - ped.position).sqrMagnitude >= (float)DragThreshold * DragThreshold;
                if (farEnough)
                {
                    ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.beginDragHandler);
                    ped.dragging = true;
                }
            }

            if (ped.dragging)
            {
                if (ped.pointerPress != ped.pointerDrag)
                {
                    ExecuteEvents.Execute(ped.pointerPress, ped, ExecuteEvents.pointerUpHandler);
                    ped.eligibleForClick = false;
                    ped.pointerPress = null;
                    ped.rawPointerPress = null;
                }
                ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.dragHandler);
            }
        }

        // Returns true when a click handler was run.
        internal static bool Release(PointerEventData ped, RaycastResult hit, bool leaves)
        {
            ped.pointerCurrentRaycast = hit;
            ExecuteEvents.Execute(ped.pointerPress, ped, ExecuteEvents.pointerUpHandler);

            bool clicked = false;
            GameObject upHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit.gameObject);
            if (ped.pointerPress != null && ped.pointerPress == upHandler && ped.eligibleForClick)
            {
                clicked = ExecuteEvents.Execute(ped.pointerPress, ped, ExecuteEvents.pointerClickHandler);
            }
            else if (ped.pointerDrag != null && ped.dragging)
            {
                ExecuteEvents.ExecuteHierarchy(hit.gameObject, ped, ExecuteEvents.dropHandler);
            }

            ped.eligibleForClick = false;
            ped.pointerPress = null;
            ped.rawPointerPress = null;

            if (ped.pointerDrag != null && ped.dragging)
                ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.endDragHandler);

            ped.dragging = false;
            ped.pointerDrag = null;

            HandleEnterExit(ped, leaves ? null : hit.gameObject);
            return clicked;
        }

        // Sends exit to the objects the pointer left and enter to the ones it entered (up to their common parent).
        internal static void HandleEnterExit(PointerEventData ped, GameObject newEnter)
        {
            if (newEnter == ped.pointerEnter) return;

            if (newEnter == null || ped.pointerEnter == null)
            {
                foreach (var go in ped.hovered.ToArray())
                    ExecuteEvents.Execute(go, ped, ExecuteEvents.pointerExitHandler);
                ped.hovered.Clear();
                if (newEnter == null)
                {
                    ped.pointerEnter = null;
                    return;
                }
            }

            Transform common = null;
            if (ped.pointerEnter != null)
            {
                for (var a = ped.pointerEnter.transform; a != null && common == null; a = a.parent)
                    for (var b = newEnter.transform; b != null; b = b.parent)
                        if (a == b) { common = a; break; }

                for (var t = ped.pointerEnter.transform; t != null && t != common; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, ped, ExecuteEvents.pointerExitHandler);
                    ped.hovered.Remove(t.gameObject);
                }
            }

            ped.pointerEnter = newEnter;
            for (var t = newEnter.transform; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, ped, ExecuteEvents.pointerEnterHandler);
                ped.hovered.Add(t.gameObject);
            }
        }
    }
}
