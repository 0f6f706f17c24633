/*
 * Event part that does nothing on save or load unless a subclass overrides it.
 */
using System;

namespace InGameEvents
{
    [Serializable]
    public abstract class EventPart : BaseEventPart, ISavePart
    {
        public virtual void Save(EventData.SEvent sEvent)
        {
        }

        public virtual void Load(EventData.SEvent sEvent)
        {
        }
    }
}
