/*
 * Base for event nodes tied to a SpecialEventItem; its lifecycle, save, load and availability
 * hooks default to doing nothing or to true.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public abstract class EventPart : Assets.Scripts.Cutscene.Node
{
    public SpecialEventItem EventItem { get; set; }

    public void Init(SpecialEventItem item)
    {
        // Assigned before OnInit so overrides can cast EventItem to their own item type.
        EventItem = item;
        OnInit();
    }

    public abstract void OnInit();

    public virtual void StartEvent()
    {}

    public virtual void UpdateEvent()
    {}

    public virtual void EndEvent()
    {}

    public virtual void Save(EventData.SEvent sEvent)
    {
        
    }

    public virtual void Load(EventData.SEvent sEvent)
    {

    }

    public virtual bool IsAvailable
    {
        get { return true; }
    }

    protected virtual void OnDisable()
    {}
}
