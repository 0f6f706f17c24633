/*
 * Combines Unity's pointer click, drag, down, up, enter and exit handler interfaces, and adds one
 * OnPointerPress callback.
 */
using UnityEngine.EventSystems;

public interface IPointerEventsHandler : IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IEventSystemHandler {
    void OnPointerPress(PointerEventData eventData);
}
