/*
 * Interaction modifier that fires an Inspector-configured UnityEvent when interaction starts.
 */
using UnityEngine.Events;

public class BuildingInteractEventModifier : BaseBuildingInteractModifier
{
    public UnityEvent m_event;
    
    public override void StartInteract()
    {
        m_event.Invoke();
    }
}
