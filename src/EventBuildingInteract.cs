using UnityEngine.Events;

/// <summary>
/// Класс описывающий взаимодействие с объектом через события
/// </summary>
public class EventBuildingInteract : BuildingInteract
{
    public UnityEvent m_event;

    public override void OnClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnClick(eventData);

        m_event.Invoke();
    }
}
